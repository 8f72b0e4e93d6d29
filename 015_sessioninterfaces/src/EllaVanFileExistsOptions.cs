/*
 * Three choices for a target that already exists, with Overwrite as 0, the default value.
 */
namespace sessioninterfaces
{
    #region EllaVanFileExistsOptions
    public enum EllaVanFileExistsOptions
    {
        Overwrite = 0,
        DoNotOverwrite = 1,
        Merge = 2
    }
    #endregion
}
