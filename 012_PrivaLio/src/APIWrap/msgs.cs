namespace APIWrap
{
    /// <summary>
    /// Numbered message texts. Their table is not in the tree, so each is empty.
    /// </summary>
    public static class msgs
    {
        public static readonly string mes246 = string.Empty;
        public static readonly string mes2143 = string.Empty;
        public static readonly string mes2144 = string.Empty;
        public static readonly string mes2145 = string.Empty;
    }
}
