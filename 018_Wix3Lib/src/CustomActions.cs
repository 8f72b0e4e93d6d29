/*
 * Holds the installer custom actions, each taking the installer Session and talking to the rest of
 * the setup only through session properties. The validation actions (CheckSite, CheckUser,
 * CheckServiceAccount) return Success even when the input is invalid. They report the outcome in
 * the ACTION_SUCCESS property as "1" or "0", with the reason in a separate error property, so a
 * dialog can read it. Failure is kept for exceptions and for a few hard stops such as UAC being
 * on. Most actions call Tracer.InitTracing first so their Trace output is set up for that session.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;

using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

using PrivaLio;

namespace Wix3Lib
{
    public static class CustomActions
    {
        [CustomAction]
        public static ActionResult SetDefaultInfos(Session session)
        {
            try
            {
                // Runs first so that the UAC check and UpdateSiteInfo already trace through the
                // session.
                Tracer.InitTracing(session);

                // The UAC block applies only when the CHECK_UAC property is "1". Otherwise UAC is
                // never read.
                if ("1" == session["CHECK_UAC"] && ComputerInstall.IsUACEnabled)
                {
                    MessageBox.Show(StringResources.UACError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return ActionResult.Failure;
                }

                session.Log("Start setting default infos");

                // UpdateSiteInfo shows its own error box on failure. This action carries on
                // whatever it returns.
                UpdateSiteInfo(session);

                string curUser = UserInstall.CurrentUser;
                // Pre-fills the scheduled task account with the current user. CheckUser later
                // validates this property.
                session["SCHEDULED_TASK_USERNAME"] = curUser;
                Trace.WriteLine("Current user: " + curUser);

                // An ASP.NET check that fails is only logged, and the action still succeeds.
                if ("1" == session["CHECK_ASP_NET"] && !SiteInstall.CheckASPNET20(session))
                {
                    Trace.WriteLine("Failed to check ASP.NET");
                    session.Log("Failed to check ASP.NET");
                }

                UserInstall.FillLocalisedUsers(session);
            }
            catch (Exception exc)
            {
                session.Log(exc.ToString());
                MessageBox.Show("Error: " + exc.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult UpdateSiteInfo(Session session)
        {
            try
            {
                Tracer.InitTracing(session);
                Trace.WriteLine("Start UpdateSiteInfo");

                // Finds the user's default site, then copies its details into session properties.
                PrivaLio.IISHelper.IISHelper helper = SiteInstall.GetUserDefaultSite(session);
                SiteInstall.SetSiteInfo(session, helper);

                Trace.WriteLine("End UpdateSiteInfo");
                return ActionResult.Success;
            }
            catch (Exception exc)
            {
                session.Log(exc.ToString());
                MessageBox.Show("Error in UpdateSiteInfo: " + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ActionResult.Failure;
            }
        }

        [CustomAction]
        public static ActionResult StoreRegistryValues(Session session)
        {
            try
            {
                Tracer.InitTracing(session);

                // Storing the site ID is the whole action. Exceptions become Failure after a
                // message box.
                SiteInstall.StoreSiteID(session);

                return ActionResult.Success;
            }
            catch (Exception exc)
            {
                session.Log(exc.ToString());
                MessageBox.Show("Error in StoreRegistryValues: " + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return ActionResult.Failure;
            }
        }

        [CustomAction]
        public static ActionResult CheckSite(Session session)
        {
            try
            {
                Tracer.InitTracing(session);

                // Sets the not-found message up front as the default. The early exits below
                // replace it, and a site that is not found leaves it in place.
                session[SiteInstall.SITE_CHECK_ERROR_PROPERTY] = StringResources.WebSiteNotFound;
                Trace.WriteLine("Checking Site Started...");

                // Writes the trimmed alias back so later steps and the UI see the same value; a
                // null property is treated as empty.
                session["SITE_ALIAS"] = (session["SITE_ALIAS"] ?? String.Empty).Trim();

                if (String.IsNullOrEmpty(session["SITE_ALIAS"]))
                {
                    Trace.TraceError("Empty Vistrual Directory");
                    session[ACTION_RESULT] = "0";
                    session[SiteInstall.SITE_CHECK_ERROR_PROPERTY] = (StringResources.VirtualDirectoryFieldEmpty);
                    return ActionResult.Success;
                }

                // The pattern allows only word characters. For example "my_site1" passes, but
                // "my-site" and "a b" fail.
                if (!Regex.IsMatch(session["SITE_ALIAS"], s_vistualDirectoryPattern))
                {
                    Trace.TraceError("Wrong name of Vistrual Directory");
                    session[ACTION_RESULT] = "0";
                    session[SiteInstall.SITE_CHECK_ERROR_PROPERTY] = StringResources.VirtualDirectoryHasWrongSymbols;
                    return ActionResult.Success;
                }

                bool isSiteExist = SiteInstall.CheckSite(session);

                if (isSiteExist)
                {
                    session[ACTION_RESULT] = "1";

                    // Runs only for a found site. If it fails the action returns Failure, with
                    // ACTION_SUCCESS already "1".
                    bool filled = SiteInstall.FillSSL(session);
                    if (!filled)
                    {
                        Trace.WriteLine("Fail to fill SSL data");
                        return ActionResult.Failure;
                    }
                }
                else
                {
                    session[ACTION_RESULT] = "0";
                }
            }
            catch (Exception exc)
            {
                session.Log("Error with checking site: " + exc.ToString());
                MessageBox.Show("Error during checking site: " + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                session[ACTION_RESULT] = "0";
                return ActionResult.Failure;
            }

            Trace.WriteLine("Checking Site Ended...");
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult CheckUser(Session session)
        {
            try
            {
                Trace.WriteLine("Checking User Started...");

                string userName = session["SCHEDULED_TASK_USERNAME"];
                string userPassword = session["SCHEDULED_TASK_PASSWORD"];

                string[] accountParts = userName.Split(new char[] { '\\' });
                // Three or more parts, e.g. "a\b\c", are rejected with AccountMustBeDomain.
                if (2 < accountParts.Length)
                {
                    session["USER_ACCOUNT_CHECK_ERROR"] = StringResources.AccountMustBeDomain;
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                string errorDetails = string.Empty;
                bool isCorrectAccount = false;

                if (2 == accountParts.Length)
                {
                    // Checks the domain, name and password together. When the check fails,
                    // errorDetails becomes the message shown to the user.
                    isCorrectAccount = Win32SDK.CheckSchedTaskAccount(accountParts[0], accountParts[1], userPassword, out errorDetails);
                }
                else
                {
                    // A name with no backslash ends up here and is rejected with RewriteAccount.
                    session["USER_ACCOUNT_CHECK_ERROR"] = StringResources.RewriteAccount;
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                if (!isCorrectAccount)
                {
                    session["USER_ACCOUNT_CHECK_ERROR"] = errorDetails;
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                // Defaults to true, so on Windows XP or older, where the admin check is skipped,
                // the account passes.
                bool isLocalAdmin = true;
                if (!OSTypeDetector.IsNotGreaterXP())
                {
                    try
                    {
                        // Only the user part, without the domain, is passed to the admin check. If
                        // that check throws, the error is logged and the account still counts as
                        // an admin.
                        isLocalAdmin = UserInstall.IsLocalAdmin(accountParts[1]);
                    }
                    catch (Exception exc)
                    {
                        session.Log("Error during checking if user is an administrator " + exc.ToString());
                    }
                }

                if (!isLocalAdmin)
                {
                    session["USER_ACCOUNT_CHECK_ERROR"] = string.Format(StringResources.LOCAL_ADMINISTRATOR_REQUIRED, userName);
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                session[ACTION_RESULT] = "1";
            }
            catch (Exception exc)
            {
                session.Log("Error with checking user: " + exc.ToString());
                // An exception leaves ACTION_SUCCESS empty rather than "0". That lets a caller
                // tell a crash apart from a rejected account.
                session[ACTION_RESULT] = string.Empty;
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult CheckServiceAccount(Session session)
        {
            try
            {
                Trace.WriteLine("Checking service account started...");

                // Works like CheckUser but on the SERVICE_ACCOUNT and SERVICE_PASSWORD properties,
                // with its errors in SERVICE_ACCOUNT_CHECK_ERROR.
                string userName = session["SERVICE_ACCOUNT"];
                string userPassword = session["SERVICE_PASSWORD"];
                if (string.IsNullOrEmpty(userName))
                {
                    session["SERVICE_ACCOUNT_CHECK_ERROR"] = StringResources.AccountEmpty;
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                string[] accountParts = userName.Split(new char[] { '\\' });
                // Here a bare name gets AccountMustBeDomain and three or more parts get
                // RewriteAccount, the reverse of the messages CheckUser gives for the same cases.
                if (1 == accountParts.Length)
                {
                    session["SERVICE_ACCOUNT_CHECK_ERROR"] = StringResources.AccountMustBeDomain;
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                string errorDetails = string.Empty;
                bool isCorrectAccount = false;

                if (2 == accountParts.Length)
                {
                    isCorrectAccount = Win32SDK.CheckSchedTaskAccount(accountParts[0], accountParts[1], userPassword, out errorDetails);
                }
                else
                {
                    session["SERVICE_ACCOUNT_CHECK_ERROR"] = StringResources.RewriteAccount;
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                if (!isCorrectAccount)
                {
                    session["SERVICE_ACCOUNT_CHECK_ERROR"] = errorDetails;
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                // Same admin rule as CheckUser: skipped on XP or older, and an exception in the
                // check leaves the account treated as admin.
                bool isLocalAdmin = true;
                if (!OSTypeDetector.IsNotGreaterXP())
                {
                    try
                    {
                        isLocalAdmin = UserInstall.IsLocalAdmin(accountParts[1]);
                    }
                    catch (Exception exc)
                    {
                        session.Log("Error during checking if user is an administrator " + exc.ToString());
                    }
                }

                if (!isLocalAdmin)
                {
                    session["SERVICE_ACCOUNT_CHECK_ERROR"] = string.Format(StringResources.LOCAL_ADMINISTRATOR_REQUIRED, userName);
                    session[ACTION_RESULT] = "0";
                    return ActionResult.Success;
                }

                session[ACTION_RESULT] = "1";
            }
            catch (Exception exc)
            {
                session.Log("Error with checking service account: " + exc.ToString());
                session[ACTION_RESULT] = string.Empty;
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }


        [CustomAction]
        public static ActionResult ShowMessageBox(Session session)
        {
            // Always succeeds. The user's answer comes back through the
            // PRE_INSTALL_QUESTION_RESULT property set by UIHelper.
            Tracer.InitTracing(session);
            UIHelper.ShowQuestion(session);
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult MainSendFeedBack(Session session)
        {
            // The installer gets FeedBackPage's own result.
            return FeedBackPage.SendFeedBack(session);
        }

        [CustomAction]
        public static ActionResult CheckUpgraderExitCode(Session session)
        {
            try
            {
                // CreateSubKey opens the product key for writing and creates it if it is absent.
                Microsoft.Win32.RegistryKey ntwrxKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\EllaVan");
                // If UpgraderResultCode is missing, GetValue returns null and ToString throws. The
                // catch then reports "0".
                string exitCode = ntwrxKey.GetValue("UpgraderResultCode").ToString();
                session["UPGRADER_EXIT_CODE"] = exitCode;
                
            }
            catch
            {
                // Every error becomes exit code "0", and the action itself always succeeds.
                session["UPGRADER_EXIT_CODE"] = "0";
            }

            return ActionResult.Success;
        }
        [CustomAction]
        public static ActionResult ProcessRegistryKeys(Session session)
        {
            // Holds a comma list of registry value names. Names are not trimmed, so "a, b" looks
            // up "a" and " b".
            string KeysForProcessing = session["PROPERTY_LIST_ADCR"];

            if (!String.IsNullOrEmpty(KeysForProcessing))
            {
                List<string> keys = new List<string>(KeysForProcessing.Split(','));
                foreach (string key in keys)
                {
                    try
                    {
                        // The key is reopened for each name. A missing key or value leaves the
                        // matching property unset.
                        RegistryKey spfKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\EllaVan\\AD Change Reporter");

                        if (spfKey != null)
                        {
                            object value = spfKey.GetValue(key);
                            if (value != null)
                            {
                                // Each value goes into a property named after the upper-cased
                                // value name. For example "Port" becomes PORT_VAL.
                                session[key.ToUpper() + "_VAL"] = value.ToString();
                            }
                        }
                    }
                    catch (System.Exception) { }
                }
            }

            return ActionResult.Success;
        }

        /// <summary>
        /// The shared result property: "1" for valid input, "0" for rejected input, and empty after
        /// an exception in the user or service account checks.
        /// </summary>
        static readonly string ACTION_RESULT = "ACTION_SUCCESS";

        const string s_vistualDirectoryPattern = "^\\w+$";
    }
}
