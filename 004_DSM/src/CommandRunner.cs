using System;
using System.Diagnostics;
using System.Text;
using DSM;
using PrivaLio;

/// <summary>
/// The scan, report and mail engine. Run is the start of the scheduled task: it loads the profile
/// that the task's command line names, scans the servers and mails the report. The settings form
/// builds a report through GetINode and DocumentToString under its progress window, and stops the
/// scan through SetStop.
/// </summary>
internal sealed class CommandRunner
{
    private CTaskInfo taskInfo;
    private volatile bool bStop = false;

    public CommandRunner()
        : this(Program.TaskInfo)
    {
    }

    public CommandRunner(CTaskInfo ti)
    {
        this.taskInfo = ti;
    }

    public void SetStop(bool value)
    {
        bStop = value;
    }

    public bool GetStop()
    {
        return bStop;
    }

    /// <summary>
    /// Scans every server of the task. A cancel on the progress window ends the scan with an
    /// exception.
    /// </summary>
    public ShareScanner GetINode(ProgressBarF pbar)
    {
        ShareScanner scanner = new ShareScanner(taskInfo);
        scanner.ScanAllServers(pbar);
        return scanner;
    }

    /// <summary>
    /// The report: the disks below their threshold, with bFullReport every disk found, the servers
    /// that could not be scanned (each with its reason when bErrorDetails is set) and the servers
    /// the free edition left out.
    /// </summary>
    public string DocumentToString(ShareScanner scanner, bool bFullReport, bool bErrorDetails)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(ReportBuilder.FormatUsages(scanner.diskSpaces));
        if (bFullReport)
            sb.Append(ReportBuilder.FormatShares(scanner.servers));
        sb.Append(ReportBuilder.FormatServers(scanner.GetErrors(), bErrorDetails));
        sb.Append(ReportBuilder.FormatHashtableKeys(scanner.serverTable));
        return sb.ToString();
    }

    /// <summary>
    /// The administrators get the report on each run. Real-time runs (full edition, every ten
    /// minutes) mail them only when a disk or server not reported before turns up, or once a day;
    /// their full report goes out once per report interval, other runs send it each time.
    /// </summary>
    public void Run(string[] args)
    {
        if (!ReportSettingsParser.TryLoadProfile(string.Join(" ", args), ref taskInfo))
        {
            Trace.TraceError(Messages.InvalidParams() + " " + string.Join(" ", args));
            CEventLog.GetInstance().LogEvent("DSM", Messages.InvalidParams());
            return;
        }

        ShareScanner scanner = GetINode(null);
        Trace.TraceInformation("Scan done: {0} disk(s) below threshold, {1} server(s) with errors", scanner.diskSpaces.Count, scanner.GetErrors().Count);
        bool bRealtime = Program.IsFullVersion && taskInfo.bRealtime;
        if (bRealtime)
        {
            bool bNew = scanner.HasUnlistedShares(Program.LoadServerList()) || scanner.HasUnlistedErrorServers(Program.LoadExcludedList());
            Program.SaveServerDictionary(scanner.diskSpaces);
            Program.SaveServerList(scanner.GetErrors());
            bool bDaily = Program.IsDailyCheckDue();
            if (bDaily)
                Program.RecordDailyCheck();
            if (!bNew && !bDaily)
                return;
        }

        new MailNotifier(taskInfo, DocumentToString(scanner, false, true)).NotifyAdministrators(taskInfo);

        if (Program.IsFullVersion && taskInfo.bFullReport && (!bRealtime || Program.IsIntervalElapsed()))
        {
            new MailNotifier(taskInfo, DocumentToString(scanner, true, true)).SendToRecipients(taskInfo.lstFullReportAddrs);
            Program.RecordIntervalCheck();
        }
    }
}
