namespace IUTLib
{
    /// <summary>
    /// Column tokens of a report template that ReportDirector fills from the account itself rather
    /// than from its directory properties; the tracker's HTML report names the same columns.
    /// </summary>
    public static class SUserPropNames
    {
        public const string Status = "Status";
        public const string LogonAge = "inactivityTime";
        public const string DaysCreationTime = "accountAge";
        public const string strManagerNotified = "performedAction";
    }

    /// <summary>
    /// Product code of the tracker: its key under Software\Ellavan holds InstallPath, and the
    /// report generator takes it as its first argument.
    /// </summary>
    public static class sPRODUCT_CODE
    {
        public const string IUT = "IUT";
    }

    /// <summary>
    /// Keys under Software\Ellavan whose InstallPath is a folder the library uses.
    /// </summary>
    public static class Folder
    {
        /// <summary>
        /// The folder that holds the products' data folder.
        /// </summary>
        public const string ELLAVAN = "EllaVan";
    }

    /// <summary>
    /// Product keys of other settings the library checks.
    /// </summary>
    public static class NOtherSettingsConst
    {
        /// <summary>
        /// The key whose FullVersion value allows editing the report template.
        /// </summary>
        public const string NEWTWORKSERVICEINSTALLDIR = "NetworkServiceInstallDir";
    }

    /// <summary>
    /// The tracker's settings window is not in the tree; the command line takes its list of
    /// recipients as typed there, separated by this text.
    /// </summary>
    public static class MainForm
    {
        public const string Separator = ";";
    }
}
