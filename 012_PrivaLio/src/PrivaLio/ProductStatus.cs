namespace PrivaLio
{
    /// <summary>
    /// The state of the licence, as the About box shows it.
    /// </summary>
    public enum ProductStatus
    {
        Unlicensed,
        Evaluation,
        TimeLimited,
        Unlimited
    }
}
