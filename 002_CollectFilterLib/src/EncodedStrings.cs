/// <summary>
/// Reader of the part's hidden strings. Its string table is not in the tree: every id gives
/// string.Empty.
/// </summary>
internal static class EncodedStrings
{
    public static string GetEncodedString(int id)
    {
        return string.Empty;
    }
}
