/*
 * Exposes one read-only string, the repository store data path from the configuration settings.
 */
namespace sessioninterfaces
{
    public interface INCMInstallationHelper
    {
        string Configuration_Settings_RepositorySettings_StoreDataPath { get; }
    }
}
