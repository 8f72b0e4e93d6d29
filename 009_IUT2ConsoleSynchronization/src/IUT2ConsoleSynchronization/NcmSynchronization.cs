/*
 * Writes the command-line settings of a scheduled task into the loaded change-reporting
 * configuration, and can later take them back out. ProcessStoringConfiguration parses the task's
 * parameters into a task-info object, copies SMTP settings, finds or creates the matching managed
 * object, and rewrites the configuration of each supported provider reference before saving.
 * DeleteManagedObject and Remove each load a fresh configurator into the shared field, strip
 * references of supported provider types, drop managed objects left with none, and save.
 * GetProviderTypeByName reads that shared field, so it works only after one of these public
 * methods has loaded it. Account name and password arrive through the interface setters and are
 * read by ProcessStoringConfiguration, so set them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using sessioninterfaces;
using EllaVan.ChangeReporterConfigurator;
using Trace = System.Diagnostics.Trace;

namespace IUT2ConsoleSynchronization
{
    public partial class NcmSynchronization : IConsoleConfigurationSetup
    {
        /// <summary>
        /// Replaced with a freshly loaded configurator at the start of each public method; the
        /// helper methods read whichever instance is current.
        /// </summary>
        private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator;
        /// <summary>
        /// Provider types this synchronization manages; a provider reference is rewritten or
        /// removed only when its resolved type is in this list.
        /// </summary>
        private readonly List<eSessionProvider> _providersSupported;

        /// <summary>
        /// Set through Account_Name; a non-empty value enables the scheduled-task account check and
        /// is copied onto the managed object.
        /// </summary>
        public string AccountName;
        /// <summary>
        /// Stored as given on the managed object, but encoded before it is written to the schedule
        /// settings.
        /// </summary>
        public string AccountPassword;
        private ManagedObjectState enumManObjTypeSpecific;

        // for Active Dir
        private Guid _guidMyAccManObjectsOU = new Guid(ManagedObjectGUID.OrganizationUnit);
        // for Exchange 2k3
        private readonly Guid _guidMyAccManObjectsExch2k3orOther = new Guid(ManagedObjectGUID.VirtualServer);

        /// <summary>
        /// Casts the meta provider's ProviderOrder to the enum; for example, an order of 2 yields
        /// the member whose value is 2. Keys not present in MetaProviders give the value 0.
        /// </summary>
        private eSessionProvider GetProviderTypeByName(string strProviderkey)
        {
            if (configurator.MetaProviders.Keys.Contains(strProviderkey))
            {
                int nPrOrder = configurator.MetaProviders[strProviderkey].ProviderOrder;
                var eProvType = (eSessionProvider)nPrOrder;

                return eProvType;
            }
            else
            {
                return 0;
            }
        }

        public void ProcessStoringConfiguration()
        {
            var sheduleTaskNames = new IUTLib.SheduleTaskNames();

            // The full-version flag is derived from the Active Directory provider's product code
            // and handed to the command-line parser below.
            var isFullVer =
                PrivaLio.AD_Utils.IsFullVersion(
                    Shared_Methods.GetProviderProductCode(eSessionProvider.SESSION_PROVIDER_ACTIVE_DIRECTORY));

            string strTaskName = string.Empty;
            List<string> tasks;
            // Resolves the real scheduled task name into strTaskName and lists every matching task
            // in tasks.
            EllaVan.ChangeReporterProviderLib.Shared_Methods.GetShedTaskRealName(false, sheduleTaskNames, string.Empty, ref strTaskName, out tasks, true);

            // With more than one matching task the choice is ambiguous, so the method returns
            // without storing anything.
            if (tasks.Count > 1)
            {
                Trace.TraceError(
                    string.Format("tasks match task name '{0}", sheduleTaskNames.MiddlePart));
                return;
            }

            PrivaLio.TaskScheduler.CScheduledTaskMaster.SetJobName(strTaskName);

            var pTaskInfo = new IUTLib.CTaskInfo();

            IUTLib.CmdLineParser.MbFullVersion = isFullVer;
            // parse command line parameters
            IUTLib.CmdLineParser.ParseParams(PrivaLio.TaskScheduler.CScheduledTaskMaster.GetCmdLineParameters(), pTaskInfo);
            
            configurator = new EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator();
            configurator.Load();

            // The schedule account is touched only when an account was supplied through
            // Account_Name.
            if (!string.IsNullOrEmpty(AccountName))
            {
                var tasksPlD = new PrivaLio.TaskScheduler.ScheduledTasks();

                var lstShedTasksNames = new List<string>(tasksPlD.GetTaskNames());
                string strSyncshedTaskName = string.Format("{0} Synchronization Service",
                                                           ConfigurationSettings.EllaVanManagamentConsoleName);

                // Only an existing synchronization task is checked; none is created here.
                if (lstShedTasksNames.Contains(strSyncshedTaskName))
                {
                    // Any failure while opening or updating the task is swallowed, so the rest of
                    // the configuration is still stored.
                    try
                    {
                        PrivaLio.TaskScheduler.Task task = tasksPlD.OpenTask(strSyncshedTaskName);
                        string strCurrentAccName = string.Empty;

                        // Reading the task's account can throw; the failure leaves the name empty,
                        // which is then treated like a missing account.
                        try
                        {
                            strCurrentAccName = task.AccountName;
                        }
                        catch (Exception)
                        {
                            //nothing todo in this context
                        }

                        // Overwrites the stored schedule account when either the task has no
                        // readable account or the configuration holds none; otherwise both stay as
                        // they are.
                        if (string.IsNullOrEmpty(strCurrentAccName) ||
                            string.IsNullOrEmpty(configurator.Configuration.Settings.ScheduleSettings.AccountName))
                        {
                            configurator.Configuration.Settings.ScheduleSettings.AccountName = AccountName;
                            configurator.Configuration.Settings.ScheduleSettings.AccountPassword =
                                PrivaLio.AD_Utils.EncodeString(AccountPassword);
                            // Applies the new account to the report delivery task after both
                            // values are set.
                            configurator.Configuration.Settings.ScheduleSettings.RefreshReportDeliveryScheduleTask();

                            Trace.TraceInformation(
                                "Overwrite old values in schedule task because schedule task has anon-existing account or empty password");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // SMTP fields are copied unconditionally from the parsed task info.
            configurator.Configuration.Settings.SMTPSettings.FromAddress = pTaskInfo.strSmtpUser;
            configurator.Configuration.Settings.SMTPSettings.Port = pTaskInfo.nSmtpPort;
            configurator.Configuration.Settings.SMTPSettings.ServerName = pTaskInfo.strSmtpServer;
            configurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked = pTaskInfo.bUseAuth;
            configurator.Configuration.Settings.SMTPSettings.UseSSL = pTaskInfo.bUseSSL;
            configurator.Configuration.Settings.SMTPSettings.UseSSLImpliced = pTaskInfo.bUseSSLImplicit;

            // Credentials change only when authentication is on and the trimmed values differ, so
            // a stored value differing only by surrounding whitespace is left unchanged.
            if (configurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked)
            {
                if (configurator.Configuration.Settings.SMTPSettings.UnencryptedUserPassword.Trim() !=
                    pTaskInfo.strUserPassword.Trim())
                {
                    configurator.Configuration.Settings.SMTPSettings.UnencryptedUserPassword =
                        pTaskInfo.strUserPassword;
                }
            }

            // The same rule applies to the user name.
            if (configurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked)
            {
                if (configurator.Configuration.Settings.SMTPSettings.UserName.Trim() != pTaskInfo.strUserName.Trim())
                {
                    configurator.Configuration.Settings.SMTPSettings.UserName =
                        pTaskInfo.strUserName;
                }
            }
            Trace.TraceInformation("ChangeReporter configuration opened");

            bool findManagedObj = false;
            // Searches the whole folder tree for a managed object of OU or virtual-server type
            // whose name equals the encoded managed-object name from the task info.
            ManagedObject myAccManagedObject = FindMyAccManagedObject(
                configurator.Configuration.ConfigurationRoot, Shared_Methods.ConvertNormalToEncodedManObjName(IUTLib.SharedFuncs.GetManagedObjectName(pTaskInfo)));
            if (myAccManagedObject != null)
            {
                findManagedObj = true;
                enumManObjTypeSpecific = ManagedObjectState.eNonVirtualServer_MAO;
            }

            // With no match, a new OU-typed managed object is created with one default provider
            // reference and added to the root folder, not a subfolder.
            if (!findManagedObj)
            {
                var mngObj = new EllaVan.ChangeReporterConfigurator.ManagedObject();

                enumManObjTypeSpecific = ManagedObjectState.eNonVirtualServer_MAO;

                if (enumManObjTypeSpecific == ManagedObjectState.eNonVirtualServer_MAO)
                {
                    mngObj.Name = Shared_Methods.ConvertNormalToEncodedManObjName(IUTLib.SharedFuncs.GetManagedObjectName(pTaskInfo));
                    mngObj.TypeGUID = _guidMyAccManObjectsOU.ToString();
                }

                // The name must already be set, because AddDefaultProviderRef copies it into the
                // reference.
                AddDefaultProviderRef(mngObj);

                // The type name comes from the descriptor built for the first provider reference,
                // which is the one just added.
                var mngObjTypeDesc = ManagedObject.ManagedObjectTypeDescriptor(mngObj, configurator.ProviderInterfaces(mngObj.ProviderReferences[0].ProviderName));
                mngObj.TypeName = mngObjTypeDesc.TypeName;

                configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(mngObj);
                myAccManagedObject = mngObj;

                Trace.TraceInformation("Managed object added to configuration");
            }


            // The object uses the supplied account instead of the default account, whether it was
            // found or newly created.
            myAccManagedObject.UseDefaultAccount = false;
            myAccManagedObject.AccountName = AccountName;
            myAccManagedObject.AccountPassword = AccountPassword;

            bool refrNames = false;
            int matchesCount = 0;

            // Counts references whose provider resolves to a supported type; references of the
            // NONE type or of unsupported types are ignored.
            foreach (ProviderReference prRef in myAccManagedObject.ProviderReferences)
            {
                eSessionProvider provType = GetProviderTypeByName(prRef.ProviderName);

                if (provType == eSessionProvider.SESSION_PROVIDER_NONE)
                {
                    continue;
                }

                if (!_providersSupported.Contains(provType)) continue;

                refrNames = true;
                matchesCount++;
            }

            // Adds one more default reference when no supported reference exists or there are
            // fewer matches than supported types. For example, with two supported types and one
            // matching reference, matchesCount is 1 < 2, so a reference is added.
            if (!refrNames || matchesCount < _providersSupported.Count)
            {
                AddDefaultProviderRef(myAccManagedObject);
                Trace.TraceInformation("Added provider reference");
            }

            // Rewrites the stored configuration of every supported reference, including one added
            // just above.
            foreach (ProviderReference prRef in myAccManagedObject.ProviderReferences)
            {
                eSessionProvider provType = GetProviderTypeByName(prRef.ProviderName);

                if (provType == eSessionProvider.SESSION_PROVIDER_NONE)
                {
                    continue;
                }

                if (!_providersSupported.Contains(provType)) continue;


                // Blank admin addresses are removed from the task info's own list; walking
                // backwards keeps RemoveAt from shifting entries not yet checked.
                List<string> lstAdmAdr = pTaskInfo.lstAdminAddrs;
                for (int i = lstAdmAdr.Count - 1; i > -1; i--)
                {
                    string strMail = lstAdmAdr[i].ToString();
                    if (string.IsNullOrEmpty(strMail.Trim()))
                    {
                        lstAdmAdr.RemoveAt(i);
                    }
                }

                // Each remaining address becomes a checked mail address.
                var lstMailAdr = new List<EllaVan.ChangeReporterProviderInterfaces.MailAddress>();

                foreach (var laS in lstAdmAdr)
                {
                    var mAddr = new EllaVan.ChangeReporterProviderInterfaces.MailAddress();
                    mAddr.Checked = true;
                    mAddr.Mail = (string)laS;

                    lstMailAdr.Add(mAddr);
                }

                // Only the Active Directory type gets a rebuilt configuration; for any other
                // supported type strConf stays empty and that empty string is stored on the
                // reference.
                string strConf = string.Empty;
                // for Active Directory
                if (provType == eSessionProvider.SESSION_PROVIDER_ACTIVE_DIRECTORY)
                {
                    // Loads the reference's existing provider configuration, overwrites its mail,
                    // OU, filter, period and action settings from the task info, and serializes it
                    // back to a string.
                    var iutConfigurator = new EllaVan.IUTProvider.IUTConfiguration.IUTConfigurator();
                    iutConfigurator.Load(prRef.ProviderConfiguration);
                    var iutConfiguration = iutConfigurator.Configuration;
                    iutConfiguration.MailAddresses = lstMailAdr;
                    iutConfiguration.LstOUs = pTaskInfo.Ous;
                    iutConfiguration.LstUsersWildcards = pTaskInfo.lstUsersWildcards;
                    iutConfiguration.DayDeleteAccts = pTaskInfo.nDayExpPeriodDeleteAccts;
                    iutConfiguration.DayDisableAccts = pTaskInfo.nDayExpPeriodDisableAccts;
                    iutConfiguration.DayExpPeriod = pTaskInfo.nDayExpPreiodNotify;
                    iutConfiguration.DayPasswAccts = pTaskInfo.nDayExpPeriodPasswAccts;
                    iutConfiguration.DayPeriodMoveTo = pTaskInfo.nDayExpPeriodMoveTo;
                    iutConfiguration.DaySendToManags = pTaskInfo.nDayExpPeriodSendToManags;
                    iutConfiguration.DeleteAccts = pTaskInfo.bDeleteAccts;
                    iutConfiguration.DisableAccounts = pTaskInfo.bDisableAccount;
                    iutConfiguration.FilterByAccountName = pTaskInfo.bFilterByAccountName;
                    iutConfiguration.FilterByOU = pTaskInfo.bFilterByOU;
                    iutConfiguration.IncludeCompAccts = pTaskInfo.bIncludeCompAccts;
                    iutConfiguration.DeleteTree = pTaskInfo.DeleteTree;
                    iutConfiguration.IncludeUserAccts = pTaskInfo.bIncludeUserAccts;
                    iutConfiguration.MoveToOU = pTaskInfo.bMoveToOU;
                    iutConfiguration.PasswAccts = pTaskInfo.bPasswAccts;
                    iutConfiguration.SendNotifyManags = pTaskInfo.bSendNotifyManags;
                    iutConfiguration.StrOU = pTaskInfo.strOU;
                    iutConfiguration.IsOU = pTaskInfo.IsOu;
                    iutConfiguration.OnceNotifyManager = pTaskInfo.OnceNotifyManager;

                    strConf = iutConfigurator.Save();
                }

                prRef.ProviderConfiguration = strConf;
            }

            // All configuration changes made above are written in this one call.
            configurator.Save();

            Trace.TraceInformation("ChangeReporter configuration was saved successfully");
        }

        /// <summary>
        /// Builds a reference to the provider named "IUT Provider" that carries that provider's
        /// default configuration and is marked as user-filled, then appends it to the object's
        /// references.
        /// </summary>
        private static void AddDefaultProviderRef(ManagedObject mngObj)
        {
            var refr = new ProviderReference();
            refr.ProviderName = "IUT Provider";
            refr.ManagedObjectName = mngObj.Name;
            var configurator = new EllaVan.IUTProvider.IUTConfiguration.IUTConfigurator();
            refr.ProviderConfiguration = configurator.DefaultConfiguration;
            refr.IsFilledByUser = true;

            mngObj.ProviderReferences.Add(refr);
        }

        /// <summary>
        /// Loads the configuration, removes the Active Directory reference from the first managed
        /// object with this name, and saves; the information trace is written whether or not a
        /// match was found.
        /// </summary>
        public void DeleteManagedObject(string nameManObj)
        {
            configurator = new EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator();
            configurator.Load();

            DeleteMngObjRecursiveFind(configurator.Configuration.ConfigurationRoot, nameManObj);
            configurator.Save();

            Trace.TraceInformation("Researched managed object '{0}' was deleted", new object[] { nameManObj });
        }

        /// <summary>
        /// Checks the objects of this folder before descending into subfolders depth-first, and
        /// stops at the first match. A match loses its Active Directory reference, and is released
        /// and removed only when no references remain. Returns true once a match is handled, even
        /// if the object itself stays.
        /// </summary>
        private bool DeleteMngObjRecursiveFind(Folder cFolder, string nameManObj)
        {
            bool bDeleted = false;
            ManagedObject foundMngObj = null;

            foreach (ManagedObject mngObj in cFolder.ManagedObjects)
            {
                foundMngObj = mngObj;
                // A malformed TypeGUID makes the Guid constructor throw, which ends the whole
                // search.
                var guidMng = new Guid(foundMngObj.TypeGUID);
                if ((guidMng != _guidMyAccManObjectsOU && guidMng != _guidMyAccManObjectsExch2k3orOther) ||
                    foundMngObj.Name != nameManObj) continue;

                DeleteMyAccPrRef(foundMngObj, eSessionProvider.SESSION_PROVIDER_ACTIVE_DIRECTORY);

                if (foundMngObj.ProviderReferences.Count == 0)
                {
                    foundMngObj.Release();
                    cFolder.ManagedObjects.Remove(foundMngObj);
                }

                bDeleted = true;
                // The break comes right after any removal, so the changed collection is not
                // enumerated further.
                break;
            }

            if (bDeleted) return true;

            foreach (Folder fl in cFolder.Folders)
            {
                if (!DeleteMngObjRecursiveFind(fl, nameManObj)) continue;

                bDeleted = true;
                break;
            }

            return bDeleted;
        }

        private static void DeleteMyAccPrRef(ManagedObject mAObj, eSessionProvider eProv)
        {
            // Only the first reference whose ProviderOrder equals the enum's numeric value is
            // released and removed.
            ProviderReference delPrRef = mAObj.ProviderReferences.Find(prRef => prRef.ProviderOrder == (int)eProv);

            if (delPrRef == null) return;

            delPrRef.Release();
            mAObj.ProviderReferences.Remove(delPrRef);
        }

        /// <summary>
        /// Uses the same matching rule and search order as the delete search: this folder first,
        /// then subfolders depth-first. Returns null when nothing in the tree matches.
        /// </summary>
        private ManagedObject FindMyAccManagedObject(Folder cFolder, string strManObjName)
        {
            ManagedObject myAccManObj = null;


            foreach (ManagedObject mngObj in cFolder.ManagedObjects)
            {
                var guidMng = new Guid(mngObj.TypeGUID);
                if ((guidMng != _guidMyAccManObjectsOU && guidMng != _guidMyAccManObjectsExch2k3orOther) ||
                    mngObj.Name != strManObjName) continue;

                var foundOne = mngObj;

                myAccManObj = foundOne;
                break;
            }

            if (myAccManObj != null) return myAccManObj;

            foreach (Folder fl in cFolder.Folders)
            {
                ManagedObject manObjSub = FindMyAccManagedObject(fl, strManObjName);

                if (manObjSub == null) continue;

                myAccManObj = manObjSub;
                break;
            }

            return myAccManObj;
        }

        /// <summary>
        /// Scans only the root folder's managed objects, walking backwards so removals don't shift
        /// unvisited indexes. References whose provider resolves to a supported type are removed,
        /// and an OU or virtual-server object left with no references is removed too; objects of
        /// other types are skipped.
        /// </summary>
        public void Remove()
        {
            configurator = new EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator();
            configurator.Load();

            for (int i = configurator.Configuration.ConfigurationRoot.ManagedObjects.Count - 1; i > -1; i--)
            {
                ManagedObject curMngObj = configurator.Configuration.ConfigurationRoot.ManagedObjects[i];
                var guidMan = new Guid(curMngObj.TypeGUID);

                if (guidMan != _guidMyAccManObjectsOU && guidMan != _guidMyAccManObjectsExch2k3orOther) continue;

                List<eSessionProvider> tempProvTypes;

                // Refers to the same list as _providersSupported, not a copy.
                tempProvTypes = _providersSupported;

                // The backward loop keeps Remove from skipping the next reference.
                for (int k = curMngObj.ProviderReferences.Count - 1; k > -1; k--)
                {
                    ProviderReference prRef = curMngObj.ProviderReferences[k];
                    eSessionProvider provType = GetProviderTypeByName(prRef.ProviderName);

                    if (!tempProvTypes.Contains(provType)) continue;
                    curMngObj.ProviderReferences.Remove(prRef);
                }


                if (curMngObj.ProviderReferences.Count == 0)
                {
                    configurator.Configuration.ConfigurationRoot.ManagedObjects.Remove(curMngObj);
                }
            }

            configurator.Save();

            Trace.TraceInformation("IUT removed");
        }

        #region IConsoleConfigurationSetup Members

        /// <summary>
        /// These write-only setters fill the public fields read by ProcessStoringConfiguration.
        /// </summary>
        public string Account_Name
        {
            set { AccountName = value; }
        }

        public string Account_Password
        {
            set { AccountPassword = value; }
        }

        #endregion
    }
}
