namespace PrivaLio.DataBase.SQLCR
{
    /// <summary>
    /// Change type of an SQL property change as shown in reports.
    /// </summary>
    public enum ReportChangeType
    {
    }
}
