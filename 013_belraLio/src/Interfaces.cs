namespace belraLio
{
    /// <summary>
    /// Domain controllers for a client address, as the password-management host asks for them.
    /// </summary>
    public interface IAD_Utils
    {
        object[] getAllDCs(string ipstring, string friendlyDomainName);
        object[] getDCbyIP(string ipstring, string friendlyDomainName);
    }

    /// <summary>
    /// The last error of an account manager, flattened to strings for the host.
    /// </summary>
    public interface IAppsException
    {
        string Reason { get; }
        string ErrorCode { get; }
        string AllInfo { get; }
        string AsString();
    }

    /// <summary>
    /// Changes the password of a user of an outside service (Google Apps or Salesforce) with an
    /// administrator's sign-in.
    /// </summary>
    public interface IGoogleAccMgr
    {
        IAppsException GetLastError();
        void ChangePassword(string userName, string newPwd);
        void LogOn(string adminEmail, string password, string domain);
        void LogOff();
    }

    /// <summary>
    /// The update check of privalio.dll, as the host reaches it.
    /// </summary>
    public interface IUpdater
    {
        string CheckUpdates(string product_code, string current_version, bool show_GUI, bool bShow_Err, string title);
        string EditUpdateSettings(string product_code, string current_version, string title);
        string Url { get; }
        string Date { get; }
        string Version { get; }
        object[] Comments { get; }
        string UpgrateNotes { get; }
        string GetUpdateInfo(string product_code, string current_version);
        bool IsUpdateOn(string product_code);
        void SetCheckUpdate(string code, bool check);
    }
}
