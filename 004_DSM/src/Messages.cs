using System.ComponentModel;
using System.Drawing;

/// <summary>
/// The program's texts. Members with plain names give the text their name states; the bare ones
/// (it(), ke() ... mm()) are hidden strings whose table is not in the tree, so they give an empty
/// string. The icons are the blank icon of the settings form.
/// </summary>
internal static class Messages
{
    public const string sProduct = "DSM";
    public const string sCaption = sProduct;
    public const string sFullVersionOnly = "This option is available in the full version only.";
    public const string sPurchaseUrl = "http://www.vendor.example/disk_quota_manager.html";
    public const string sCredentialPrompt = "Enter the account that runs the scheduled task:";
    public const string mProgramStart = "The settings are saved. The servers will be checked as scheduled.";
    public const string mSaveSettings = "The settings are saved.";
    public const string sTaskCreationDelayed = "The settings are saved, but the scheduled task was not set: {0}";
    public const string sControlPanelDelayed = "Scheduled task";
    public const string sErrorSaveParamFormat = "Could not save the settings: {0}";
    public const string sScheduledTaskPagesError = "Could not open the scheduled task properties.";
    public const string sNoWatchedServers = "Add at least one server to check.";
    public const string sNoSMTP = "Enter the SMTP server and port.";
    public const string sNoAdminAddresses = "Enter at least one administrator e-mail.";
    public const string sNoSenderAddress = "Enter the sender address.";
    public const string sRealTimeAlertError = "Real-time alerts need administrator e-mails.";
    public const string sQuotaExceed = "The free edition checks at most 10 servers. Remove servers from the list.";
    public const string sAddQuotaExceed = "The free edition checks at most 10 servers.";
    public const string sTitleLoad = "Load servers list";
    public const string sTitleLoadServ = "Save servers list";
    public const string sRealtimeNotification = "Real-time alerts are on.";
    public const string sPDFReportBuildingCanceled = "Building the report was cancelled.";
    public const string sPDFSaveReportDialogFileName = "DSMReport.html";
    public const string sPDFSaveReportDialogFilter = "HTML files (*.html)|*.html|All files (*.*)|*.*";
    public const string SettingsTaskInfo = "Task {0}. Administrators: {1}. SMTP server: {2}:{3}, sender: {4}. Checks: {6}. Servers: {7}, threshold {8}.";
    public const string AdminNotificationSubject = "DSM: administrator notification";
    public const string RecipientNotificationSubject = "DSM: report";
    public const string UserNotifyFailed = "Could not send the notification to {0}: {1}";
    public const string CompareFailWarning = "Comparison failed: ";
    public const string contentTXTFileName = "content.txt";
    public const string contentXLSFileName = "content.xls";

    public static string Title() { return sProduct; }
    public static string InvalidParams() { return "Invalid command line parameter(s)."; }
    public static string ScanCancelled() { return "The scan was cancelled."; }
    public static string PathNotFound() { return "Path {0} was not found on server {1}."; }
    public static string ServerScanError() { return "Could not read the disk space of server "; }
    public static string RpcPortOpen() { return "The RPC port 135 is open."; }
    public static string ServerReachable() { return "The server answers ping."; }
    public static string ServerUnreachable() { return "The server does not answer ping."; }
    public static string StringSplitter() { return "\t"; }
    public static string excludedfilename() { return "excluded.txt"; }
    public static string excludedfilesfilename() { return "excludedfiles.txt"; }

    public static string it() { return string.Empty; }
    public static string ke() { return string.Empty; }
    public static string kf() { return string.Empty; }
    public static string kn() { return string.Empty; }
    public static string kp() { return string.Empty; }
    public static string kq() { return string.Empty; }
    public static string kt() { return string.Empty; }
    public static string kw() { return string.Empty; }
    public static string ky() { return string.Empty; }
    public static string lx() { return string.Empty; }
    public static string ly() { return string.Empty; }
    public static string ma() { return string.Empty; }
    public static string mm() { return string.Empty; }

    public static Icon About { get { return GetAboutIconImage(); } }

    public static Icon GetAboutIconImage()
    {
        return (Icon)new ComponentResourceManager(typeof(TaskSettingsForm)).GetObject("$this.Icon");
    }
}

/// <summary>
/// Reader of the program's hidden strings (report markup, WMI queries, markers). Its table is not
/// in the tree, so every id gives an empty string.
/// </summary>
internal static class StringTable
{
    public static string od(int id) { return string.Empty; }
    public static string Get(int id) { return string.Empty; }
}
