namespace PrivaLio.IISHelper
{
    /// <summary>
    /// Reader of the library's string table by id. The table is not in the tree, so it holds none
    /// and gives an empty string for every id.
    /// </summary>
    internal static class Localizer
    {
        public static string GetString(string id)
        {
            return string.Empty;
        }
    }
}
