namespace sessioninterfaces
{
    /// <summary>
    /// How a person's name is formatted.
    /// </summary>
    public enum NameFormat
    {
        /// <summary>
        /// Format "First Last"
        /// </summary>
        TitleCase,
        /// <summary>
        /// Format "Last, First M."
        /// </summary>
        Regular
    }
}
