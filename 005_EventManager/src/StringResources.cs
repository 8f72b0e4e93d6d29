/// <summary>
/// Reader of the program's hidden strings. Its string table is not in the tree: every id gives
/// string.Empty.
/// </summary>
internal static class StringResources
{
    public static string LookupString(int id)
    {
        return string.Empty;
    }
}
