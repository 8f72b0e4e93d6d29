namespace EllaVan.IUTProvider
{
    /// <summary>
    /// The provider's reader of its hidden strings, which are not in the tree: it gives an empty
    /// string for every id.
    /// </summary>
    internal static class StringDecoder
    {
        public static string DecodeString(int id)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Holder of the provider's texts under scrambled names (the default configuration among
    /// them); they are not in the tree, so each is empty.
    /// </summary>
    internal static class ProviderResources
    {
        public static string GetSummaryText() { return string.Empty; }
        public static string GetDetailsText() { return string.Empty; }
        public static string GetSessionsTitle() { return string.Empty; }
        public static string GetNotesText() { return string.Empty; }
        public static string GetHelpText() { return string.Empty; }
        public static string GetFooterText() { return string.Empty; }
    }
}
