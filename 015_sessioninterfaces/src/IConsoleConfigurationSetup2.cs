/*
 * Same credential contract, except that storing the configuration takes a long task name.
 */
namespace sessioninterfaces
{
    public interface IConsoleConfigurationSetup2
    {
        string Account_Name { set; }
        string Account_Password { set; }
		void ProcessStoringConfiguration2(string LongTaskName);
		void Remove();
	}
}
