namespace sessioninterfaces.Collection
{
    /// <summary>
    /// Change pending for a collection item.
    /// </summary>
    public enum State
    {
        Added,
        Removed
    }
}
