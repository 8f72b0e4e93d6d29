namespace PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls
{
    /// <summary>
    /// Whether a fold-out picture is shown. Hide is the default, so a new picture starts folded.
    /// </summary>
    public enum PictureStatus
    {
        Hide,
        Show
    }

    public delegate void StatusEventHandler(object sender, PictureStatus status);
}
