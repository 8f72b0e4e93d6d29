/*
 * Shared helpers for the tracker's UI and storage: picking an OU in a directory browser, locating
 * and seeding per-managed-object folders and report templates, and checking mail settings by
 * sending a test message. The paths build on each other: GetDataPath gives the root data folder,
 * and getManagedObjectFilesPath adds a folder for one managed object beneath it. The template and
 * sessions paths sit inside that folder. The static ProfileName, when set, decides which managed
 * object GetManagedObjectName returns.
 */
using System;
using System.Linq;
using sessioninterfaces;
using System.Windows.Forms;
using System.IO;
using PrivaLio;
using System.Xml.Serialization;
using System.Diagnostics;
using System.DirectoryServices;

namespace IUTLib
{
    public static class SharedFuncs
    {
        /// <summary>
        /// Shared by all callers; when non-empty it is decoded and used in place of the task's OU
        /// or domain in GetManagedObjectName.
        /// </summary>
        public static string ProfileName = String.Empty;

        /// <summary>
        /// Returns the distinguished name of the picked container. It returns an empty string when
        /// nothing is picked, when the pick is not an organizational unit, or when any step throws;
        /// errors are only traced.
        /// </summary>
        public static string SelectOu(IWin32Window wnd)
        {
            string newpath = string.Empty;
            string sOU = string.Empty;
            try
            {
                int res = DsBrowseForContainer.ShowDialog(wnd, ref newpath);

                Trace.TraceInformation("Res. = " + newpath);
                
                // Only a dialog result of 1 with a non-empty path counts as a selection.
                if (res == 1 && !string.IsNullOrEmpty(newpath))
                {
                    string sPath = newpath;
                    DirectoryEntry oDE = new DirectoryEntry(sPath);
                    string[] sPropertiesToLoad = { "distinguishedName", "objectClass", "objectCategory", "name" };
                    // Base scope tests just the chosen object, so the filter matches only when
                    // that object is itself an organizationalUnit; for other containers FindOne
                    // returns null.
                    DirectorySearcher oDS = new DirectorySearcher(oDE,
                          "(|(&(objectClass=organizationalUnit)))", sPropertiesToLoad,
                           SearchScope.Base);
                    SearchResult oResult = oDS.FindOne();

                    if (oResult != null)
                        if (oResult.Properties.Contains("objectCategory") && oResult.Properties.Contains("distinguishedName"))
                            sOU = oResult.Properties["distinguishedName"][0].ToString();
                }

            }
            catch (Exception ex)
            {
                Trace.TraceError("SelectOu()" + ex.Message);
                Trace.TraceError("StackTrace " + ex.StackTrace);
            }
            return sOU;
        }

        public enum TemplateType
        {
            Administrator,
            Manager,
            // The tracker's names: its admin reports and mail use the administrator template, the
            // mail to a manager about his accounts the manager template.
            Report = Administrator,
            Mail = Administrator,
            UserReport = Administrator,
            AccountReport = Manager
        }

        /// <summary>
        /// The limited version returns the default template text itself rather than a path, so
        /// callers get either content or a file path. The full version returns the template file
        /// path in the managed object's folder, creating the folders and seeding a missing file
        /// with that default text.
        /// </summary>
        public static string GetReportTemplateVersionBased(bool isFullVersion, string managedObjectName, TemplateType templateType)
        {
            if (!isFullVersion)
                return LocalizedMessages.GetMessageText21();

            string templateFilesPath = getManagedObjectFilesPath(managedObjectName, true);
            // The alias members share values, so Report, Mail and UserReport take the first case
            // and AccountReport the second; any other value leaves the folder path unchanged.
            switch (templateType)
            {
                case TemplateType.Administrator:
                    templateFilesPath = Path.Combine(templateFilesPath, LocalizedMessages.GetMessageText22());
                    break;
                case TemplateType.Manager:
                    templateFilesPath = Path.Combine(templateFilesPath, LocalizedMessages.GetMessageText23());
                    break;
            }
            if (!File.Exists(templateFilesPath))
                File.WriteAllText(templateFilesPath, LocalizedMessages.GetMessageText21());

            return templateFilesPath;
        }

        public static string GetManagedObjectName(CTaskInfo taskInfo)
        {
            if (!String.IsNullOrEmpty(ProfileName))
                return Shared_Methods.ConvertEncodedManObjNameToNormal(ProfileName);

            // Ous[0] needs at least one OU in the list whenever IsOu is set.
            return taskInfo.IsOu ? taskInfo.Ous[0] : taskInfo.strDomainName;            
        }

