/*
 * Plain row object pairing a property value id with its original and friendly names; the
 * constructor sets all three, and the fields stay public and writable.
 */
namespace sessioninterfaces.SRSConfigurationReporting.DatabaseTables
{
	public class ConfObjectPopertyRow
	{
		public int propertyValueId;
		public string originalPropertyName;
		public string friendlyPropertyName;
		public ConfObjectPopertyRow(int id, string original, string friendly)
		{
			propertyValueId = id; 
			originalPropertyName = original; 
			friendlyPropertyName = friendly;
		}
	}
}
