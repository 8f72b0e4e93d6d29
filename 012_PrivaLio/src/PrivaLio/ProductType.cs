namespace PrivaLio
{
    /// <summary>
    /// The edition a licence gives, as the About box shows it.
    /// </summary>
    public enum ProductType
    {
        Free,
        Commercial,
        Enterprise
    }
}
