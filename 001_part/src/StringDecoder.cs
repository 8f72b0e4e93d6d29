/// <summary>
/// Reader of the program's hidden strings. Its string table is not in the tree: every id gives
/// string.Empty.
/// </summary>
internal static class StringDecoder
{
    public static string dk( int id )
    {
        return string.Empty;
    }
}
