/*
 * Write-only account credentials, plus operations that store the configuration or remove it.
 */
namespace sessioninterfaces
{
    public interface IConsoleConfigurationSetup
    {
        string Account_Name { set; }
        string Account_Password { set; }
        void ProcessStoringConfiguration();
        void Remove();
    }
}
