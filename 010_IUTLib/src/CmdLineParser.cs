/*
 * Turns task settings into command-line form and back into a CTaskInfo. GenerateCmdLine serializes
 * a whole task to a per-object XML profile file and returns a switch naming it. ParseParams either
 * reloads such a profile or parses "-key=value" switches one at a time through ParseOneParam. The
 * static MbFullVersion flag is read during parsing, so it must be set before any ParseParams call.
 * While it is false, both the profile path (through Copy) and the switch path keep the
 * full-version-only options switched off.
 */
using System;
using System.Collections.Generic;
using PrivaLio;
using System.IO;
using Microsoft.Win32;
using System.Web;
using System.Diagnostics;


namespace IUTLib
{
    public static class CmdLineParser
    {
        /// <summary>
        /// The list delimiter for multi-value switches; Split uses its single character ','.
        /// </summary>
        public const string Separator = ",";

        /// <summary>
        /// Read at call time by Copy and ParseOneParam, so changing it affects only later parses.
        /// </summary>
        public static bool MbFullVersion = false;

        /// <summary>
        /// Writes the whole task to disk and returns only a reference to it, so the command line
        /// stays short; ParseParams reads the file back.
        /// </summary>
        public static string GenerateCmdLine(CTaskInfo ti)
        {
            // The file name is the encoded managed-object name plus ".config", and
            // File.WriteAllText replaces any earlier profile for the same object.
            string lstrFilePath = Path.Combine(
                SharedFuncs.GetDataPath(true),
				sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(SharedFuncs.GetManagedObjectName(ti)) + ".config"
				);

            // For an encoded name "abc" this yields CMDLine="/-profile=abc" followed by a space;
            // the leading '/' does not matter because the parser finds the switch with Contains.
            string lstrCmdLine = String.Format("CMDLine=\"/-profile={0}\" ", 
				sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(SharedFuncs.GetManagedObjectName(ti)));

            string strSesInfo = XmlUtility.Obj2XmlStr(ti);

            File.WriteAllText(lstrFilePath, strSesInfo);

            return lstrCmdLine;
        }

        /// <summary>
        /// With a "-profile=" switch anywhere in the string, everything after it is taken as the
        /// profile name and no other switch is read. Without one, the string is split on spaces and
        /// parsed switch by switch.
        /// </summary>
        public static void ParseParams(string strParams, CTaskInfo ti)
        {
            if(strParams.Contains("-profile="))
            {
                try
				{
                    int lnStartIdx = strParams.IndexOf("-profile=");
                    
                    // The name starts right after "-profile="; the quotes that GenerateCmdLine
                    // writes around the switch are trimmed off.
                    string strProfile = strParams.Substring(lnStartIdx + ("-profile=").Length).Trim().Trim('"');

                    string strPath = Path.Combine(SharedFuncs.GetDataPath(), strProfile + ".config");

                    if (File.Exists(strPath))
                    {

                        string strInfo = File.ReadAllText(strPath);

                        
                        CTaskInfo lti = XmlUtility.XmlStr2Obj<CTaskInfo>(strInfo);

                        // The first entry of each reloaded list is dropped before copying; an
                        // empty list throws here and the catch below ends the load with nothing
                        // copied.
                        lti.lstAdminAddrs.RemoveAt(0);

                        lti.lstUsersWildcards.RemoveAt(0);

                        Copy(ti, lti);
                    }
                    else
                    {
                        Trace.TraceError(string.Format("File not found. File name: {0}", strPath));
                    }
				}
                catch(Exception){}
				// Profile loading reports no result: a missing file is only traced and any error
				// is swallowed, leaving ti unchanged.
				return;
            }

			string[] arrSplitters = {" "};
            // Consecutive spaces produce empty entries, and the other overload rejects those
            // because they contain no '='.
            string[] arrParams = strParams.Split(arrSplitters[0].ToCharArray());
            ParseParams(arrParams, ti);
        }

