namespace PrivaLio.SRS
{
    /// <summary>
    /// What the button of the upload form does; the name is the button's text.
    /// </summary>
    public enum ButtonType
    {
        Cancel,
        Close
    }
}
