namespace PrivaLio
{
    /// <summary>
    /// Where the items of an ArrayPage are. InMemory is the default, so a new page counts and
    /// indexes its items in memory until it is swapped to file; NotSaved names the same state as
    /// PaginatedList sees it: a page in memory that can still be swapped out.
    /// </summary>
    public enum PageState
    {
        InMemory = 0,
        NotSaved = InMemory,
        Saved
    }
}