        /// <summary>
        /// Copies every setting from y into x. The list fields are assigned by reference, so
        /// afterwards x and y share the same list objects.
        /// </summary>
        static void Copy(CTaskInfo x, CTaskInfo y)
        {
            x.bDeleteAccts = y.bDeleteAccts;
            x.bDisableAccount = y.bDisableAccount;
            x.bFilterByAccountName = y.bFilterByAccountName;
            x.bFilterByOU = y.bFilterByOU;
            x.bIncludeCompAccts = y.bIncludeCompAccts;
            x.bIncludeUserAccts = y.bIncludeUserAccts;
            x.IsOu = y.IsOu;
            x.bMoveToOU = y.bMoveToOU;
            x.bPasswAccts = y.bPasswAccts;
            x.bSendNotifyManags = y.bSendNotifyManags;
            x.bTaskScgeduled = y.bTaskScgeduled;
            x.bTopmost = y.bTopmost;
            x.lstAdminAddrs = y.lstAdminAddrs;
            x.Ous = y.Ous;
            x.lstUsersWildcards = y.lstUsersWildcards;
            x.nDayExpPeriodDeleteAccts = y.nDayExpPeriodDeleteAccts;
            x.nDayExpPeriodDisableAccts = y.nDayExpPeriodDisableAccts;
            x.nDayExpPeriodPasswAccts = y.nDayExpPeriodPasswAccts;
            x.nDayExpPeriodMoveTo = y.nDayExpPeriodMoveTo;
            x.nDayExpPeriodSendToManags = y.nDayExpPeriodSendToManags;
            x.nDayExpPreiodNotify = y.nDayExpPreiodNotify;
            x.nSmtpPort = y.nSmtpPort;
            x.strDomainName = y.strDomainName;
            x.strOU = y.strOU;
            x.strSmtpPass = y.strSmtpPass;
            x.strSmtpServer = y.strSmtpServer;
            x.strSmtpUser = y.strSmtpUser;
            x.strUserName = y.strUserName;
            x.strUserPassword = y.strUserPassword;
            x.bUseAuth = y.bUseAuth;
            x.bUseSSL = y.bUseSSL;
            x.bUseSSLImplicit = y.bUseSSLImplicit;
            x.bIsLocalMachine = y.bIsLocalMachine;
            x.DeleteTree = y.DeleteTree;
            x.OnceNotifyManager = y.OnceNotifyManager;
            x.IsUseCSV = y.IsUseCSV;
            // Applied after the copy so that a profile saved by a full version cannot turn on
            // restricted options here; Ous becomes a new empty list instead of the profile's.
            if (!MbFullVersion)
            {
                x.bDisableAccount = false;
                x.bIncludeCompAccts = false;
                x.bSendNotifyManags = false;
                x.bPasswAccts = false;
                x.bDeleteAccts = false;
                x.bMoveToOU = false;
                x.bFilterByOU = false;
                x.Ous = new List<string>();
            }
        }

        /// <summary>
        /// Returns true only if every switch is accepted. Processing stops at the first rejected
        /// switch, and settings applied before it stay in ti.
        /// </summary>
        public static bool ParseParams(IEnumerable<string> arrParams, CTaskInfo ti)
        {
            bool lbRes = true;
            foreach (string strParam in arrParams)
            {
                string lstrParam = strParam;
                // A profile switch ends the loop whether or not the file exists, so switches after
                // it are never read. A missing file still returns true.
                if(lstrParam.Contains("-profile="))
                {
                    try
				    {
                        int lnStartIdx = lstrParam.IndexOf("-profile=");
                    
                        // Trims the quotes the same way as the string overload.
                        string strProfile = lstrParam.Substring(lnStartIdx + ("-profile=").Length).Trim().Trim('"');
                        
                        // Recorded before the existence check, so the name is kept even when no
                        // file is found.
                        SharedFuncs.ProfileName = strProfile;

                        string strPath = Path.Combine(
                            SharedFuncs.GetDataPath(),
                            strProfile + ".config"
                            );

                        if (File.Exists(strPath))
                        {
                            string strInfo = File.ReadAllText(strPath);
                        
                            CTaskInfo lti = XmlUtility.XmlStr2Obj<CTaskInfo>(strInfo);

                            lti.lstAdminAddrs.RemoveAt(0);

                            lti.lstUsersWildcards.RemoveAt(0);

                            Copy(ti, lti);
                        }
                        else
                        {
                            Trace.TraceError("File not found. File name: " + strPath + " Please create a task using an interface and then use this parameter.");
                        }

				    }
                    catch(Exception e)
                    {
                        Trace.TraceError("Error during parsing. Error Text "+e);
                        lbRes = false;
                        break;
                    }
				   

                    break;
                }

                // Each switch must begin with '-'; an empty entry skips this test and fails on the
                // '=' check below.
                if (lstrParam.Length > 0 && lstrParam[0] != '-')
                {
					lbRes = false;
                    break;
                }

                // The first '=' splits key from value, so the value itself may contain further '='
                // characters.
                int lnPos = lstrParam.IndexOf('=');

                if (lnPos == -1 || lnPos == 0)
                {
                    lbRes = false;
					break;
                }

                // For "-smtpport=25", lnPos is 9, the key is Substring(1, 8) = "smtpport", pp is 2
                // and the value is "25". For "-domainname=" pp is 0 and the value stays empty.
                string lsRegKey = lstrParam.Substring(1, lnPos - 1);
                string lsRegValue = string.Empty;
                int pp = lstrParam.Length - lnPos - 1;
                if (pp > 0)
                    lsRegValue = lstrParam.Substring(lnPos+1, lstrParam.Length-lnPos-1);

                // Only an unknown key returns false here. A malformed number or boolean throws
                // from ParseOneParam instead, and that exception is not caught in this loop.
                lbRes = ParseOneParam(lsRegKey, lsRegValue, ti );
                if (!lbRes)
                    break;
            }

            return lbRes;
        }

