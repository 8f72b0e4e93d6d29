/*
 * Prepares a scheduled task for one managed object: it builds the task's command-line arguments
 * and writes a task file to the data path that holds a serialized CTaskInfo. FillCTaskInfo loads
 * the provider's stored IUTConfiguration through IUTConfigurator, replaces its domain name and OU
 * flag with values taken from the managed object, and merges these with the SMTP settings of the
 * shared ChangeReporterConfigurator. The file name and the returned arguments both embed
 * clientProxy.ManagedObjectName. The casts require the proxy to be a ProviderReference whose
 * ManagedObject is a ManagedObject; otherwise they throw InvalidCastException.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using IUTLib;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;


namespace EllaVan.IUTProvider.IUTConfiguration
{
    public class ScheduleTaskCommandLineCreator : IScheduleTaskCommandLineCreator
    {
        public string CreateTaskScheduleCommandLine(IChangeReporterProviderClientProxy clientProxy, string strTaskParameters)
        {
            if (strTaskParameters == null)
            {
                throw new ArgumentNullException("strTaskParameters");
            }

            // Each managed object gets one file, TaskFile_<name>.txt, and File.WriteAllText
            // replaces any earlier content on each call.
            string sTempFileName = Path.Combine(SharedFuncs.GetDataPath(true), string.Format("TaskFile_{0}.txt",
                clientProxy.ManagedObjectName));

            strTaskParameters = string.Format("{0} {1} \"{2}\"", IUTConstants.CHECKSRVMODE_PARAMETER,
            IUTConstants.CHECKSRVMODE_PARAMETER_VALUE, clientProxy.ManagedObjectName);

            // The file is written before the arguments are returned, so it already exists when the
            // task runs with them.
            CTaskInfo ti = FillCTaskInfo(clientProxy);
            string sTaskContent = PrivaLio.XmlUtility.Obj2XmlStr(ti);
            File.WriteAllText(sTempFileName, sTaskContent);
            
            return strTaskParameters;
        }

        /// <summary>
        /// For an organizational unit the domain is the text before the first '/' of DisplayName,
        /// so "corp.local/Sales/East" gives "corp.local", and a name without '/' comes back whole.
        /// Other types use Name. Lowercasing TypeName makes the match independent of case.
        /// </summary>
        private static string GetDomainName(ManagedObject mo)
        {
            string name = mo.Name;
            if (mo.TypeName.ToLower() == IUTConstants.ORGANIZATIONAL_UNIT_TYPENAME_IN_LOWER_CASE)
            {
                name = mo.DisplayName.Split('/')[0];
            }
            return name;
        }


        /// <summary>
        /// This applies the same lowercase type test as GetDomainName, so both overrides agree on
        /// what counts as an OU.
        /// </summary>
        private static bool GetIsOU(IChangeReporterProviderClientProxy clientProxy)
        {
            ProviderReference providerReference = (ProviderReference)clientProxy;
            ManagedObject managedObject = (ManagedObject)providerReference.ManagedObject;
            return (managedObject.TypeName.ToLower() == IUTConstants.ORGANIZATIONAL_UNIT_TYPENAME_IN_LOWER_CASE);
        }

        /// <summary>
        /// Creates CTaskInfo structure from parameters
        /// </summary>
        /// <param name="clientProxy">Provider client proxy</param>
        /// <returns>CTaskInfo structure, configured for the provider</returns>
        private static CTaskInfo FillCTaskInfo(IChangeReporterProviderClientProxy clientProxy)
        {
            CTaskInfo ti = new CTaskInfo();

            ti.lstAdminAddrs.Clear();
            ti.lstUsersWildcards.Clear();

            EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator = (EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator)clientProxy.ChangeReporterConfigurator;

            IUTConfigurator pds = new IUTConfigurator();
            // Load fills pds.Configuration from the stored provider XML; the two assignments after
            // it must follow Load, or the stored values would replace them.
            pds.Load(clientProxy.ProviderConfiguration);

            pds.Configuration.DomainName = GetDomainName(clientProxy);
            
            pds.Configuration.IsOU = GetIsOU(clientProxy);

            // The domain taken from the managed object may be encoded, so it is converted back to
            // its normal form before it goes into the task.
            ti.strDomainName = Shared_Methods.ConvertEncodedManObjNameToNormal(pds.Configuration.DomainName);

            // The server, port, sender and credentials come from the shared
            // ChangeReporterConfigurator, not from this provider's own settings.
            ti.strSmtpServer = configurator.Configuration.Settings.SMTPSettings.ServerName;

            ti.nSmtpPort = configurator.Configuration.Settings.SMTPSettings.Port;
            ti.strSmtpUser = configurator.Configuration.Settings.SMTPSettings.FromAddress;
            ti.strSmtpPass = string.Empty;

            //get admin list
            //we left only admins mails which checked
            List<MailAddress> lstAdmAddrs =
                pds.Configuration.MailAddresses.FindAll(delegate(MailAddress ma) { return ma.Checked; });

            ti.lstAdminAddrs = new List<string>();
            foreach (MailAddress addr in lstAdmAddrs)
            {
                ti.lstAdminAddrs.Add(addr.Mail.Trim());
            }
            ti.bFilterByAccountName = pds.Configuration.FilterByAccountName;
            // This assigns the configuration's list by reference rather than copying it, and
            // LstOUs is passed to ti.Ous the same way.
            ti.lstUsersWildcards = pds.Configuration.LstUsersWildcards;

            ti.nDayExpPreiodNotify = pds.Configuration.DayExpPeriod;
            ti.bDisableAccount = pds.Configuration.DisableAccounts;
            ti.bIncludeCompAccts = pds.Configuration.IncludeCompAccts;
            ti.bIncludeUserAccts = pds.Configuration.IncludeUserAccts;
            ti.bSendNotifyManags = pds.Configuration.SendNotifyManags;
            ti.bPasswAccts = pds.Configuration.PasswAccts;
            ti.bDeleteAccts = pds.Configuration.DeleteAccts;
            ti.nDayExpPeriodSendToManags = pds.Configuration.DaySendToManags;
            ti.nDayExpPeriodPasswAccts = pds.Configuration.DayPasswAccts;
            ti.nDayExpPeriodDeleteAccts = pds.Configuration.DayDeleteAccts;
            ti.nDayExpPeriodDisableAccts = pds.Configuration.DayDisableAccts;
            ti.strOU = pds.Configuration.StrOU;
            ti.bMoveToOU = pds.Configuration.MoveToOU;
            ti.nDayExpPeriodMoveTo = pds.Configuration.DayPeriodMoveTo;
            ti.IsOu = pds.Configuration.IsOU;
            ti.bFilterByOU = pds.Configuration.FilterByOU;
            ti.bFilterByAccountName = pds.Configuration.FilterByAccountName;
            ti.Ous = pds.Configuration.LstOUs;

            // The authentication and SSL flags also come from the global SMTP settings, and the
            // password is passed in its unencrypted form.
            ti.bUseAuth = configurator.Configuration.Settings.SMTPSettings.UseSmtpAuthChecked;
            ti.bUseSSL = configurator.Configuration.Settings.SMTPSettings.UseSSL;
            ti.bUseSSLImplicit = configurator.Configuration.Settings.SMTPSettings.UseSSLImpliced;
            ti.strUserName = configurator.Configuration.Settings.SMTPSettings.UserName;
            ti.strUserPassword = configurator.Configuration.Settings.SMTPSettings.UnencryptedUserPassword;
            
            ti.DeleteTree = pds.Configuration.DeleteTree;
            ti.OnceNotifyManager = pds.Configuration.OnceNotifyManager;
            ti.IsUseCSV = pds.Configuration.IsUseCSV;

            return ti;
        }

        /// <summary>
        /// The proxy overload casts to reach the ManagedObject and then delegates, so both callers
        /// share one rule for deriving the name.
        /// </summary>
        private static string GetDomainName(IChangeReporterProviderClientProxy clientProxy)
        {
            ProviderReference providerReference = (ProviderReference)clientProxy;
            ManagedObject managedObject = (ManagedObject)providerReference.ManagedObject;
            return GetDomainName(managedObject);
        }
    }
}
