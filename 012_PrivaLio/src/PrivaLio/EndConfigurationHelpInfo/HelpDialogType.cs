namespace PrivaLio.EndConfigurationHelpInfo
{
    /// <summary>
    /// Which help panel the end-of-configuration dialog shows.
    /// </summary>
    public enum HelpDialogType
    {
        StandardStartManually,
        StandardStartAutomatically,
        EnterpriseStartManually,
        EnterpriseStartAutomatically
    }
}
