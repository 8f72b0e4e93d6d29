/// <summary>
/// Reader of the part's hidden strings. Its string table is not in the tree: every id gives
/// string.Empty.
/// </summary>
internal static class ResourceLookup
{
    public static string GetResourceString(int id)
    {
        return string.Empty;
    }
}
