internal static partial class Program
{
    /// <summary>
    /// How the program was started. ReportJob adds the alert statistics to the summary only in
    /// NONE and PROFESSIONAL; CurrentMode starts as UpdaterOrCRG.
    /// </summary>
    public enum ExecutionMode
    {
        UpdaterOrCRG,
        NONE,
        PROFESSIONAL
    }
}
