/*
 * Contract exposing a provider's name and the names of its available backups as strings.
 */
namespace sessioninterfaces
{
    public interface IBackupProvider
    {
        string Name();
        string[] AvailableBackups();
    }
}
