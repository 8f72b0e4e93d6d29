using System.Collections.Generic;
using System.IO;
using PrivaLio;

namespace sessioninterfaces
{
    /// <summary>
    /// Keeps, per product and computer collection, the items the last run counted against the
    /// licence, so a report can compare their total with the licensed count.
    /// </summary>
    public static class LicEnforcementHelper
    {
        private const string FilePrefix = "LicensedItems_";

        private static string GetFolder(string productCode)
        {
            return Path.Combine(Shared_Methods.GetConsoleDefaultRepositaryPath(), productCode);
        }

        public static void UpdateActualItemsCount(string productCode, string compCollectionName, List<LicensedItem> items)
        {
            string folder = GetFolder(productCode);
            Directory.CreateDirectory(folder);
            XmlUtility.WriteToFile(XmlUtility.Obj2XmlStr(items), Path.Combine(folder, FilePrefix + compCollectionName + ".xml"));
        }

        /// <summary>
        /// Joins the items of every computer collection and lets the counter say how many
        /// licences they take.
        /// </summary>
        public static int GetActualItemsForCompCollections(string productCode, LicensedItemsCounter counter)
        {
            List<LicensedItem> items = new List<LicensedItem>();
            string folder = GetFolder(productCode);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, FilePrefix + "*.xml"))
                    items.AddRange(XmlUtility.XmlStr2Obj<List<LicensedItem>>(XmlUtility.ReadFromFile(file)));
            }
            return counter(items);
        }
    }
}
