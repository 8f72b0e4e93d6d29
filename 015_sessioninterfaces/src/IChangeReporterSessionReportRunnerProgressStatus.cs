namespace sessioninterfaces
{
    /// <summary>
    /// Interafce to control/check report generator process
    /// </summary>
    public interface IChangeReporterSessionReportRunnerProgressStatus
    {
        /// <summary>
        /// wait for Started status
        /// loop
        ///   check for status
        ///   check for percentage property (1 .. 99)
        /// end loop
        /// 
        /// if(Succeeded)         display "open report / report filename" links 
        /// else if(Error)        start "check provider LogFile" routine
        /// else if(NoDataFound)  display correspponding message
        /// 
        /// </summary>
        SessionReportRunnerStatus RunningReportStatus { get; }
        /// <summary>
        /// Percent done, from 1 to 99 while running.
        /// </summary>
        int RunningReportPercentStatus { get; }
    }
}