        /// <summary>
        /// Opens the administrator template in a modal editor, first creating the file with the
        /// default text if it is missing. The limited version only shows a warning, and errors are
        /// traced rather than shown.
        /// </summary>
        public static void Template(IWin32Window wnd, string managedObjectName)
        {
            try
            {
                bool isSuitable = AD_Utils.IsFullVersion(NOtherSettingsConst.NEWTWORKSERVICEINSTALLDIR);

                if (!isSuitable)
                    MessageBox.Show(LocalizedMessages.GetMessageText14(), LocalizedMessages.GetMessageText18(), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                else
                {
                    // Decoded here because getManagedObjectFilesPath takes the plain name and
                    // encodes it itself.
                    managedObjectName = Shared_Methods.ConvertEncodedManObjNameToNormal(managedObjectName);
                    string templsPath = getManagedObjectFilesPath(managedObjectName, true);
                    string templatePath = Path.Combine(templsPath, LocalizedMessages.GetMessageText22());

                    if (!File.Exists(templatePath))
                    {
                        StreamWriter writer = (new FileInfo(templatePath)).CreateText();
                        writer.Write(LocalizedMessages.GetMessageText21());
                        writer.Close();
                    }

                    CTemplateEditorDlg frm = new CTemplateEditorDlg(templatePath);
                    frm.ShowDialog(wnd);
                }               
            }
            catch (Exception e)
            {
                Trace.TraceError("Template() " + e.Message);
                Trace.TraceError(String.Format("Template() {0}", e.StackTrace));
            }
        }

        /// <summary>
        /// Only reads the inactive-users provider variable; nothing is created.
        /// </summary>
        public static string CreateProgress()
        {
            return Shared_Methods.GetProviderVariable(eSessionProvider.InactiveUsers);
        }

        public static string GetDataPath()
        {
            return GetDataPath(false);
        }

        /// <summary>
        /// With create false the path is only computed, so the folder may not exist yet.
        /// </summary>
        public static string GetDataPath(Boolean create)
        {
            string mainPath = HelperFunc.GetPath(Folder.ELLAVAN);
            string path = Path.Combine(mainPath, LocalizedMessages.GetMessageText08());
            if (create && !Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }

        public static string GetManagedObjectDataPath(string managedObjectName)
        {
            return getManagedObjectFilesPath(managedObjectName, false);
        }
        
        /// <summary>
        /// The result is the data root joined with the encoded name. Example: root D and plain name
        /// N give D\encoded(N). With create true, both folders are made if absent.
        /// </summary>
        private static string getManagedObjectFilesPath(string managedObjectName, Boolean create)
        {
            string dataPath = GetDataPath(create);

            managedObjectName = Shared_Methods.ConvertNormalToEncodedManObjName(managedObjectName);

            string path = Path.Combine(dataPath, managedObjectName);

            if (create && !Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }

        public static string GetManagedObjectSessionsPath(string managedObjectName)
        {
            return GetManagedObjectSessionsPath(managedObjectName, false);
        }

        /// <summary>
        /// Unlike the other path helpers, this one creates the sessions folder even when create is
        /// false. Directory.CreateDirectory also makes any missing parent folders on the way.
        /// </summary>
        public static string GetManagedObjectSessionsPath(string managedObjectName, Boolean create)
        {
            string templatesPath = getManagedObjectFilesPath(managedObjectName, create);
            string path = Path.Combine(templatesPath, LocalizedMessages.GetMessageText20());
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Checks the fields in order (recipients, sender, server, port) and stops at the first bad
        /// one with a message. If all pass, it sends a test mail with the given authentication and
        /// SSL options and shows any failure. Example: port "abc" fails parsing, while "0" and
        /// "70000" parse but fail the 1 to 65535 range.
        /// </summary>
        public static void Verify(string admins,
                                string smtpuser, 
                                string smtpserver, 
                                string smtpport, 
                                bool auth,
                                string userName,
                                string userPwd, bool ssl, bool sslImplicit)
        {
            if (string.IsNullOrEmpty(admins))
            {
                MessageBox.Show(LocalizedMessages.GetMessageText10());
                return;
            }

            var from = smtpuser;
            if (string.IsNullOrEmpty(from))
            {
                MessageBox.Show(LocalizedMessages.GetMessageText09());
                return;
            }

            var sServer = smtpserver;
            if (string.IsNullOrEmpty(sServer))
            {
                MessageBox.Show(LocalizedMessages.GetMessageText11());
                return;
            }

            int port = -1;
            if (!int.TryParse(smtpport, out port))
            {
                MessageBox.Show(LocalizedMessages.GetMessageText16(), LocalizedMessages.GetMessageText13(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            if (port < 1 || port > 65535)
            {
                MessageBox.Show(LocalizedMessages.GetMessageText17(), LocalizedMessages.GetMessageText13(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // The catch takes every exception, so a failed send still reaches the cursor restore
            // below.
            Cursor curWait = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The port goes on as the original string; the parsed value serves only the check
                // above.
                VerifyMail.SmartMailVerify(admins, smtpserver, smtpport, from, LocalizedMessages.GetMessageText06(), userName, userPwd, auth, ssl, sslImplicit);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // The inner exception's message is appended so both levels appear in one box.
                if (ex.InnerException != null)
                    message += " " + ex.InnerException.Message;
                MessageBox.Show(String.Format("{0}", message), LocalizedMessages.GetMessageText15(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            Cursor.Current = curWait;
        }

        /// <summary>
        /// Same checks, wait cursor and error display as the overload above, but sends through
        /// MailVerify without authentication or SSL settings.
        /// </summary>
        public static void Verify(string admins, string smtpuser, string smtpserver, string smtpport)
        {
            if (string.IsNullOrEmpty(admins))
            {
                MessageBox.Show(LocalizedMessages.GetMessageText10());
                return;
            }

            var from = smtpuser;
            if (string.IsNullOrEmpty(from))
            {
                MessageBox.Show(LocalizedMessages.GetMessageText09());
                return;
            }

            var sServer = smtpserver;
            if (string.IsNullOrEmpty(sServer))
            {
                MessageBox.Show(LocalizedMessages.GetMessageText11());
                return;
            }

            int port = -1;
            if (!int.TryParse(smtpport, out port))
            {
                MessageBox.Show(LocalizedMessages.GetMessageText16(), LocalizedMessages.GetMessageText13(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            if (port < 1 || port > 65535)
            {
                MessageBox.Show(LocalizedMessages.GetMessageText17(), LocalizedMessages.GetMessageText13(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            Cursor curWait = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                VerifyMail.MailVerify(admins, smtpserver, smtpport, from, LocalizedMessages.GetMessageText06());
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                    message += " " + ex.InnerException.Message;
                MessageBox.Show(String.Format("{0}", message), LocalizedMessages.GetMessageText15(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            Cursor.Current = curWait;
        }
    }
}
