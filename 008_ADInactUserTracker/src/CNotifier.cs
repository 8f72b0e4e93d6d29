/*
 * Runs one pass of the inactive-account task: it parses the command line into task settings,
 * collects inactive accounts, then acts on each one by resetting its password, disabling, deleting
 * or moving it according to per-action day thresholds, and writes a report line for each account.
 * A local machine is read through WMI and the WinNT provider in CollectLocalUsers, which acts on
 * accounts while it collects them; a domain is handled by the finder object, and Run then does the
 * actions itself. A hashtable keyed by SID is loaded from a users file before any action and saved
 * back after the action loop, so an account whose password was reset or that was disabled keeps
 * its password on later runs. Manager and admin mail is sent after the loop. Static error and
 * warning flags, set through ErrorText and from the mailer's last error, choose the status and
 * text of the session record that every path saves at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Net;
using System.Text;

using Microsoft.Win32;

using PrivaLio;

namespace ADInactUserTracker {
    using System.Management;

    using IUTLib;
    using IUTLib.ADInactUserTracker;

    using sessioninterfaces;
    using sessioninterfaces.Sessions;

    using Trace = System.Diagnostics.Trace;

    /// <summary>
    /// One instance serves one run. mTaskInfo is filled by ParseCmdLine and then read by every
    /// later step, and htUsersFile is shared between CollectLocalUsers and Run, so on a local
    /// machine the SIDs added during collection are still there when Run checks and saves the
    /// table.
    /// </summary>
    internal class CNotifier {
        #region Local variables

        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE that Run opens to read the NotifyComputerManager
        /// value; when the key is absent, computer managers are not notified.
        /// </summary>
        private const string DcPathRegKey = @"Software\EllaVan\Inactive Users Tracker";

        /// <summary>
        /// Static, so its value lasts across instances for the life of the process. ErrorText sets
        /// it from a mail body, and Run replaces it with the mailer's last error on the warning
        /// path; it becomes the session's error text only when isError is set.
        /// </summary>
        private static string errorString = "";
        // ###################################################################
        private static List<string> filter;
        /// <summary>
        /// Raised by ErrorText when a mail body reports failed domain controllers, and by Run when
        /// the mailer has a last error. It makes the session a warning only when isError is not
        /// set, because Run checks isError first.
        /// </summary>
        private static bool isWarning;
        /// <summary>
        /// Raised by ErrorText for a support-contact message, a report-template warning or a failed
        /// admin notification. It takes precedence over isWarning and puts errorString into the
        /// session record.
        /// </summary>
        private static bool isError;

        // ###################################################################
        private readonly CTaskInfo mTaskInfo;

        /// <summary>
        /// Read from the registry in Run before the action loop. When it is false, a computer
        /// account's action text does not count toward informing its manager, and such an account
        /// gets no "not sent to manager" note either.
        /// </summary>
        private bool notifyComputerManager;

        /// <summary>
        /// Maps SID text to account name. It is loaded from the users file, added to when a
        /// password is reset and when a local account is disabled, and written back by
        /// WriteUserHashInUserFile. Any SID in it is skipped by the password steps. Keys must be
        /// unique: Add throws on a duplicate, so the Run steps check ContainsKey first, while
        /// CollectLocalUsers assigns through the indexer, which overwrites.
        /// </summary>
        private readonly Hashtable htUsersFile = new Hashtable();

        /// <summary>
        /// These four path parts are recomputed by every read and write of the users file, from the
        /// common application data folder and two resource strings, so both methods always resolve
        /// the same file.
        /// </summary>
        private string fullPathToUsersFile = "";
        private string localAllUsersPathFolder = "";
        private string localUserFileName = "";
        private string localUsersPathFolder = "";

        #endregion Local variables

        #region Constructor

        /// <summary>
        /// Starts with an empty task description; Run fills it through ParseCmdLine before any
        /// other step reads it.
        /// </summary>
        public CNotifier() {
            mTaskInfo = new CTaskInfo();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Read-only view of the static warning flag, so any caller sees the state of the whole
        /// process, not of one instance.
        /// </summary>
        public static bool IsWarning {
            get {
                return isWarning;
            }
        }

        /// <summary>
        /// Read-only view of the static error flag, which only ErrorText sets to true.
        /// </summary>
        public static bool IsError {
            get {
                return isError;
            }
        }

        #endregion Properties

        /// <summary>
        /// Tests the account-disabled bit in a UserFlags value. For 514 (0x202), 0x202 &amp; 0x2 is
        /// 2, so the result is true; for 512 (0x200) the AND is 0 and the result is false.
        /// </summary>
        private static bool IsAccountDisabled(int uacVal) {
            return (uacVal & 0x0002) == 0x0002;
        }

        /// <summary>
        /// Connects to WMI on the host named by strDomainName, enumerates its local user accounts,
        /// binds each one through the WinNT provider, and keeps accounts whose last login is older
        /// than the notify period and, if name filtering is on, match a wildcard. With forReport
        /// false it also disables, resets or deletes each kept account at once and records any
        /// failure in the account's flags, which Run later turns into report text. It returns true
        /// when enumeration finished, even if single accounts failed, and false when user accounts
        /// are not included or the connection fails.
        /// </summary>
        public bool CollectLocalUsers(CTaskInfo lclmTaskInfo, ArrayList lstUsers, bool forReport, CInactiveAccFinder iaf) {
            if (lclmTaskInfo == null) throw new ArgumentNullException(nameof(lclmTaskInfo));
            // The filter list is static and loaded only on the first call, so later calls and
            // instances in the same process reuse it and do not see changes to filter.txt. If the
            // download adds nothing, no account is filtered out. iaf must not be null, since it is
            // used here and for every error report.
            if (filter == null) {
                filter = new List<string>();
                iaf.DownloadFileToList(filter, "filter.txt");
            }

            // As for a domain, the users file is read before any account is acted on, so an
            // account it lists gets no new password.
            ReadUsersFileInUsersHash(htUsersFile);

            var res = false;
            // strDomainName is used as the host name in both the WMI scope and the WinNT path, so
            // on a local run it must name the machine itself.
            var ms = new ManagementScope($@"\\{lclmTaskInfo.strDomainName}\root\cimv2");

            #region GetInactiveAccounts

            // When user accounts are not included, the else branch returns false with an
            // explanatory sLastError, so GetCollectUsersResult fails and Run reports the whole
            // task as an error.
            if (lclmTaskInfo.bIncludeUserAccts) {
                try {
                    // A failed connection lands in the outermost catch, which returns false at
                    // once without touching res.
                    ms.Connect();

                    try {
                        // WQL query limited to accounts local to the target machine; domain
                        // accounts seen by that machine are not returned.
                        var query = new ObjectQuery("SELECT * FROM Win32_UserAccount WHERE LocalAccount=True");
                        using (var searcher = new ManagementObjectSearcher(ms, query))
                        using (var qr = searcher.Get()) {
                            foreach (ManagementObject oQuerey in qr) {
                                // The computer's WinNT entry is bound once per account; its
                                // Children.Find then looks the user up by the name that WMI
                                // returned.
                                var de = new DirectoryEntry($@"WinNT://{lclmTaskInfo.strDomainName},Computer");

                                #region find date to verify login

                                // Cut-off for inclusion. With a notify period of 30, an account
                                // last seen 31 days ago is older than the cut-off and is kept,
                                // while one seen 29 days ago is not.
                                var dateToCompare = DateTime.Now.AddDays(-lclmTaskInfo.nDayExpPreiodNotify);

                                #endregion find date to verify login

                                // true means keep processing this account. The filter loop sets it
                                // to false to skip the account, and the date step resets it to
                                // false and sets it back to true only if the account passes the
                                // name check.
                                var error = true;
                                try {
                                    // Find throws when no such user exists under the computer; the
                                    // per-account catch logs the exception and moves on to the
                                    // next WMI result.
                                    var dirEntry = de.Children.Find(oQuerey.Properties["Name"].Value.ToString(), "user");

                                    #region filtering

                                    Trace.WriteLine("Found: " + dirEntry.Name);
                                    // A name matching any pattern in the filter list is skipped
                                    // entirely: the continue below moves to the next WMI result
                                    // and the account never reaches lstUsers.
                                    foreach (var filtStr in filter) {
                                        if (PrivaLio.AD_Utils.IsInWildcards(
                                                oQuerey.Properties["Name"].Value.ToString(),
                                                filtStr)) {
                                            Trace.WriteLine("Filtered.");
                                            error = false;
                                            break;
                                        }
                                    }

                                    if (!error) continue;

                                    #endregion filtering

                                    // Only traced here; a disabled account is not skipped and
                                    // still goes through the date and name checks.
                                    if (dirEntry.Properties.Contains("UserFlags")) {
                                        var intVal = int.Parse(dirEntry.Properties["UserFlags"].Value.ToString());
                                        var isDisabled = IsAccountDisabled(intVal);
                                        if (isDisabled) Trace.WriteLine(@"	Disabled");
                                    }

                                    // Without LastLogin the value is 0, and
                                    // DateTime.FromFileTime(0) is the file-time epoch, earlier
                                    // than any cut-off, so an account that never logged in always
                                    // passes the date check.
                                    var lastLogon = dirEntry.Properties.Contains("LastLogin")
                                                        ? ((DateTime)dirEntry.Properties["LastLogin"].Value).ToFileTime()
                                                        : 0L;
                                    var lastLogonDT = DateTime.FromFileTime(lastLogon);

                                    Trace.WriteLine("Last logon = " + lastLogonDT);
                                    Trace.WriteLine("Filter logon = " + dateToCompare);

                                    #region Filter by date

                                    // Only accounts older than the cut-off go further; the rest
                                    // are dropped silently, without a list entry or a log line.
                                    if (lastLogonDT < dateToCompare) {
                                        error = false;
                                        // With name filtering on, only a name matching one of
                                        // lstUsersWildcards is kept, so an empty wildcard list
                                        // keeps no account. With it off, every account that passed
                                        // the date check is kept.
                                        if (lclmTaskInfo.bFilterByAccountName) {
                                            Trace.WriteLine("Filter By Account enabled");
                                            foreach (var filtUserStr in lclmTaskInfo.lstUsersWildcards) {
                                                if (!PrivaLio.AD_Utils.IsInWildcards(
                                                        oQuerey.Properties["Name"].Value.ToString(),
                                                        filtUserStr)) {
                                                    continue;
                                                }

                                                error = true;
                                                break;
                                            }
                                        } else error = true;

                                        if (error) {
                                            // All failure flags start false and all error strings
                                            // empty; the steps below set them, and Run reads
                                            // bNDisable, bNPasswAccts and bNDeleteAccts to word
                                            // the report. Enabled and nFlags both come from
                                            // UserFlags, so an account without that property
                                            // throws here and is dropped by the per-account catch.
                                            var tusr = new SUserInfo {
                                                AccType = sAMAccountType.User, bNDeleteAccts = false,
                                                bNDisable = false, bNMoveToOU = false, bNPasswAccts = false,
                                                bNSendNotifyToManags = false,
                                                Enabled = !IsAccountDisabled(int.Parse(dirEntry.Properties["UserFlags"][0].ToString())),
                                                newPassword = "", nFlags = int.Parse(dirEntry.Properties["UserFlags"].Value.ToString()),
                                                nlastLogon = lastLogon, PasswordLastSet = 0, Props = new Hashtable()
                                            };

                                            tusr.Props["accountAge"] = "";
                                            // Holds the raw file-time number as text, or "never
                                            // login" when the value is 0.
                                            tusr.Props["inactivityTime"] = lastLogon == 0 ? "never login" : lastLogon.ToString();
                                            tusr.Props["mail"] = "N / A";
                                            tusr.Props["sAMAccountType"] = "User";
                                            tusr.Props["sAMAccountName"] = dirEntry.Properties["Name"].Value.ToString();
                                            tusr.sAMAccountName = dirEntry.Properties["Name"].Value.ToString();
                                            tusr.sDCName = lclmTaskInfo.strDomainName;
                                            tusr.sEmail = "";
                                            tusr.Path = "";
                                            tusr.sError = "";
                                            tusr.sErrorDel = "";
                                            tusr.sErrorMoveToOU = "";
                                            tusr.sErrorPassw = "";
                                            // The WMI SID is the key used in htUsersFile, so the
                                            // users file keeps recognising the account across runs
                                            // even if it is renamed.
                                            tusr.Sid = oQuerey.Properties["SID"].Value.ToString();
                                            tusr.sManagerName = "";
                                            tusr.sUsername = dirEntry.Properties["Name"].Value.ToString();
                                            tusr.userOutReportInfo = "";
                                            // DateTime.MinValue lies before the file-time epoch,
                                            // so ToFileTimeUtc on it throws; wherever days are
                                            // worked out from whenCreated, the catch then sets the
                                            // day count to 0 for local accounts.
                                            tusr.whenCreated = DateTime.MinValue;

                                            #region logging

                                            // An account that never logged in is only logged:
                                            // every action sits in the else branch, so such
                                            // accounts are added to the list without being
                                            // disabled, reset or deleted here.
                                            if (lastLogon == 0) {
                                                if (Program.WriteEventLog) {
                                                    CEventLog.GetInstance().LogEvent(
                                                        "WRN",
                                                        string.Format(
                                                            ADInactUserTracker.Properties.Resources.STR_WRN_INFO_LOGON_NEVER,
                                                            tusr.sAMAccountName));
                                                }

                                                Trace.TraceInformation(
                                                    $@"{tusr.sAMAccountName}   Never logged in.   {tusr.sDCName}");
                                            } else {
                                                // With forReport true, accounts are only collected;
                                                // GetCollectUsersResult always passes false, so a
                                                // normal run acts on local accounts during
                                                // collection.
                                                Trace.WriteLine("ForReport: " + forReport);
                                                if (!forReport) {
                                                    if (lastLogon == 0) {
                                                        if (Program.WriteEventLog) {
                                                            CEventLog.GetInstance().LogEvent(
                                                                "WRN",
                                                                string.Format(
                                                                    ADInactUserTracker.Properties.Resources.STR_WRN_INFO_LOGON_NEVER,
                                                                    tusr.sAMAccountName));
                                                        }

                                                        Trace.TraceInformation(
                                                            $@"{tusr.sAMAccountName}   Never logged in.   {tusr.sDCName}");
                                                    }

                                                    // The day count is used in log text and as a guard
                                                    // on deletion; a failure to compute it leaves 0 and
                                                    // records the message in sLastError.
                                                    int nDaysInactive;
                                                    if (tusr.nlastLogon == 0) {
                                                        try {
                                                            nDaysInactive = CInactiveAccFinder.GetDaysInActive(tusr.whenCreated.ToFileTimeUtc());
                                                        } catch (Exception err) {
                                                            nDaysInactive = 0;
                                                            iaf.sLastError = err.Message;
                                                        }
                                                    } else {
                                                        nDaysInactive = CInactiveAccFinder.GetDaysInActive(tusr.nlastLogon);
                                                    }

                                                    // Disables only an account that is enabled and whose
                                                    // last login is older than the disable period.
                                                    // tusr.Enabled keeps its value from before the
                                                    // change, so Run later reads the outcome from
                                                    // bNDisable, not from Enabled.
                                                    if (lclmTaskInfo.bDisableAccount) {
                                                        Trace.WriteLine("Dasabling accounts enabled.");
                                                        Trace.WriteLine("Users enabled: " + tusr.Enabled);
                                                        if (tusr.Enabled) {
                                                            if (lastLogonDT < DateTime.Now.AddDays(-lclmTaskInfo.nDayExpPeriodDisableAccts)) {
                                                                try {
                                                                    Trace.WriteLine("disabling...");
                                                                    // Sets the disable bit on top of the current flags;
                                                                    // for example 512 becomes 514. The write is only
                                                                    // staged on the entry until CommitChanges runs.
                                                                    dirEntry.InvokeSet("UserFlags", tusr.nFlags | 0x0002);
                                                                    Trace.WriteLine("disabled");
                                                                    if (Program.WriteEventLog) {
                                                                        CEventLog.GetInstance().LogEvent(
                                                                            "INFO",
                                                                            string.Format(
                                                                                ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_DIS_ACC,
                                                                                tusr.sAMAccountName,
                                                                                nDaysInactive));
                                                                    }

                                                                    Trace.TraceInformation(
                                                                        string.Format(
                                                                            @"{0}   {1}({2})   {3}   Has been disabled.",
                                                                            tusr.sAMAccountName,
                                                                            DateTime.FromFileTime(tusr.nlastLogon).ToShortDateString(),
                                                                            nDaysInactive,
                                                                            tusr.sDCName));

                                                                    // The Sid is recorded so later runs skip the
                                                                    // password reset for this account. The table is
                                                                    // written to the users file at the end of Run. A
                                                                    // re-enabled account may be listed there already.
                                                                    htUsersFile[tusr.Sid] = tusr.sUsername;
                                                                } catch (Exception err) {
                                                                    // A failed disable is recorded on the account rather
                                                                    // than thrown, so the account is still added to the
                                                                    // list and Run reports the failure text from sError.
                                                                    tusr.bNDisable = true;
                                                                    tusr.sError = err.ToString();
                                                                    iaf.sLastError = err.Message;
                                                                    if (Program.WriteEventLog) {
                                                                        CEventLog.GetInstance().LogEvent(
                                                                            "WRN",
                                                                            string.Format(
                                                                                ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_DIS_ACC,
                                                                                tusr.sAMAccountName,
                                                                                tusr.sError));
                                                                    }

                                                                    Trace.TraceError(
                                                                        string.Format(
                                                                            @"{0}   {1}({2})   {3}   {4}{5}",
                                                                            tusr.sAMAccountName,
                                                                            DateTime.FromFileTime(tusr.nlastLogon).ToShortDateString(),
                                                                            nDaysInactive,
                                                                            tusr.sDCName,
                                                                            ADInactUserTracker.Properties.Resources.STR_FAIL_DIS_ACC,
                                                                            tusr.sError));
                                                                }

                                                                // CommitChanges runs after the try, so an exception
                                                                // from it goes to the per-account catch and the
                                                                // account is not added to the list.
                                                                dirEntry.CommitChanges();
                                                            }
                                                        }
                                                    }

                                                    if (lclmTaskInfo.bPasswAccts) {
                                                        Trace.WriteLine("setting passwords enabled");
                                                        // As in Run, a disabled account or one listed in the
                                                        // users file keeps its password.
                                                        if (lastLogonDT < DateTime.Now.AddDays(-lclmTaskInfo.nDayExpPeriodPasswAccts) && tusr.Enabled && !htUsersFile.ContainsKey(tusr.Sid)) {
                                                            // When WMI reports the password as not changeable,
                                                            // the reset is skipped without setting bNPasswAccts.
                                                            if ((bool)oQuerey.Properties["PasswordChangeable"].Value) {
                                                                // The new password is kept on the account record in
                                                                // newPassword once it is generated.
                                                                tusr.newPassword = PrivaLio.AD_Utils.GeneratePassword(15);

                                                                try {
                                                                    // Sets the password through the WinNT user object;
                                                                    // CommitChanges below runs whether or not this call
                                                                    // succeeded.
                                                                    dirEntry.Invoke("SetPassword", tusr.newPassword);

                                                                    if (Program.WriteEventLog) {
                                                                        CEventLog.GetInstance().LogEvent(
                                                                            "INFO",
                                                                            string.Format(
                                                                                ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_PASSW_ACC,
                                                                                tusr.sAMAccountName,
                                                                                nDaysInactive));
                                                                    }


                                                                    Trace.TraceInformation(
                                                                        string.Format(
                                                                            @"{0}   {1}({2})   {3}   Has been set password.",
                                                                            tusr.sAMAccountName,
                                                                            DateTime.FromFileTime(tusr.nlastLogon).ToShortDateString(),
                                                                            nDaysInactive,
                                                                            tusr.sDCName));
                                                                } catch (Exception err) {
                                                                    // A failed reset is recorded on the account and in
                                                                    // sLastError; the account still goes into the list,
                                                                    // and Run reports the failure from sErrorPassw.
                                                                    tusr.sErrorPassw = err.ToString();
                                                                    tusr.bNPasswAccts = true;
                                                                    if (Program.WriteEventLog) {
                                                                        CEventLog.GetInstance().LogEvent(
                                                                            "WRN",
                                                                            string.Format(
                                                                                ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_PASSW_ACC,
                                                                                tusr.sAMAccountName,
                                                                                tusr.sErrorPassw));
                                                                    }

                                                                    Trace.TraceError(
                                                                        string.Format(
                                                                            @"{0}   {1}({2})   {3}   {4}{5}",
                                                                            tusr.sAMAccountName,
                                                                            DateTime.FromFileTime(tusr.nlastLogon).ToShortDateString(),
                                                                            nDaysInactive,
                                                                            tusr.sDCName,
                                                                            ADInactUserTracker.Properties.Resources.STR_FAIL_SET_PASS_ACC,
                                                                            tusr.sErrorPassw));

                                                                    iaf.sLastError = err.Message;
                                                                }

                                                                dirEntry.CommitChanges();
                                                            } else {
                                                                Trace.WriteLine("this password not changeable.");
                                                            }
                                                        }
                                                    }

                                                    if (lclmTaskInfo.bDeleteAccts) {
                                                        Trace.WriteLine("account deliting enabled.");
                                                        // Deletion needs both a last login older than the
                                                        // delete period and a positive day count, so an
                                                        // account whose day count fell back to 0 is never
                                                        // deleted here.
                                                        if (DateTime.Now.AddDays(-lclmTaskInfo.nDayExpPeriodDeleteAccts) > lastLogonDT && nDaysInactive > 0) {
                                                            try {
                                                                Trace.WriteLine("removing");
                                                                // Removes the user from its parent container; no
                                                                // CommitChanges follows because the entry no longer
                                                                // exists.
                                                                dirEntry.Parent.Children.Remove(dirEntry);
                                                                Trace.WriteLine("removed");
                                                                if (Program.WriteEventLog) {
                                                                    CEventLog.GetInstance().LogEvent(
                                                                        "INFO",
                                                                        string.Format(
                                                                            ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_DEL_ACC,
                                                                            tusr.sAMAccountName,
                                                                            nDaysInactive));
                                                                }

                                                                Trace.TraceInformation(
                                                                    string.Format(
                                                                        @"{0}   {1}({2})   {3}   Has been deleted.",
                                                                        tusr.sAMAccountName,
                                                                        DateTime.FromFileTime(tusr.nlastLogon).ToShortDateString(),
                                                                        nDaysInactive,
                                                                        tusr.sDCName));
                                                            } catch (Exception err) {
                                                                // A failed delete is recorded on the account, so Run
                                                                // can report the failure text from sErrorDel.
                                                                tusr.bNDeleteAccts = true;
                                                                tusr.sErrorDel = err.ToString();
                                                                iaf.sLastError = err.Message;
                                                                if (Program.WriteEventLog) {
                                                                    CEventLog.GetInstance().LogEvent(
                                                                        "WRN",
                                                                        string.Format(
                                                                            ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_DEL_ACC,
                                                                            tusr.sAMAccountName,
                                                                            tusr.sErrorDel));
                                                                }

                                                                Trace.TraceError(
                                                                    string.Format(
                                                                        @"{0}   {1}({2})   {3}   {4}{5}",
                                                                        tusr.sAMAccountName,
                                                                        DateTime.FromFileTime(tusr.nlastLogon).ToShortDateString(),
                                                                        nDaysInactive,
                                                                        tusr.sDCName,
                                                                        ADInactUserTracker.Properties.Resources.STR_FAIL_DEL_ACC,
                                                                        tusr.sErrorDel));
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            #endregion logging

                                            // Every account that passed the filters is added,
                                            // whatever the outcome of its actions; outcomes travel
                                            // in the failure flags and error strings.
                                            lstUsers.Add(tusr);

                                            Trace.WriteLine("User added to lst: " + tusr.sUsername);
                                            Trace.WriteLine("its enabled: " + tusr.Enabled);
                                        } //filter login
                                    } //filter date

                                    #endregion Filter by date
                                } catch (Exception ex) {
                                    // Per-account failures are logged and stored in sLastError,
                                    // but enumeration continues and res still becomes true.
                                    Trace.WriteLine("Local Accounts Colleting Local fail: " + ex);
                                    iaf.sLastError = ex.Message;
                                }
                            }
                        }
                        // Set only after the whole enumeration, so a caller sees true even when
                        // some single accounts failed.
                        res = true;
                    } catch (Exception ex) {
                        // A failure of the query or of the enumeration itself makes the method
                        // return false, with the message in sLastError.
                        Trace.WriteLine("Local Accounts Colleting Global Fail: " + ex);
                        iaf.sLastError = ex.Message;
                        res = false;
                    }
                } catch (Exception ex) {
                    // Reached when Connect fails; the method returns false at once with the
                    // message in sLastError.
                    Trace.WriteLine("Local Accounts Colleting Epic Fail: " + ex);
                    Trace.WriteLine(ex.Message);
                    iaf.sLastError = ex.Message;
                    return false;
                }
            }
                #endregion GetInactiveAccounts
            else {
                Trace.WriteLine("Local Accounts not processing");
                // Local collection depends on bIncludeUserAccts; without it there is nothing to
                // collect and the run ends in an error with this message.
                iaf.sLastError = "This is local machine, and you can only process user account, that you disable now";
                return false;
            }
            return res;
        }

        /// <summary>
        /// Turns a canonical name into a DN, reading the path from right to left.
        /// "corp.example.com/Sales/East" becomes "OU=East,OU=Sales,DC=corp,DC=example,DC=com". A
        /// name with fewer than two parts gives an empty string, as a failed NameTranslate does.
        /// </summary>
        private static string ConvertOuNameToDistinguished(string canonicalName) {
            // Empty parts are removed, so "corp.example.com//Sales" splits the same as
            // "corp.example.com/Sales".
            var inputStrs = canonicalName.Split(new[] {'/'}, System.StringSplitOptions.RemoveEmptyEntries);
            if (inputStrs.Length < 2) return string.Empty;
            var res1 = "";

            // Walks from the last part to the first, so the deepest OU comes first and the domain,
            // always the first part, comes last.
            for (var i = inputStrs.Length - 1; i >= 0; i--) {
                if (i == 0) {
                    // The domain part is split on dots into DC parts; only the last one gets no
                    // trailing comma, which also closes the string, since every OU part already
                    // ended with a comma.
                    var strs = inputStrs[i].Split(new[] {'.'}, System.StringSplitOptions.RemoveEmptyEntries);

                    for (var j = 0; j < strs.Length; j++) {
                        res1 += $@"DC={strs[j]}{(j == strs.Length - 1 ? "" : ",")}";
                    }
                } else {
                    res1 += $@"OU={inputStrs[i]},";
                }
            }

            // Users and Builtin are default containers, not OUs, so with exactly two parts the
            // prefix becomes CN: "corp.example.com/Users" gives
            // "CN=Users,DC=corp,DC=example,DC=com". With three parts, such as
            // "corp.example.com/Users/Sub", the prefix stays OU.
            if (inputStrs.Length == 2 && inputStrs[1].Equals("Users", StringComparison.OrdinalIgnoreCase)) res1 = res1.Replace("OU=", "CN=");
            if (inputStrs.Length == 2 && inputStrs[1].Equals("Builtin", StringComparison.OrdinalIgnoreCase)) res1 = res1.Replace("OU=", "CN=");

            return res1;
        }

        #region Methods

        /// <summary>
        /// Runs application.
        /// </summary>
        /// <param name="args">Command line's parameters.</param>
        public void Run(IEnumerable<string> args) {
            // The session record is created before parsing, and every path below sets its status
            // and saves it at the end.
            if (Program.WriteEventLog) CEventLog.GetInstance().LogEvent("INFO", ADInactUserTracker.Properties.Resources.STR_INFO_STARTING);
            var mMailer = new CMailer();
            var oSession = new OneSession();
            oSession.DateTimeGenerated = DateTime.Now;
            // CollSess.DeleteSession finds a stored session by this provider and its time.
            oSession.Provider = eSessionProvider.PwdExpNotifier;

            if (ParseCmdLine(args)) {
                var oInactiveAccFinder = new CInactiveAccFinder();
                // The finder gets the task's subtree-delete setting and logs only when the trace
                // level is above 0.
                oInactiveAccFinder.DeleteTree = mTaskInfo.DeleteTree;
                oInactiveAccFinder.LogWrite = Program.TraceLevel > 0;

                // The page size comes from the registry; a missing or non-numeric value falls back
                // to the default constructor. The paged list is passed where an ArrayList is
                // expected.
                var strPageSize = Shared_Methods.GetProviderRegistryValue(Program.MLh.productreg, "MemoryPageSize");
                PaginatedList lstAccounts = int.TryParse(strPageSize, out var nPageSize) ?
                    new PaginatedList(nPageSize) :
                    new PaginatedList();

                // Filled by the domain collector; any entry here switches the run to the
                // report-only branch, where no account is changed.
                var lstFailedDCs = new ArrayList();
                Trace.TraceInformation(ADInactUserTracker.Properties.Resources.STR_INFO_STARTING);
                var reportTemplate = SharedFuncs.GetReportTemplateVersionBased(
                    Program.MbFullVersion,
                    SharedFuncs.GetManagedObjectName(mTaskInfo),
                    SharedFuncs.TemplateType.Report);

                // Must run before GetCollectUsersResult, because the bIsLocalMachine flag it sets
                // chooses between the local and the domain collector.
                IsLocal();

                Trace.TraceInformation("-- Run(), prepare collect users");

                // On failure, control goes to the else branch near the end, which mails admins
                // with sLastError and marks the session as an error.
                if (GetCollectUsersResult(oInactiveAccFinder, lstAccounts, lstFailedDCs, reportTemplate)) {
                    //заполняем hashtable менеджерами
                    Trace.TraceInformation(
                        $"-- Run(), complete prepare collect users, GetCollectUsersResult, lstUsers.Count = {lstAccounts.Count}, lstFailedDc.Count = {lstFailedDCs.Count}");

                    // Maps a manager name to an ArrayList of that manager's accounts; the manager
                    // mail step reads it after the loop.
                    var htManagers = new Hashtable();
                    Trace.TraceInformation(
                        $"Perform preparing, delet_acc:{mTaskInfo.bDeleteAccts}, passw: {mTaskInfo.bPasswAccts}, bDisableAccount:{mTaskInfo.bDisableAccount}, sendNotify:{mTaskInfo.bSendNotifyManags}, bMoveToOU:{mTaskInfo.bMoveToOU}, faildDc.count:{lstFailedDCs.Count}");

                    // Actions run only when at least one is enabled and no domain controller
                    // failed. Otherwise the else branch runs; with no action enabled it only logs
                    // and leaves each account's report text empty, because every action check
                    // there is off.
                    if ((mTaskInfo.bDeleteAccts || mTaskInfo.bPasswAccts || mTaskInfo.bDisableAccount || mTaskInfo.bSendNotifyManags || mTaskInfo.bMoveToOU)
                        && lstFailedDCs.Count == 0) {
                        Trace.TraceInformation("Performing actions...");

                        //заполняем hashtable файла учетных записей, в которых мы отключили учетку.
                        // CollectLocalUsers has read it already for a local machine.
                        if (!mTaskInfo.bIsLocalMachine) ReadUsersFileInUsersHash(htUsersFile);

                        //смена пароля учетной записи и перемещение в OU или контейнер, отправка сообщения менеджерам
                        var strDN = string.Empty;
                        if (mTaskInfo.bMoveToOU) {
                            // NameTranslate is tried first. If it returns nothing, the canonical
                            // name is converted by string rules. A name that neither converts
                            // leaves strDN empty, and each move below is then reported as failed.
                            strDN = NameTranslate.ConvertCanonicalToDistinguished(mTaskInfo.strOU);
                            if (string.IsNullOrEmpty(strDN)) strDN = ConvertOuNameToDistinguished(mTaskInfo.strOU);
                        }

                        // An empty strDN means either that moving is off or that neither
                        // conversion worked.
                        Trace.TraceInformation("Run, DistName: {0}", strDN);

                        //Получим признак, уведомлять участников компьютера или нет
                        var rk = Registry.LocalMachine.OpenSubKey(DcPathRegKey);
                        // A missing key or value reads as 0, so notifications stay off; a value
                        // that is not an int makes the cast throw, and the catch also turns them
                        // off.
                        if (rk != null) {
                            try {
                                notifyComputerManager = (((int)rk.GetValue("NotifyComputerManager", 0)) == 0) ? false : true;
                            } catch {
                                notifyComputerManager = false;
                            }
                        } else notifyComputerManager = false;

                        Trace.TraceInformation("Run, lstUsers.Count = {0}", lstAccounts.Count);
                        // Each account gets its own set of action texts, which are joined into its
                        // report line at the end of the iteration.
                        for (var i = 0; i < lstAccounts.Count; i++) {
                            var strDeleteAcc = "";
                            var strDisable = "";
                            var strSendManager = "";
                            var strSetNewPassword = "";
                            var strMoveTo = "";
                            var usrInf = (SUserInfo)lstAccounts[i];

                            Trace.TraceInformation("Performing action for user: {0}, dc:{1}", usrInf.sAMAccountName, usrInf.sDCName);
                            int nDaysInactive;

                            // An account that never logged in is aged from its creation time.
                            // Local accounts carry DateTime.MinValue there, which throws, so they
                            // count as 0 days inactive and pass a threshold check only when that
                            // threshold is 0.
                            if (usrInf.nlastLogon == 0) {
                                try {
                                    nDaysInactive = CInactiveAccFinder.GetDaysInActive(usrInf.whenCreated.ToFileTimeUtc());
                                } catch {
                                    nDaysInactive = 0;
                                }
                            } else {
                                nDaysInactive = CInactiveAccFinder.GetDaysInActive(usrInf.nlastLogon);
                            }

                            if (usrInf.nlastLogon == 0) {
                                if (Program.WriteEventLog)
                                    CEventLog.GetInstance()
                                             .LogEvent(
                                                 "WRN",
                                                 string.Format(
                                                     ADInactUserTracker.Properties.Resources.STR_WRN_INFO_LOGON_NEVER,
                                                     usrInf.sAMAccountName));
                                Trace.TraceInformation(
                                    $@"{usrInf.sAMAccountName}   Never logged in.   {usrInf.sDCName}");
                            }

                            // Only decides whether the plain summary trace is written after the
                            // steps; it does not affect the report text.
                            var performAction = false;

                            //установка нового пароля
                            if (mTaskInfo.bPasswAccts && nDaysInactive >= mTaskInfo.nDayExpPeriodPasswAccts) {
                                if (mTaskInfo.bDeleteAccts) {
                                    //сперва проверим, что срок бездействия учетной записи не истек, чтобы отправить ей только одно сообщение.
                                    if (nDaysInactive < mTaskInfo.nDayExpPeriodDeleteAccts) {
                                        //проверим, что в данный момент эта учетная запись еще активна.
                                        if (!htUsersFile.ContainsKey(usrInf.Sid) && usrInf.Enabled && usrInf.AccType == sAMAccountType.User) {
                                            // For a local machine, CollectLocalUsers has already
                                            // acted on each account. Here the report text is
                                            // rebuilt from the bNPasswAccts flag that collection
                                            // set, and a reset is recorded as for a domain.
                                            if (!mTaskInfo.bIsLocalMachine) {
                                                // The finder writes the generated password back into
                                                // newPassword through the ref argument.
                                                if (oInactiveAccFinder.SetRandomPasswAccount(usrInf.sDCName, usrInf.sAMAccountName, usrInf.sUsername, ref usrInf.newPassword)) {
                                                    if (Program.WriteEventLog) {
                                                        CEventLog.GetInstance()
                                                                 .LogEvent(
                                                                     "INFO",
                                                                     string.Format(
                                                                         ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_PASSW_ACC,
                                                                         usrInf.sAMAccountName,
                                                                         nDaysInactive));
                                                    }

                                                    Trace.TraceInformation(
                                                        $@"{
                                                                usrInf.sAMAccountName
                                                            }   {
                                                                DateTime.FromFileTime(usrInf.nlastLogon)
                                                                        .ToShortDateString()
                                                            }({
                                                                nDaysInactive
                                                            })   {
                                                                usrInf.sDCName
                                                            }   Has been set password.");

                                                    strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_SET_PASSWORD;

                                                    // Recording the SID makes later runs skip this
                                                    // account's reset; ContainsKey was checked above, so
                                                    // Add cannot meet a duplicate here.
                                                    htUsersFile.Add(usrInf.Sid, usrInf.sUsername);
                                                    performAction = true;
                                                } else {
                                                    usrInf.sErrorPassw = oInactiveAccFinder.sLastError;
                                                    strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_FAIL_SET_PASS_ACC + usrInf.sErrorPassw;
                                                    usrInf.bNPasswAccts = true;
                                                    if (Program.WriteEventLog) {
                                                        CEventLog.GetInstance()
                                                                 .LogEvent(
                                                                     "WRN",
                                                                     string.Format(
                                                                         ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_PASSW_ACC,
                                                                         usrInf.sAMAccountName,
                                                                         usrInf.sErrorPassw));
                                                    }

                                                    Trace.TraceError(
                                                        $@"{
                                                                    usrInf.sAMAccountName
                                                                }   {
                                                                    DateTime.FromFileTime(usrInf.nlastLogon)
                                                                            .ToShortDateString()
                                                                }({
                                                                    nDaysInactive
                                                                })   {
                                                                    usrInf.sDCName
                                                                }   {
                                                                    ADInactUserTracker.Properties.Resources.STR_FAIL_SET_PASS_ACC
                                                                }{usrInf.sErrorPassw}");
                                                    // A failed reset also counts as an action, so the
                                                    // plain summary trace is not written for this
                                                    // account.
                                                    performAction = true;
                                                }
                                            } else {
                                                if (usrInf.bNPasswAccts) {
                                                    strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_FAIL_SET_PASS_ACC + usrInf.sErrorPassw;
                                                } else {
                                                    strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_SET_PASSWORD;
                                                    htUsersFile.Add(usrInf.Sid, usrInf.sUsername);
                                                }
                                            }
                                        }
                                    }
                                } else {
                                    //проверим, что в данный момент эта учетная запись еще активна.
                                    if (!htUsersFile.ContainsKey(usrInf.Sid) && usrInf.Enabled && usrInf.AccType == sAMAccountType.User) {
                                        if (!mTaskInfo.bIsLocalMachine) {
                                            if (oInactiveAccFinder.SetRandomPasswAccount(usrInf.sDCName, usrInf.sAMAccountName, usrInf.sUsername, ref usrInf.newPassword)) {
                                                if (Program.WriteEventLog) {
                                                    CEventLog.GetInstance()
                                                             .LogEvent(
                                                                 "INFO",
                                                                 string.Format(
                                                                     ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_PASSW_ACC,
                                                                     usrInf.sAMAccountName,
                                                                     nDaysInactive));
                                                }

                                                Trace.TraceInformation(
                                                    $@"{
                                                        usrInf.sAMAccountName
                                                    }   {
                                                        DateTime.FromFileTime(usrInf.nlastLogon)
                                                                .ToShortDateString()
                                                    }({
                                                        nDaysInactive
                                                    })   {
                                                        usrInf.sDCName
                                                    }   Has been set password.");

                                                strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_SET_PASSWORD;

                                                htUsersFile.Add(usrInf.Sid, usrInf.sUsername);
                                                performAction = true;
                                            } else {
                                                usrInf.sErrorPassw = oInactiveAccFinder.sLastError;
                                                strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_FAIL_SET_PASS_ACC + usrInf.sErrorPassw;
                                                usrInf.bNPasswAccts = true;
                                                if (Program.WriteEventLog) {
                                                    CEventLog.GetInstance()
                                                             .LogEvent(
                                                                 "WRN",
                                                                 string.Format(
                                                                     ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_PASSW_ACC,
                                                                     usrInf.sAMAccountName,
                                                                     usrInf.sErrorPassw));
                                                }

                                                Trace.TraceError(
                                                    $@"{
                                                                usrInf.sAMAccountName
                                                            }   {
                                                                DateTime.FromFileTime(usrInf.nlastLogon)
                                                                        .ToShortDateString()
                                                            }({
                                                                nDaysInactive
                                                            })   {
                                                                usrInf.sDCName
                                                            }   {
                                                                ADInactUserTracker.Properties.Resources.STR_FAIL_SET_PASS_ACC
                                                            }{usrInf.sErrorPassw}");
                                                performAction = true;
                                            }
                                        } else {
                                            if (usrInf.bNPasswAccts) {
                                                strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_FAIL_SET_PASS_ACC + usrInf.sErrorPassw;
                                            } else {
                                                strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_SET_PASSWORD;
                                                htUsersFile.Add(usrInf.Sid, usrInf.sUsername);
                                            }
                                        }
                                    }
                                }
                            }

                            //отключение учетной записи
                            if (mTaskInfo.bDisableAccount && nDaysInactive >= mTaskInfo.nDayExpPeriodDisableAccts) {
                                // Same delete window as the password step: with deletion on, an
                                // account past the delete period is not also disabled.
                                if (mTaskInfo.bDeleteAccts) {
                                    //сперва проверим, что срок бездействия учетной записи не истек, чтобы отправить ей только одно сообщение.
                                    if (nDaysInactive < mTaskInfo.nDayExpPeriodDeleteAccts) {
                                        //проверим, что в данный момент эта учетная запись еще активна.
                                        if (usrInf.Enabled || mTaskInfo.bIsLocalMachine) {
                                            if (!mTaskInfo.bIsLocalMachine) {
                                                // On failure the finder's sLastError is copied to
                                                // sError and the action is still counted, so the
                                                // summary trace is skipped.
                                                if (oInactiveAccFinder.DisableAccount(usrInf.sDCName, usrInf.sAMAccountName, usrInf.sUsername)) {
                                                    if (Program.WriteEventLog) {
                                                        CEventLog.GetInstance()
                                                                 .LogEvent(
                                                                     "INFO",
                                                                     string.Format(
                                                                         ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_DIS_ACC,
                                                                         usrInf.sAMAccountName,
                                                                         nDaysInactive));
                                                    }

                                                    Trace.TraceInformation(
                                                        $@"{
                                                                usrInf.sAMAccountName
                                                            }   {
                                                                DateTime.FromFileTime(usrInf.nlastLogon)
                                                                        .ToShortDateString()
                                                            }({
                                                                nDaysInactive
                                                            })   {
                                                                usrInf.sDCName
                                                            }   Has been disabled.");

                                                    strDisable = ADInactUserTracker.Properties.Resources.STR_DISABLED_ACCOUNT;
                                                    performAction = true;
                                                } else {
                                                    usrInf.bNDisable = true;
                                                    usrInf.sError = oInactiveAccFinder.sLastError;
                                                    strDisable = ADInactUserTracker.Properties.Resources.STR_FAIL_DIS_ACC + usrInf.sError;
                                                    if (Program.WriteEventLog) {
                                                        CEventLog.GetInstance()
                                                                 .LogEvent(
                                                                     "WRN",
                                                                     string.Format(
                                                                         ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_DIS_ACC,
                                                                         usrInf.sAMAccountName,
                                                                         usrInf.sError));
                                                    }

                                                    Trace.TraceError(
                                                        $@"{
                                                                    usrInf.sAMAccountName
                                                                }   {
                                                                    DateTime.FromFileTime(usrInf.nlastLogon)
                                                                            .ToShortDateString()
                                                                }({
                                                                    nDaysInactive
                                                                })   {
                                                                    usrInf.sDCName
                                                                }   {
                                                                    ADInactUserTracker.Properties.Resources.STR_FAIL_DIS_ACC
                                                                }{usrInf.sError}");
                                                    performAction = true;
                                                }
                                            } else {
                                                // For a local account the text comes only from the
                                                // flag set during collection, so the disabled text
                                                // appears whenever bNDisable is false.
                                                if (usrInf.bNDisable) {
                                                    strDisable = ADInactUserTracker.Properties.Resources.STR_FAIL_DIS_ACC + usrInf.sError;
                                                } else {
                                                    strDisable = ADInactUserTracker.Properties.Resources.STR_DISABLED_ACCOUNT;
                                                }
                                            }
                                        }
                                    }
                                } else {
                                    //проверим, что в данный момент эта учетная запись еще активна.
                                    if (usrInf.Enabled || mTaskInfo.bIsLocalMachine) {
                                        if (!mTaskInfo.bIsLocalMachine) {
                                            if (oInactiveAccFinder.DisableAccount(usrInf.sDCName, usrInf.sAMAccountName, usrInf.sUsername)) {
                                                if (Program.WriteEventLog) {
                                                    CEventLog.GetInstance()
                                                             .LogEvent(
                                                                 "INFO",
                                                                 string.Format(
                                                                     ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_DIS_ACC,
                                                                     usrInf.sAMAccountName,
                                                                     nDaysInactive));
                                                }

                                                Trace.TraceInformation(
                                                    $@"{
                                                            usrInf.sAMAccountName
                                                        }   {
                                                            DateTime.FromFileTime(usrInf.nlastLogon)
                                                                    .ToShortDateString()
                                                        }({
                                                            nDaysInactive
                                                        })   {
                                                            usrInf.sDCName
                                                        }   Has been disabled.");

                                                strDisable = ADInactUserTracker.Properties.Resources.STR_DISABLED_ACCOUNT;
                                                performAction = true;
                                            } else {
                                                usrInf.bNDisable = true;
                                                usrInf.sError = oInactiveAccFinder.sLastError;
                                                strDisable = ADInactUserTracker.Properties.Resources.STR_FAIL_DIS_ACC + usrInf.sError;
                                                if (Program.WriteEventLog) {
                                                    CEventLog.GetInstance()
                                                             .LogEvent(
                                                                 "WRN",
                                                                 string.Format(
                                                                     ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_DIS_ACC,
                                                                     usrInf.sAMAccountName,
                                                                     usrInf.sError));
                                                }

                                                Trace.TraceError(
                                                    $@"{
                                                                usrInf.sAMAccountName
                                                            }   {
                                                                DateTime.FromFileTime(usrInf.nlastLogon)
                                                                        .ToShortDateString()
                                                            }({
                                                                nDaysInactive
                                                            })   {
                                                                usrInf.sDCName
                                                            }   {
                                                                ADInactUserTracker.Properties.Resources.STR_FAIL_DIS_ACC
                                                            }{usrInf.sError}");
                                                performAction = true;
                                            }
                                        } else {
                                            // Local report text for the branch without deletion,
                                            // taken from the collection flag in the same way.
                                            if (usrInf.bNDisable) {
                                                strDisable = ADInactUserTracker.Properties.Resources.STR_FAIL_DIS_ACC + usrInf.sError;
                                            } else {
                                                strDisable = ADInactUserTracker.Properties.Resources.STR_DISABLED_ACCOUNT;
                                            }
                                        }
                                    }
                                }
                            }

                            //удаление учетной записи
                            if (mTaskInfo.bDeleteAccts && nDaysInactive >= mTaskInfo.nDayExpPeriodDeleteAccts) {
                                if (!mTaskInfo.bIsLocalMachine) {
                                    // The finder receives the DC name, the account name and the
                                    // user name; on failure its sLastError becomes sErrorDel and
                                    // the failure text.
                                    if (oInactiveAccFinder.DeleteAccount(usrInf.sDCName, usrInf.sAMAccountName, usrInf.sUsername)) {
                                        if (Program.WriteEventLog) {
                                            CEventLog.GetInstance()
                                                     .LogEvent(
                                                         "INFO",
                                                         string.Format(
                                                             ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_DEL_ACC,
                                                             usrInf.sAMAccountName,
                                                             nDaysInactive));
                                        }

                                        Trace.TraceInformation(
                                            $@"{usrInf.sAMAccountName}   {
                                                    DateTime.FromFileTime(usrInf.nlastLogon)
                                                            .ToShortDateString()
                                                }({nDaysInactive})   {usrInf.sDCName}   Has been deleted.");

                                        strDeleteAcc = ADInactUserTracker.Properties.Resources.STR_DELETED_ACCOUNT;
                                        performAction = true;
                                    } else {
                                        usrInf.bNDeleteAccts = true;
                                        usrInf.sErrorDel = oInactiveAccFinder.sLastError;
                                        strDeleteAcc = ADInactUserTracker.Properties.Resources.STR_FAIL_DEL_ACC + usrInf.sErrorDel;
                                        if (Program.WriteEventLog) {
                                            CEventLog.GetInstance()
                                                     .LogEvent(
                                                         "WRN",
                                                         string.Format(
                                                             ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_DEL_ACC,
                                                             usrInf.sAMAccountName,
                                                             usrInf.sErrorDel));
                                        }

                                        Trace.TraceError(
                                            $@"{
                                                    usrInf.sAMAccountName
                                                }   {
                                                    DateTime.FromFileTime(usrInf.nlastLogon)
                                                            .ToShortDateString()
                                                }({nDaysInactive})   {usrInf.sDCName}   {
                                                    ADInactUserTracker.Properties.Resources.STR_FAIL_DEL_ACC
                                                }{usrInf.sErrorDel}");
                                        performAction = true;
                                    }
                                } else {
                                    // For a local account, deletion already happened, or failed,
                                    // during collection; only the report text is chosen here.
                                    if (usrInf.bNDeleteAccts) {
                                        strDeleteAcc = ADInactUserTracker.Properties.Resources.STR_FAIL_DEL_ACC + usrInf.sErrorDel;
                                    } else {
                                        strDeleteAcc = ADInactUserTracker.Properties.Resources.STR_DELETED_ACCOUNT;
                                    }
                                }
                            }

                            Trace.TraceInformation("before step MOVE TO OU for user: {0}, dc:{1}", usrInf.sAMAccountName, usrInf.sDCName);

                            //перемещение в OU, если она не была удалена
                            if (strDeleteAcc != ADInactUserTracker.Properties.Resources.STR_DELETED_ACCOUNT) {
                                var objAlreadyMoved = false;
                                // There is no separate local branch here, so a local account is
                                // also handed to the finder's MoveToOU with its sDCName, which
                                // holds the machine name.
                                if (mTaskInfo.bMoveToOU && nDaysInactive >= mTaskInfo.nDayExpPeriodMoveTo) {
                                    // if NameTranslate had an issue, just fail the user
                                    if (string.IsNullOrEmpty(NameTranslate.Error)) {
                                        Trace.TraceInformation(
                                            "Preparing move to OU",
                                            usrInf.sAMAccountName,
                                            usrInf.sDCName);

                                        if (oInactiveAccFinder.MoveToOU(
                                                usrInf.sDCName,
                                                usrInf.sAMAccountName,
                                                usrInf.sUsername,
                                                strDN,
                                                ref objAlreadyMoved)) {
                                            // An account that the finder reports as already in the
                                            // target counts as an action but gets no log entry and
                                            // no move text.
                                            if (!objAlreadyMoved) {
                                                if (Program.WriteEventLog) {
                                                    CEventLog.GetInstance()
                                                             .LogEvent(
                                                                 "INFO",
                                                                 string.Format(
                                                                     ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD_MOVE_TO_OU,
                                                                     usrInf.sAMAccountName,
                                                                     nDaysInactive,
                                                                     mTaskInfo.strOU));
                                                }

                                                Trace.TraceInformation(
                                                    $@"{
                                                            usrInf.sAMAccountName
                                                        }   {
                                                            DateTime.FromFileTime(usrInf.nlastLogon)
                                                                    .ToShortDateString()
                                                        }({
                                                            nDaysInactive
                                                        })   {
                                                            usrInf.sDCName
                                                        }   Has been move to.");

                                                strMoveTo = string.Format(ADInactUserTracker.Properties.Resources.STR_MOVE_TO_OU, mTaskInfo.strOU);
                                            }

                                            performAction = true;
                                        } else {
                                            // A failed move is recorded on the account, and the
                                            // finder's message joins the move text for the report.
                                            usrInf.bNMoveToOU = true;
                                            usrInf.sErrorMoveToOU = oInactiveAccFinder.sLastError;
                                            strMoveTo = string.Format("{0} {1}", ADInactUserTracker.Properties.Resources.STR_FAIL_DC_MOVE_TO_OU_ERR, usrInf.sErrorMoveToOU);
                                            if (Program.WriteEventLog) {
                                                CEventLog.GetInstance()
                                                         .LogEvent(
                                                             "WRN",
                                                             string.Format(
                                                                 ADInactUserTracker.Properties.Resources.STR_FAIL_DC_MOVE_TO_OU_ACCOUNT,
                                                                 usrInf.sAMAccountName,
                                                                 usrInf.sErrorMoveToOU));
                                            }

                                            Trace.TraceError(
                                                $@"{
                                                        usrInf.sAMAccountName
                                                    }   {
                                                        DateTime.FromFileTime(usrInf.nlastLogon)
                                                                .ToShortDateString()
                                                    }({nDaysInactive})   {usrInf.sDCName}   {
                                                        ADInactUserTracker.Properties.Resources.STR_FAIL_DC_MOVE_TO_OU
                                                    }{usrInf.sErrorMoveToOU}");
                                            performAction = true;
                                        }
                                    } else {
                                        // A failed name translation fails every account that is
                                        // due for a move, with the same translation error.
                                        usrInf.bNMoveToOU = true;
                                        usrInf.sErrorMoveToOU = NameTranslate.Error;
                                        strMoveTo = string.Format("{0} {1}", ADInactUserTracker.Properties.Resources.STR_FAIL_DC_MOVE_TO_OU_ERR, NameTranslate.Error);
                                        if (Program.WriteEventLog) {
                                            CEventLog.GetInstance()
                                                     .LogEvent(
                                                         "WRN",
                                                         string.Format(
                                                             ADInactUserTracker.Properties.Resources.STR_FAIL_DC_MOVE_TO_OU_ACCOUNT,
                                                             usrInf.sAMAccountName,
                                                             usrInf.sErrorMoveToOU));
                                        }

                                        Trace.TraceError(
                                            $@"{
                                                    usrInf.sAMAccountName
                                                }   {
                                                    DateTime.FromFileTime(usrInf.nlastLogon)
                                                            .ToShortDateString()
                                                }({
                                                    nDaysInactive
                                                })   {
                                                    usrInf.sDCName
                                                }   {
                                                    ADInactUserTracker.Properties.Resources.STR_FAIL_DC_MOVE_TO_OU_ERR
                                                }{
                                                    usrInf.sErrorMoveToOU
                                                }");
                                    }
                                }
                            }
                            //End Блок 2

                            //Блок 3 - сообщение менеджерам

                            //Если нужно отправлять менеджерам сообщения о неактивных учетных записях, то будем готовить сообщение.
                            if (mTaskInfo.bSendNotifyManags
                                && ((!mTaskInfo.OnceNotifyManager && nDaysInactive >= mTaskInfo.nDayExpPeriodSendToManags)
                                    || (mTaskInfo.OnceNotifyManager && nDaysInactive == mTaskInfo.nDayExpPeriodSendToManags))) {
                                // "Not set" is the marker for an account without a manager; such
                                // accounts only get a "not sent" note in the else branch.
                                if (usrInf.sManagerName != "Not set") {
                                    var bInform = false;

                                    // bInform becomes true only when at least one action produced
                                    // text and the account is not a computer while computer
                                    // notification is off.
                                    if (!(string.IsNullOrEmpty(strDeleteAcc)
                                          && string.IsNullOrEmpty(strSetNewPassword)
                                          && string.IsNullOrEmpty(strMoveTo)
                                          && string.IsNullOrEmpty(strDisable))) {
                                        if (!(usrInf.AccType == sAMAccountType.Computer
                                              && !notifyComputerManager)) {
                                            // Built here before strSendManager is set; the line at
                                            // the end of the iteration rebuilds it with the
                                            // manager note included.
                                            usrInf.userOutReportInfo = ConCatStrs(strSendManager, strSetNewPassword, strDisable, strMoveTo, strDeleteAcc);
                                            bInform = true;
                                        }
                                    }

                                    // An enabled account is always grouped under its manager; a
                                    // disabled one only when bInform was set.
                                    if (usrInf.Enabled || bInform) {
                                        // The first account of a manager creates that manager's
                                        // list; both branches set the same manager note text.
                                        if (!htManagers.Contains(usrInf.sManagerName)) {
                                            //создадим новую структуру
                                            var oUsrsInManagsList = new ArrayList();

                                            //добавим новую структуру в нашу коллекцию
                                            htManagers[usrInf.sManagerName] = oUsrsInManagsList;

                                            //запишем в сообщение менеджеру
                                            strSendManager = ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_SEND_MESS_MANAGER;
                                        } else {
                                            //запишем в сообщение менеджеру
                                            strSendManager = ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_SEND_MESS_MANAGER;
                                        }

                                        ((ArrayList)htManagers[usrInf.sManagerName]).Add(usrInf);
                                    }
                                } else {
                                    //если не нужно отправлять, то
                                    if (!(usrInf.AccType == sAMAccountType.Computer
                                          && !notifyComputerManager)) {
                                        if (!(string.IsNullOrEmpty(strDeleteAcc)
                                              && string.IsNullOrEmpty(strSetNewPassword)
                                              && string.IsNullOrEmpty(strMoveTo)
                                              && string.IsNullOrEmpty(strDisable)
                                              && !usrInf.Enabled)) strSendManager = ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_NOT_SEND_MESS_MANAGER;
                                    }
                                }
                            }

                            //End Блок 3 - сообщение менеджерам

                            if (!performAction) {
                                // Written only when no action was attempted, as a plain record of
                                // the inactive account.
                                Trace.TraceInformation(
                                    $@"{
                                            usrInf.sAMAccountName
                                        }   {
                                            DateTime.FromFileTime(usrInf.nlastLogon)
                                                    .ToShortDateString()
                                        }({nDaysInactive})   {usrInf.sDCName}");
                            }
                            // Joins the texts in a fixed order: manager note, password, disable,
                            // move, delete.
                            usrInf.userOutReportInfo = ConCatStrs(strSendManager, strSetNewPassword, strDisable, strMoveTo, strDeleteAcc);
                        }

                        // The users file is written only here, after all accounts; the report-only
                        // branch never rewrites it.
                        WriteUserHashInUserFile(htUsersFile);
                    } else {
                        // Each failed domain controller is logged once; no account is changed on
                        // this branch.
                        foreach (SFailedDCInfo fi in lstFailedDCs) {
                            if (Program.WriteEventLog) {
                                CEventLog.GetInstance()
                                         .LogEvent(
                                             "WRN",
                                             string.Format(
                                                 ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_DC,
                                                 fi.sDCName,
                                                 fi.sError));
                            }
                        }

                        for (var i = 0; i < lstAccounts.Count; i++) {
                            var strDeleteAcc = "";
                            var strDisable = "";
                            var strSendManager = "";
                            var strSetNewPassword = "";
                            var strMoveTo = "";
                            var usrInf = (SUserInfo)lstAccounts[i];
                            var nDaysInactive = CInactiveAccFinder.GetDaysInActive(usrInf.nlastLogon);
                            if (usrInf.nlastLogon == 0) {
                                if (Program.WriteEventLog) {
                                    CEventLog.GetInstance()
                                             .LogEvent(
                                                 "WRN",
                                                 string.Format(
                                                     ADInactUserTracker.Properties.Resources.STR_WRN_INFO_LOGON_NEVER,
                                                     usrInf.sAMAccountName));
                                }

                                Trace.TraceInformation(
                                    $@"{usrInf.sAMAccountName}   {
                                                "Never logged in."
                                            }   {usrInf.sDCName}");
                            } else {
                                // When a destructive action is configured, the message adds the
                                // resource text that asks for a full repeat.
                                var strPromtMsg = mTaskInfo.bDeleteAccts || mTaskInfo.bPasswAccts || mTaskInfo.bDisableAccount || mTaskInfo.bMoveToOU
                                                      ? $"{string.Format(ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD, usrInf.sAMAccountName, nDaysInactive)}{ADInactUserTracker.Properties.Resources.STR_INFO_REPEAT_FULL}"
                                                      : string.Format(
                                                        ADInactUserTracker.Properties.Resources.STR_INFO_INACTIVE_PERIOD,
                                                        usrInf.sAMAccountName,
                                                        nDaysInactive);

                                if (Program.WriteEventLog) {
                                    CEventLog.GetInstance()
                                             .LogEvent("INFO", strPromtMsg);
                                }

                                Trace.TraceInformation(
                                    $@"{
                                            usrInf.sAMAccountName
                                        }   {
                                            DateTime.FromFileTime(usrInf.nlastLogon)
                                                    .ToShortDateString()
                                        }({
                                            nDaysInactive
                                        })   {
                                            usrInf.sDCName
                                        }");

                                //сообщение менеджеру
                                if (mTaskInfo.bSendNotifyManags && ((nDaysInactive >= mTaskInfo.nDayExpPeriodSendToManags && !mTaskInfo.OnceNotifyManager) || (nDaysInactive == mTaskInfo.nDayExpPeriodSendToManags && mTaskInfo.OnceNotifyManager))) {
                                    // The report texts in this branch state that the action was
                                    // not performed; the day windows match the action branch.
                                    strSendManager = usrInf.sManagerName != "Not set" ? ADInactUserTracker.Properties.Resources.STR_FAIL_DC_SEND_MESS_MANAGER : "";
                                }

                                //установка нового пароля
                                if (mTaskInfo.bPasswAccts && nDaysInactive >= mTaskInfo.nDayExpPeriodPasswAccts) {
                                    // The same window as the action branch: with deletion on, only
                                    // accounts below the delete period get this text.
                                    if (mTaskInfo.bDeleteAccts) {
                                        if (nDaysInactive < mTaskInfo.nDayExpPeriodDeleteAccts) {
                                            strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_FAIL_DC_SET_PASSW;
                                        }
                                    } else {
                                        strSetNewPassword = ADInactUserTracker.Properties.Resources.STR_FAIL_DC_SET_PASSW;
                                    }
                                }

                                //отключение учетной записи
                                if (mTaskInfo.bDisableAccount && nDaysInactive >= mTaskInfo.nDayExpPeriodDisableAccts) {
                                    if (mTaskInfo.bDeleteAccts) {
                                        if (nDaysInactive < mTaskInfo.nDayExpPeriodDeleteAccts) {
                                            strDisable = ADInactUserTracker.Properties.Resources.STR_FAIL_DC_DISABLED_ACCOUNT;
                                        }
                                    } else {
                                        strDisable = ADInactUserTracker.Properties.Resources.STR_FAIL_DC_DISABLED_ACCOUNT;
                                    }
                                }

                                //перемещение в OU, если она не была удалена
                                if (mTaskInfo.bMoveToOU && nDaysInactive >= mTaskInfo.nDayExpPeriodMoveTo) {
                                    if (mTaskInfo.bDeleteAccts) {
                                        if (nDaysInactive < mTaskInfo.nDayExpPeriodDeleteAccts) {
                                            strMoveTo = ADInactUserTracker.Properties.Resources.STR_FAIL_DC_MOVE_TO_OU;
                                        }
                                    } else {
                                        strMoveTo = ADInactUserTracker.Properties.Resources.STR_FAIL_DC_MOVE_TO_OU;
                                    }
                                }

                                //удаление учетной записи
                                if (mTaskInfo.bDeleteAccts && nDaysInactive >= mTaskInfo.nDayExpPeriodDeleteAccts) {
                                    strDeleteAcc = ADInactUserTracker.Properties.Resources.STR_FAIL_DC_DELETED_ACCOUNT;
                                }
                            }
                            // Built with the same order as in the action branch, so both branches
                            // produce report lines of one form.
                            usrInf.userOutReportInfo = ConCatStrs(strSendManager, strSetNewPassword, strDisable, strMoveTo, strDeleteAcc);
                        }
                    }
                    //уведомление админов

                    if (htManagers.Count != 0 && lstFailedDCs.Count == 0) {
                        Trace.WriteLine("SendMailToManagers");
                        mMailer.SendMailToManagers(mTaskInfo, htManagers, lstFailedDCs);
                    }

                    Trace.WriteLine("SendMailToAdmins");
                    // Admins are always mailed after a successful collection, with the full
                    // account list and the failed DCs.
                    mMailer.SendMailToAdmins(mTaskInfo, lstAccounts, lstFailedDCs);

                    // If an e-mail fails to send, then the error or warning should appear
                    // in the dashboard. Otherwise the status will be incorrectly shown as Completed
                    // or Completed with warning.
                    if (isError) {
                        // isError and errorString are static, so a flag raised through ErrorText
                        // earlier in the process decides this status.
                        oSession.Status = SessionStatus.Error;
                        oSession.ErrorText = errorString;
                    } else {
                        // there was a warning but no error; we need to write the message
                        if (mMailer.StrLastError != "") {
                            isWarning = true;
                            errorString = mMailer.StrLastError;
                        }
                        if (isWarning) {
                            oSession.Status = SessionStatus.Warning;
                            oSession.ErrorText = mMailer.StrLastError;

                            // if we are failing a DC, display a warning
                            if (string.IsNullOrEmpty(oSession.ErrorText)) {
                                var sMsg = new StringBuilder();
                                if (lstFailedDCs.Count > 0) {
                                    if (mTaskInfo.bSendNotifyManags || mTaskInfo.bDisableAccount || mTaskInfo.bDeleteAccts || mTaskInfo.bPasswAccts) {
                                        sMsg.Append(ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL);
                                    } else
                                        sMsg.Append(ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL_NOTDISACC);
                                    sMsg.Append("<br><br>");

                                    foreach (SFailedDCInfo errDC in lstFailedDCs) {
                                        // Line breaks in a DC error become HTML breaks, so "\r\n"
                                        // turns into "<br><br>".
                                        var linkText = errDC.sError.Replace("\r", "<br>");
                                        linkText = linkText.Replace("\n", "<br>");
                                        sMsg.Append(
                                            string.Format(
                                                ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_ADMIN_UINFO_DC,
                                                errDC.sDCName,
                                                linkText));
                                        sMsg.Append("<br>");
                                    }

                                    sMsg.Append("<br>");
                                }

                                oSession.ErrorText = sMsg.ToString();
                            }
                        } else {
                            oSession.Status = SessionStatus.Completed;
                        }
                    }
                } else {
                    // Collection failed: admins get sLastError, and the session is saved as an
                    // error.
                    mMailer.SendMailToAdmins(mTaskInfo, oInactiveAccFinder.sLastError);
                    if (Program.WriteEventLog) {
                        CEventLog.GetInstance()
                                 .LogEvent(
                                     "ERROR",
                                     string.Format(
                                         ADInactUserTracker.Properties.Resources.STR_ERR_MAINT_ERROR,
                                         oInactiveAccFinder.sLastError));
                    }

                    Trace.TraceError($"Inactive Users Tracker finished with error: {oInactiveAccFinder.sLastError}");
                    oSession.Status = SessionStatus.Error;
                    oSession.ErrorText = oInactiveAccFinder.sLastError;
                }
            } else {
                // Parsing failed: no collection runs, admins get the parsing message, and the
                // session is saved as an error.
                mMailer.SendMailToAdmins(mTaskInfo, ADInactUserTracker.Properties.Resources.STR_MAIL_ERR_PARSING);
                if (Program.WriteEventLog) {
                    CEventLog.GetInstance()
                             .LogEvent("ERROR", ADInactUserTracker.Properties.Resources.STR_ERR_PARSING);
                }

                Trace.TraceError(ADInactUserTracker.Properties.Resources.STR_ERR_PARSING);
                oSession.Status = SessionStatus.Error;
                oSession.ErrorText = ADInactUserTracker.Properties.Resources.STR_ERR_PARSING;
            }

            // The session is added to the stored collection for this managed object and saved,
            // whatever path came before.
            var sessionManager = new SessionManager<OneSession>(SharedFuncs.GetManagedObjectSessionsPath(SharedFuncs.GetManagedObjectName(mTaskInfo)));
            sessionManager.SessionCollection.Add(oSession);
            sessionManager.Save();

            if (Program.WriteEventLog) {
                CEventLog.GetInstance()
                         .LogEvent("INFO", ADInactUserTracker.Properties.Resources.STR_INFO_FINISHED);
            }

            Trace.TraceInformation(ADInactUserTracker.Properties.Resources.STR_INFO_FINISHED);
        }

        /// <summary>
        /// Picks the collector by bIsLocalMachine, which IsLocal must already have set. Any
        /// exception is swallowed and gives false, and lstUsers may then hold a partial list. The
        /// local collector runs with forReport false, so local accounts are changed during
        /// collection, before Run's action loop.
        /// </summary>
        private bool GetCollectUsersResult(CInactiveAccFinder iaf, ArrayList lstUsers, ArrayList lstFailedDc, string reportTemplate) {
            var result = false;
            if (mTaskInfo.bIsLocalMachine) {
                try {
                    result = CollectLocalUsers(mTaskInfo, lstUsers, false, iaf);
                } catch {
                    Trace.WriteLine("local machine bad");
                }
            } else {
                try {
                    result = iaf.CollectUsers(null, mTaskInfo, lstUsers, lstFailedDc, Program.MbFullVersion, reportTemplate);
                } catch {
                    Trace.WriteLine("non-local machine bad");
                }
            }
            return result;
        }

        /// <summary>
        /// Splits strDomainName at '/' and resolves its first part through DNS. A name that
        /// resolves marks the run as a domain run; "corp.example.com/Sales" resolves
        /// "corp.example.com". An empty name, a failed lookup or a null name, which makes Split
        /// throw, all mark the run as local.
        /// </summary>
        private void IsLocal() {
            mTaskInfo.bIsLocalMachine = false;
            try {
                var strs = mTaskInfo.strDomainName.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (strs.Length > 0) Dns.GetHostEntry(strs[0]);
                else mTaskInfo.bIsLocalMachine = true;
            } catch {
                mTaskInfo.bIsLocalMachine = true;
            }
        }

        /// <summary>
        /// Объединяет действия, выполненные над пользователем, в одну строку.
        /// </summary>
        /// <param name="strSendManager">Информация о том, что пользователь послал письмо менеджеру.</param>
        /// <param name="strSetNewPassword">Информация о том, что пользователю был установлен новый пароль.</param>
        /// <param name="strDisable">Информация о том, что пользователь был отключен.</param>
        /// <param name="strMoveTo">Информация о том, что пользователь был перемещен.</param>
        /// <param name="strDelete">Информация о том, что пользователь был удален.</param>
        /// <returns>Строка, объеденившая все действия, совершенные над пользователем.</returns>
        private static string ConCatStrs(string strSendManager, string strSetNewPassword, string strDisable, string strMoveTo, string strDelete) {
            // Joins the non-empty texts with ", " in the order manager note, password, disable,
            // move, delete. For example ("", "P", "", "M", "D") gives "P, M, D", and all-empty
            // input gives "".
            string strResult;

            // Disable and move are merged first, then delete is added, so the tail always keeps
            // that order.
            if (!string.IsNullOrEmpty(strDisable) && !string.IsNullOrEmpty(strMoveTo)) {
                strDisable = strDisable + ", " + strMoveTo;
            } else {
                strDisable = !string.IsNullOrEmpty(strDisable) ? strDisable : strMoveTo;
            }

            if (!string.IsNullOrEmpty(strDisable) && !string.IsNullOrEmpty(strDelete)) {
                strDisable = strDisable + ", " + strDelete;
            } else {
                strDisable = !string.IsNullOrEmpty(strDisable) ? strDisable : strDelete;
            }

            // The manager note and password form the head; the tail from the steps above is
            // appended after them.
            if (!string.IsNullOrEmpty(strSendManager) && !string.IsNullOrEmpty(strSetNewPassword)) {
                strResult = strSendManager + ", " + strSetNewPassword;
            } else {
                strResult = !string.IsNullOrEmpty(strSendManager) ? strSendManager : strSetNewPassword;
            }

            if (!string.IsNullOrEmpty(strResult) && !string.IsNullOrEmpty(strDisable)) {
                strResult = strResult + ", " + strDisable;
            } else {
                strResult = !string.IsNullOrEmpty(strResult) ? strResult : strDisable;
            }

            return strResult;
        }

        /// <summary>
        /// Записывает информацию об учетках в файл, в которых отключен монитор.
        /// </summary>
        /// <param name="htUsers">Информация об учетках, в которых отключен монитор.</param>
        private void WriteUserHashInUserFile(Hashtable htUsers) {
            // Resolves the same path as ReadUsersFileInUsersHash: common application data, then
            // the resource folder, then the resource file name.
            try {
                localAllUsersPathFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                localUsersPathFolder = ADInactUserTracker.Properties.Resources.STR_PATH_TO_FILE;
                localUserFileName = ADInactUserTracker.Properties.Resources.STR_USER_FILE_NAME;

                if (!string.IsNullOrEmpty(localAllUsersPathFolder)) {
                    fullPathToUsersFile = Path.Combine(localAllUsersPathFolder, localUsersPathFolder);

                    var existsDir = Directory.Exists(fullPathToUsersFile);
                    // The folder is created when absent, so the write below has somewhere to go.
                    if (!existsDir) Directory.CreateDirectory(fullPathToUsersFile);

                    var existsFile = File.Exists(Path.Combine(fullPathToUsersFile, localUserFileName));
                    string[] fillStrs = null;

                    // A new file is first created empty, then filled only if there are entries.
                    if (!existsFile) {
                        try {
                            File.WriteAllText(Path.Combine(fullPathToUsersFile, localUserFileName), "", Encoding.Unicode);

                            if (File.Exists(Path.Combine(fullPathToUsersFile, localUserFileName))) {
                                // fillStrs stays null for an empty table, so nothing is written
                                // and an existing file keeps its old content.
                                GetUsersStrings(htUsers, ref fillStrs);

                                if (fillStrs != null) File.WriteAllLines(Path.Combine(fullPathToUsersFile, localUserFileName), fillStrs, Encoding.Unicode);
                            }
                        } catch (Exception ex) {
                            Trace.TraceError($@"Notifier.cs (function WriteUserHashInUserFile) : {ex.Message} StackTrace: {ex.StackTrace}");
                            return;
                        }
                    } else {
                        GetUsersStrings(htUsers, ref fillStrs);

                        // Rewrites the whole file in UTF-16, the same encoding the reader uses,
                        // with the comment line first.
                        if (fillStrs != null) File.WriteAllLines(Path.Combine(fullPathToUsersFile, localUserFileName), fillStrs, Encoding.Unicode);
                    }
                }
            } catch (Exception ex) {
                // Any failure is only traced; the run goes on, and the table is lost for the next
                // run.
                Trace.TraceError($@"Notifier.cs (function WriteUserHashInUserFile) : {ex.Message} StackTrace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Читает информацию об учетках из файла и заполняет ей hashtable учетных записей, для которых был отключен монитор
        /// </summary>
        /// <param name="htUsers">Информация об учетках, для которых отключен монитор</param>
        private void ReadUsersFileInUsersHash(IDictionary htUsers) {
            // Stays null when the folder path is empty, so the table is left unchanged.
            string[] fillStrs = null;

            try {
                localAllUsersPathFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                localUsersPathFolder = ADInactUserTracker.Properties.Resources.STR_PATH_TO_FILE;
                localUserFileName = ADInactUserTracker.Properties.Resources.STR_USER_FILE_NAME;

                if (!string.IsNullOrEmpty(localAllUsersPathFolder)) {
                    fullPathToUsersFile = Path.Combine(localAllUsersPathFolder, localUsersPathFolder);

                    var existsDir = Directory.Exists(fullPathToUsersFile);
                    // The folder is created when absent; a missing file is then created empty,
                    // which leaves nothing to load.
                    if (!existsDir) {
                        Directory.CreateDirectory(fullPathToUsersFile);
                    }

                    var existsFile = File.Exists(Path.Combine(fullPathToUsersFile, localUserFileName));
                    if (!existsFile) {
                        try {
                            File.WriteAllText(Path.Combine(fullPathToUsersFile, localUserFileName), "", Encoding.Unicode);

                            if (File.Exists(Path.Combine(fullPathToUsersFile, localUserFileName))) {
                                fillStrs = File.ReadAllLines(Path.Combine(fullPathToUsersFile, localUserFileName), Encoding.Unicode);
                            }
                        } catch (Exception ex) {
                            Trace.TraceError("Notifier.cs : Message: " + ex.Message + "; StackTrace: " + ex.StackTrace);
                            return;
                        }
                    } else {
                        // Read as UTF-16, the same encoding WriteUserHashInUserFile uses.
                        fillStrs = File.ReadAllLines(Path.Combine(fullPathToUsersFile, localUserFileName), Encoding.Unicode);
                    }
                }

                if (fillStrs != null) {
                    var cntStrs = fillStrs.GetLength(0);

                    // no point in doing this if the file is empty
                    if (cntStrs > 0) GetUserFileHash(fillStrs, htUsers);
                }
            } catch (Exception ex) {
                // A failure is only traced; entries loaded before the failure stay in the table.
                Trace.TraceError("Notifier.cs (finction ReadUsersFileInUsersHash) " + ex.Message + ";" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Фильтровка и заполнение hashtable пользователей
        /// </summary>
        /// <param name="strs">Коллекция строк с данными о пользователях</param>
        /// <param name="ht">Hashtble в который будут записаны пользователи.</param>
        private static void GetUserFileHash(IEnumerable<string> strs, IDictionary ht) {
            // Lines starting with the comment marker, and empty lines, are skipped before
            // trimming.
            foreach (var str in strs) {
                if (str.StartsWith(ADInactUserTracker.Properties.Resources.STR_COMMENT) || string.IsNullOrEmpty(str)) continue;

                var preparedStr = str.Trim(null);
                // Only lines that start with "S-" are taken, since keys are SIDs.
                if (!preparedStr.StartsWith("S-", StringComparison.OrdinalIgnoreCase)) continue;

                // Splits at the first comma only, so the name may itself hold commas:
                // "S-1-5-21-1-2-3-1001,svc,old" gives the key "S-1-5-21-1-2-3-1001" and the name
                // "svc,old". A line without a comma is skipped.
                var positionSpliter = preparedStr.IndexOf(",");
                if (positionSpliter == -1) continue;

                var strUsrId = preparedStr.Substring(0, positionSpliter);
                var strUsrName = preparedStr.Substring(positionSpliter + 1, preparedStr.Length - (positionSpliter + 1));

                // A SID that appears twice makes Add throw; the caller's catch then stops loading
                // the lines after it.
                ht.Add(strUsrId, strUsrName);
            }
        }

        /// <summary>
        /// Формирует строки для последующей, возможной записи в файл учетных записей, для которых был отключен монитор
        /// </summary>
        private static void GetUsersStrings(Hashtable htUsers, ref string[] str) {
            // With an empty table, str is left as it came in, which the callers pass as null.
            try {
                if (htUsers.Count != 0) {
                    // One extra slot for the comment line, which GetUserFileHash skips when
                    // reading.
                    str = new string[htUsers.Count + 1];
                    str[0] = ADInactUserTracker.Properties.Resources.STR_COMMENT;
                    var i = 1;

                    foreach (DictionaryEntry en in htUsers) {
                        // Lines follow the Hashtable's own enumeration order, which is not sorted.
                        str[i] = en.Key + "," + en.Value;
                        i++;
                    }
                }
            } catch (Exception ex) {
                Trace.TraceError("Notifier.cs (function GetUsersStrings) : " + ex.Message + ";" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills mTaskInfo from the arguments and traces it; Run relies on the result, and the task
        /// data is used only when parsing succeeded.
        /// </summary>
        private bool ParseCmdLine(IEnumerable<string> args) {
            var parSucc = CmdLineParser.ParseParams(args, mTaskInfo);
            Trace.WriteLine("TaskInfo:");
            Trace.WriteLine(mTaskInfo);
            return parSucc;
        }

        /// <summary>
        /// Sorts a message body by which resource text it contains, tested in order; the first
        /// match wins. The first three kinds raise the error flag, and the two DC-failure kinds
        /// raise the warning flag. A body matching none changes nothing, and a null body throws
        /// inside the try and is only traced.
        /// </summary>
        public static void ErrorText(string body) {
            try {
                if (body.Contains(ADInactUserTracker.Properties.Resources.STR_CONTACT_SUPPORT)) {
                    isError = true;
                    errorString = body;
                } else if (body.Contains(ADInactUserTracker.Properties.Resources.STR_WRN_TEMPLATE_REPORT)) {
                    isError = true;
                    errorString = ADInactUserTracker.Properties.Resources.STR_WRN_TEMPLATE_REPORT;
                } else if (body.Contains(ADInactUserTracker.Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN)) {
                    isError = true;
                    errorString = body;
                } else if (body.Contains(ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL)) {
                    isWarning = true;
                    var error = new StringBuilder();
                    // Takes the text from the last occurrence of the marker up to the next
                    // "</font>" and turns "<br><br>" into line breaks. Without a following
                    // "</font>" the index is -1, Substring throws and the catch traces it, leaving
                    // isWarning set but errorString unchanged.
                    var startIndex = body.LastIndexOf(ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL);
                    var endIndex = body.IndexOf("</font>", startIndex);
                    var sub = body.Substring(startIndex, endIndex - startIndex);
                    sub = sub.Replace("<br><br>", "\r\n");
                    error.Append(sub);
                    errorString = error.ToString();
                } else if (body.Contains(ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL_NOTDISACC)) {
                    isWarning = true;
                    var error = new StringBuilder();
                    // The same extraction as the branch above, for the DC-failure text used when
                    // no account action was configured.
                    var startIndex = body.LastIndexOf(ADInactUserTracker.Properties.Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL_NOTDISACC);
                    var endIndex = body.IndexOf("</font>", startIndex);
                    var sub = body.Substring(startIndex, endIndex - startIndex);
                    sub = sub.Replace("<br><br>", "\r\n");
                    error.Append(sub);
                    errorString = error.ToString();
                }
            } catch (Exception ex) {
                // Any exception is only traced, so the flags set before it stay in place.
                Trace.TraceError("Exception occur in errorText" + ex.Message);
            }
        }

        #endregion Methods
    }
}
