/*
 * Contract with two parameterless operations, Load and Save, that return nothing.
 */
namespace sessioninterfaces
{
    public interface IBackupManager
    {
        void Load();
        void Save();
    }
}
