namespace PrivaLio.TamperProof
{
    /// <summary>
    /// Where in a file its signature line is stored.
    /// </summary>
    public enum SignaturePlace
    {
        Top,
        Bottom
    }
}
