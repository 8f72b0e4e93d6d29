/*
 * Lists two directory modes, Open and OpenOrCreate, with Open as the default value.
 */
namespace sessioninterfaces
{
    public enum DirectoryMode
    {
        Open,
        OpenOrCreate,
    }
}
