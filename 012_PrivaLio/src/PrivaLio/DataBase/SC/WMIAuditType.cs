namespace PrivaLio.DataBase.SC
{
    /// <summary>
    /// Kind of audited item named in a WMI audit string.
    /// </summary>
    public enum WMIAuditType
    {
        None,
        Registry,
        LinkRegistry,
        LinkRegistryByChangesType,
        ServiceCM,
        ScheduledTasks,
        MSIInstaller,
        PlugPlay,
        LUG
    }

    /// <summary>
    /// Kind of value of a changed service control manager item.
    /// </summary>
    public enum WMISCMValueType
    {
    }
}
