namespace CollectFilterLib
{
    /// <summary>
    /// A strongly-typed resource class for the part's message texts (ResourceStrings.resx).
    /// </summary>
    internal static class ResourceStrings
    {
        private static readonly System.Resources.ResourceManager resourceMan =
            new System.Resources.ResourceManager("CollectFilterLib.ResourceStrings", typeof(ResourceStrings).Assembly);

        private static string Get(string name)
        {
            return resourceMan.GetString(name);
        }

        /// <summary>The logs offered, one a line.</summary>
        internal static string GetStringK() { return Get("StringK"); }
        internal static string GetStringL() { return Get("StringL"); }
        internal static string GetStringM() { return Get("StringM"); }
        internal static string GetStringN() { return Get("StringN"); }
        internal static string GetStringO() { return Get("StringO"); }
        internal static string GetStringP() { return Get("StringP"); }
        internal static string GetStringQ() { return Get("StringQ"); }
        internal static string GetStringR() { return Get("StringR"); }
        internal static string GetStringT() { return Get("StringT"); }
        internal static string GetStringU() { return Get("StringU"); }
        internal static string GetStringX() { return Get("StringX"); }
        internal static string GetStringY() { return Get("StringY"); }
        internal static string GetStringZ() { return Get("StringZ"); }
    }
}
