/*
 * Numbers four folder kinds from 0, so OmitLists is the default value.
 */
namespace sessioninterfaces
{
    #region EllaVanFolders
    public enum EllaVanFolders
    {
        OmitLists = 0,
        Rules = 1,
        Data = 2,
        Provider = 3
    }
    #endregion
}