        /// <summary>
        /// Keys are matched exactly and case-sensitively, so "disableAcct" matches but
        /// "disableacct" falls to the default case.
        /// </summary>
        private static bool ParseOneParam(string strKey, string strVal, CTaskInfo ti)
        {
            bool lbResult = true;

            string lserg = strKey;
            switch (lserg)
            {
                case "domainname":
                {
                    ti.strDomainName = strVal;
                    break;
                }
                case "smtpserv":
                {
                    ti.strSmtpServer = strVal;
                    break;
                }
                case "smtpport":
                {
                    // int.Parse and bool.Parse throw on malformed or empty values rather than
                    // making the switch return false.
                    ti.nSmtpPort = int.Parse(strVal);
                    break;
                }
                case "smtpauthuser":
                {
                    ti.strSmtpUser = strVal;
                    break;
                }
                case "smtpauthpass":
                {
                    ti.strSmtpPass = strVal;
                    break;
                }
                case "emailsenders":
                {
                    // Any MainForm.Separator in the value is turned into a comma first, so
                    // addresses joined with either delimiter split the same way.
                    strVal = strVal.Replace(MainForm.Separator, Separator);
                    ti.lstAdminAddrs = new List<string>(strVal.Split(Separator.ToCharArray()));
                    break;
                }

                case "send2manmail":
                {
                    // When MbFullVersion is false, && skips Boolean.Parse, so the flag is false
                    // and even an invalid value is accepted.
                    ti.bSendNotifyManags = MbFullVersion && Boolean.Parse(strVal);
                    break;
                }

                case "filterbyname":
                {
                    ti.bFilterByAccountName = bool.Parse(strVal);
                    break;
                }
                case "filtervalue":
                {
                    ti.lstUsersWildcards = new List<string>(strVal.Split(Separator.ToCharArray()));
                    break;
                }
                case "nsend2manexpdays":
                {
                    ti.nDayExpPreiodNotify = int.Parse(strVal);
                    break;
                }
                case "disableAcct":
                {
                    ti.bDisableAccount = MbFullVersion && bool.Parse(strVal);
                    break;
                }
                case "PwdExpisOlder":
                {
                    ti.nDayExpPeriodPasswAccts = int.Parse(strVal);
                    break;
                }
                case "deleteafter":
                {
                    ti.nDayExpPeriodDeleteAccts = int.Parse(strVal);
                    break;
                }
                case "disableafter":
                {
                    ti.nDayExpPeriodDisableAccts = int.Parse(strVal);
                    break;
                }
                case "moveafter":
                {
                    ti.nDayExpPeriodMoveTo = int.Parse(strVal);
                    break;
                }
                case "moveto":
                {
                    // The OU value is URL-decoded, so it can carry spaces and commas without
                    // breaking the space-based splitting of the command line.
                    ti.strOU = HttpUtility.UrlDecode(strVal);
                    break;
                }
                case "wincludeACCTdisabl":
                {
                    ti.bIncludeUserAccts = bool.Parse(strVal);
                    break;
                }
                case "wincludecomp":
                {
                    ti.bIncludeCompAccts = MbFullVersion && bool.Parse(strVal);
                    break;
                }
                case "daysbefpwdexp":
                {
                    ti.nDayExpPeriodSendToManags = int.Parse(strVal);
                    break;
                }
                case "moveAccount":
                {
                    ti.bMoveToOU = MbFullVersion && bool.Parse(strVal);
                    break;
                }

                case "passwdacc":
                {
                    ti.bPasswAccts = MbFullVersion && bool.Parse(strVal);
                    break;
                }

                case "delAcct":
                {
                    ti.bDeleteAccts = MbFullVersion && Boolean.Parse(strVal);
                    break;
                }
                case "isOU":
                {
                    ti.IsOu = bool.Parse(strVal);
                    break;
                }
                case "isOUFilt":
                {
                    // Unlike the gated flags above, this switch is ignored entirely in the limited
                    // version and the existing value is left as it is.
                    if (!MbFullVersion) break;
                    ti.bFilterByOU = bool.Parse(strVal);
                    break;
                }

                case "OUFilt":
                {
                    if (!MbFullVersion) break;
                    ti.Ous = new List<string>(HttpUtility.UrlDecode(strVal).Split(Separator.ToCharArray()));
                    // An empty value splits into one empty string; clearing it leaves an empty OU
                    // list rather than a list with a blank OU.
                    if(ti.Ous.Count == 1 && string.IsNullOrEmpty(ti.Ous[0].ToString())) ti.Ous.Clear();
                    break;
                }

                case "smtpuseauthen":
                {
                    ti.bUseAuth =  bool.Parse(strVal);
                    break;
                }
                case "smtpsslsmpt":
                {
                    ti.bUseSSL =  bool.Parse(strVal);
                    break;
                }
                case "smtpsslsmptsslimplicit":
                {
                    ti.bUseSSLImplicit = bool.Parse(strVal);
                    break;
                }

                case "adminuser":
                {
                    ti.strUserName = strVal;
                    break;
                }

                case "adminpass":
                {
                    // The password is passed through AD_Utils.DecodeString before it is stored.
                    ti.strUserPassword = AD_Utils.DecodeString(strVal);
                    break;
                }

                default:
                {
                    // An unknown key makes the enumerable ParseParams stop and report failure.
                    lbResult = false;
                    break;
                }
            }

            return lbResult;
        }
    };
}
