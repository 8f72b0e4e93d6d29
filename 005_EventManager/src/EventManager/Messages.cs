using System.Drawing;
using System.Resources;

namespace EventManager
{
    /// <summary>
    /// The program's messages. Members with plain names give the text their name states; the
    /// two-letter members are hidden texts and give string.Empty (DESIGN.md "Hidden strings"). The
    /// icons are a blank placeholder from Messages.resx.
    /// </summary>
    internal static class Messages
    {
        static readonly ResourceManager resources = new ResourceManager("EventManager.Messages", typeof(Messages).Assembly);

        static Icon BlankIcon() { return (Icon)resources.GetObject("BlankIcon"); }

        public static Icon ApplicationIcon() { return BlankIcon(); }
        public static Icon Importer() { return BlankIcon(); }
        public static Icon gw() { return BlankIcon(); }

        public static string AdvancedCaption() { return "Advanced"; }
        public static string AdvancedReportingDisabled() { return "Advanced reporting is disabled."; }
        public static string AgentsToolTip() { return "Collect event logs through agents."; }
        public static string AutoImportAllToEllaVan() { return "Import events to the database"; }
        public static string BadTimeDiapazone() { return "The end date is earlier than the start date."; }
        public static string CheckComputerName() { return "Enter a computer name."; }
        public static string CheckComputerNameCaption() { return "Computer name"; }
        public static string CommandTimeout() { return "The database command timed out."; }
        public static string ComputerNameAlreadyExist() { return "This computer name is already in the list."; }
        public static string DataWasCreated() { return "The report was created."; }
        public static string DeleteAutoDBUpdateFailestoreByDate() { return "Events older than {0} are deleted from the database. Continue?"; }
        public static string ErrorCaption() { return "Error"; }
        public static string ErrorToSendReportTo() { return "{0}Error sending the report to {1}: {2}"; }
        public static string EventManagerCaption() { return "Event Manager"; }
        public static string EventsImportCompleted() { return "Events import completed."; }
        public static string FileNumberFormat() { return "File {0} of {1}"; }
        public static string FullVersionRequired() { return "This feature requires the full version."; }
        public static string IeInitializeFail() { return "Initialization failed for {0}: {1}"; }
        public static string ImportTitle() { return "Importing events to the database"; }
        public static string InvalidDateRange() { return "Invalid date range."; }
        public static string MessageNoEvents() { return "No events."; }
        public static string NoEventsFound() { return "No events found."; }
        public static string NoEventsToImport() { return "No events to import."; }
        public static string NoLogin() { return "Enter a login."; }
        public static string NoPassword() { return "Enter a password."; }
        public static string OpeningFile() { return "Opening file..."; }
        public static string OperationCanceled() { return "Operation canceled."; }
        public static string OperationFailReason() { return " Reason: "; }
        public static string ProductCaption() { return "Event Manager"; }
        public static string ProductPageUrl() { return string.Empty; }
        public static string ProgressText() { return "Creating the report..."; }
        public static string ReadingRecords() { return "Reading records..."; }
        public static string ReportCanceled() { return "Report canceled."; }
        public static string ReportCaption() { return "Report"; }
        public static string ReportCreated() { return "Report created."; }
        public static string ReportCreationCanceled() { return "Report creation canceled."; }
        public static string ReportForServer() { return "<br>Report generated on {0}<br>"; }
        public static string SaveReportTitle() { return "Save report"; }
        public static string ServicePageUrl() { return string.Empty; }
        public static string Signature() { return string.Empty; }
        public static string WritingRecords() { return "Writing records..."; }

        public static string gq() { return string.Empty; }
        public static string gy() { return string.Empty; }
        public static string ha() { return string.Empty; }
        public static string hb() { return string.Empty; }
        public static string hx() { return string.Empty; }
        public static string hy() { return string.Empty; }
        public static string hz() { return string.Empty; }
        public static string ia() { return string.Empty; }
        public static string ih() { return string.Empty; }
        public static string ii() { return string.Empty; }
        public static string ij() { return string.Empty; }
        public static string ik() { return string.Empty; }
        public static string il() { return string.Empty; }
        public static string ix() { return string.Empty; }
        public static string jc() { return string.Empty; }
        public static string jh() { return string.Empty; }
        public static string jx() { return string.Empty; }
        public static string kc() { return string.Empty; }
        public static string kw() { return string.Empty; }
        public static string kx() { return string.Empty; }
        public static string ky() { return string.Empty; }
        public static string le() { return string.Empty; }
        public static string lh() { return string.Empty; }
        public static string li() { return string.Empty; }
        public static string lm() { return string.Empty; }
        public static string lp() { return string.Empty; }
        public static string lq() { return string.Empty; }
        public static string lr() { return string.Empty; }
        public static string lv() { return string.Empty; }
        public static string mf() { return string.Empty; }
        public static string mj() { return string.Empty; }
        public static string mk() { return string.Empty; }
        public static string ml() { return string.Empty; }
        public static string mm() { return string.Empty; }
        public static string ms() { return string.Empty; }
        public static string nf() { return string.Empty; }
        public static string ng() { return string.Empty; }
        public static string nh() { return string.Empty; }
        public static string ni() { return string.Empty; }
        public static string nj() { return string.Empty; }
        public static string nk() { return string.Empty; }
        public static string nu() { return string.Empty; }
        public static string oe() { return string.Empty; }
        public static string op() { return string.Empty; }
    }
}
