using System.Drawing;

/// <summary>
/// The program's texts and icon, whose resources are not in the tree. A text is the one the first
/// commit shows for the same place (MailDialog's own texts), else the plainest its name states;
/// the icon is a blank placeholder.
/// </summary>
internal static class Templates
{
    public const string TEXT_ERROR_FATAL = "Fatal error";
    public const string TEXT_BPRERROR = "BPR error";
    public const string TEXT_BPREMAILDIALOG_TEXT = "E-mail settings";
    public const string TEXT_BPREMAILDIALOG_LABEL_SENDTO = "Send report to:";
    public const string TEXT_BPREMAILDIALOG_TEXT_USE_GLOBAL_SETTINGS = "The common mail settings of the program are used.";
    public const string TEXT_BPREMAILDIALOG_ERROR_FREE_VERSION_FUNCTION_NOT_SUPPORTED = "This function is not supported in the free version.";
    public const string HLineTag = "";

    public static readonly Icon BPRIcon = Icon.FromHandle( new Bitmap( 32, 32 ).GetHicon() );
}
