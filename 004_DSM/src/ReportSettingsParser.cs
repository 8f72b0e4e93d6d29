using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;

using System.Web;

using DSM;
using PrivaLio;

internal sealed class ReportSettingsParser{

    /// <summary>
    /// This is shared by all tasks, and it is only set here, never cleared.
    /// </summary>
    public static bool ConfigChanged = false;

    public static string GetProfileFile(CTaskInfo Task) {
        return BuildProfilePath(Task);
    }

    //*************************************************************************
    // Method       : TryLoadProfile
    // Description  : Either loads the task from the profile file named in the
    //                line, or applies the arguments found in the line to the task.
    // Parameters   : line - The line to process
    //                task - The task to load or update
    //*************************************************************************
    public static bool TryLoadProfile(string line, ref CTaskInfo task) {
        string total = "\\SOFTWARE\\EllaVan\\StorageCrawler\\";
        if (line.StartsWith("<ASSIGNED TaskFile=")) {
            ConfigChanged = true;
            string[] strCmdLineParam = line.Split('=');
            // Takes only the text between the first and second '='. A line with no second part
            // throws IndexOutOfRangeException.
            string filename = strCmdLineParam[1].Trim('\"');
            CTaskInfo loaded = CTaskInfo.LoadFromProfile(filename);
            if (loaded == null) return false;
            task = loaded;
            return true;
        } else {
            // Splits on each single character of total, not on the whole string, so every one of
            // those characters acts as a separator.
            string[] cmdLine = line.Split(total.ToCharArray());
            return ApplyArguments(cmdLine, task);
        }
    }

    public static bool ApplyArguments(string[] args, CTaskInfo task) {
        bool validcmd = true;

        for (int i = 0; i < args.Length; i++) {
            string CmdParam = args[i];

            // An empty argument passes this check but has no '=', so it is rejected below.
            if (CmdParam.Length > 0 && CmdParam[0] != '-') {
                validcmd = false;
                break;
            }

            int equalpos = CmdParam.IndexOf('=');
            if (equalpos == -1 || equalpos == 0) {
                validcmd = false;
                break;
            }

            // Drops the leading '-'. For example, "-SmtpPort=25" gives cmd "SmtpPort" and val
            // "25". "-=x" gives an empty cmd, which ApplySetting rejects.
            string cmd = CmdParam.Substring(1,equalpos-1);

            string val = string.Empty;
            int vallen = CmdParam.Length - equalpos - 1;
            if (vallen > 0) {
                val = CmdParam.Substring(equalpos + 1, CmdParam.Length - equalpos - 1);
            }

            // The first unknown name stops the loop. Arguments already applied stay on the task.
            validcmd = ApplySetting(cmd, val, task);
            if (!validcmd)
                break;
        }


        return validcmd;
    }

    //*************************************************************************
    // Method       : ApplySetting
    // Description  : Given the parameters found in a task profile, write the
    //                specified parameter and value to the task.
    // Parameters   : Param - The parameter to update
    //                Value - The data used to update the parameter.
    //                Task  - The task to update
    //*************************************************************************
    internal static bool ApplySetting(string Param, string Value, CTaskInfo Task) {
        bool NoError = true;

        switch (Param) {
            case "ServerList":
                try {
                    Task.ServerList = new Hashtable();
                    string[] listItems =  Value.Split(new Char[] { ';' });
                    foreach(string item in listItems){
                        // Each entry has the form "name,number", with the name URL-decoded to
                        // match BuildQueryPairs. A missing comma, a non-numeric count, an empty
                        // Value or a duplicate name throws, and the whole list is reset to empty.
                        Task.ServerList.Add(System.Web.HttpUtility.UrlDecode(item.Split(new char[] { ',' })[0]), int.Parse(item.Split(new char[] { ',' })[1]));
                    }
                } catch (Exception ex) {
                    Task.ServerList = new Hashtable();
                    Trace.TraceError(ex.Message);
                }
                break;

            case "Statistics":
                // Always true when the build is not the full version. An invalid Value throws and
                // is not caught here.
                Task.bPercent = bool.Parse(Value)||!Program.IsFullVersion;
                break;

            case "SmtpServer":
                Task.strSmtpServer = Value;
                break;

            case "SmtpPort":
                // Non-numeric input throws to the caller.
                Task.nSmtpPort = int.Parse(Value);
                break;

            case "SmtpUser":
                Task.strSmtpUser = Value;
                break;

            case "SmtpPass":
                Task.strSmtpPass = Value;
                break;

            case "ReportAddress":
                if (Program.IsFullVersion) {
                    try {
                        // An empty Value leaves the previous recipient list unchanged.
                        if(!string.IsNullOrEmpty(Value))
                            Task.lstFullReportAddrs = new ArrayList(Value.Split(new Char[] { ';' }));
                    } catch (Exception ex) {
                        Task.lstFullReportAddrs = new ArrayList();
                        Trace.TraceError(ex.Message);
                    }
                }
                break;

            case "FullReport":
                if (Program.IsFullVersion) {
                    Task.bFullReport = bool.Parse(Value);
                    ConfigChanged = true;
                }
                break;

            case "NotifyAddress":
                try {
                    // An empty Value gives a list holding one empty string.
                    Task.lstAdminAddrs = new ArrayList(Value.Split(new Char[] { ';' }));
                } catch (Exception ex) {
                    Task.lstAdminAddrs = new ArrayList();
                    Trace.TraceError(ex.Message);
                }
                break;

            default:
                NoError = false;
                break;

        }
        return NoError;
    }

    public static string[] BuildQueryPairs(Hashtable ht) {
        List<string> list = new List<string>();
        foreach (string choice in ht.Keys) {
            // The key is URL-encoded so that ',' and ';' inside a server name do not break the
            // format that ApplySetting parses.
            list.Add(System.Web.HttpUtility.UrlEncode(choice) + "," + ht[choice].ToString());
        }
        return list.ToArray();
    }

    protected static string BuildProfilePath(CTaskInfo Task) {
        // The scheduled task's command line, which TryLoadProfile reads back: ProfilePath "C:\p"
        // with ProfileName "t" gives <ASSIGNED TaskFile="C:\p\t.xml".
        string path = "<ASSIGNED TaskFile=\"{0}\"";
        string result = string.Format(path, Path.Combine(Task.ProfilePath, Task.ProfileName + ".xml"));
        return result;
    }
}
