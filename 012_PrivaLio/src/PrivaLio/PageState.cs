namespace PrivaLio
{
    /// <summary>
    /// Where the items of an ArrayPage are. InMemory is the default, so a new page counts and
    /// indexes its items in memory until it is swapped to file.
    /// </summary>
    public enum PageState
    {
        InMemory = 0,
        NotSaved,
        Saved
    }
}
