/*
 * Holds one task's settings: domain, SMTP and report options, account-name and OU filters, and
 * per-action on/off flags, each with a day threshold. The constructor fills in all defaults. With
 * XmlSerializer, the public fields and read/write properties form the XML. Both passwords are
 * written only in the encoded form, through strCrptedPwd and strCrptedSmtpPass, and are decoded
 * through AD_Utils when read back. MinExpPeriod reduces the thresholds of the enabled actions to
 * the smallest one, and ToString lists the settings as name = value lines.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using System.Net.Mail;
using System.DirectoryServices;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Management;
using System.ServiceProcess;

using PrivaLio;

namespace PrivaLio.ADInactUserTracker
{	
	#region Task Info

	public class CTaskInfo
	{
		public bool                       bTaskScgeduled;
		public string                     strDomainName;
		public int                        nDayExpPreiodNotify;
		public ArrayList                  lstAdminAddrs;
		public string                     strSmtpServer;
		public int                        nSmtpPort;
		public string                     strSmtpUser;
		public string                     strSmtpPass;
		/// <summary>
		/// XmlSerializer follows the ShouldSerialize naming convention, so returning false keeps
		/// strSmtpPass out of written XML. A strSmtpPass element found in input is still read into
		/// the field.
		/// </summary>
		public bool ShouldSerializestrSmtpPass() { return false; }
		public bool                       bFilterByAccountName;
		public ArrayList                  lstUsersWildcards;
		public bool                       bDisableAccount;
		public TimeSpan                   DailyReportTime;
		public bool                       bUseAuth;
		public bool                       bUseSSL;
		public bool                       bUseSSLImplicit;
		public string                     strUserName;
		/// <summary>
		/// Backing field for strUserPassword; being private, it reaches XML only through
		/// strCrptedPwd.
		/// </summary>
		private string                    userPassword;		

		public bool                       bIsLocalMachine;
		/// <summary>
		/// Private fields are not serialized, so this value travels through the DeleteTree
		/// property.
		/// </summary>
		private bool                      del_tree;
		public bool                       bSendNotifyManags;
		public bool                       bPasswAccts;
		public bool                       bDeleteAccts;
		public bool                       bIncludeCompAccts;
		public bool                       bIncludeUserAccts;
		public bool                       bMoveToOU;
		public bool                       IsOu;
		public int                        nDayExpPeriodMoveTo;
		public int                        nDayExpPeriodSendToManags;
		public int                        nDayExpPeriodPasswAccts;
		public int                        nDayExpPeriodDeleteAccts;
		public int                        nDayExpPeriodDisableAccts;
        public bool                       bFilterByOU;
        public ArrayList                  Ous;
        public string                     strOU;

		public bool bTopmost;

		public CTaskInfo()
		{
            bTopmost = false;
						
			lstAdminAddrs       = new ArrayList();
			lstUsersWildcards   = new ArrayList();
			
            bTaskScgeduled      = true;
			// Defaults: the task is scheduled, and the SMTP port is 25.
			nSmtpPort			= 25;
			// The user wildcard list starts with one entry taken from the resource table.
			lstUsersWildcards.Add(ResourceLookup.GetResourceString(631240267));
			bFilterByAccountName= false;
			// The domain name comes from an environment variable and is lowercased. If the
			// variable is unset it stays null, and the SMTP server default below is then null too.
			strDomainName = System.Environment.GetEnvironmentVariable(ResourceLookup.GetResourceString(631240275));
			if (!string.IsNullOrEmpty(strDomainName))
				strDomainName = strDomainName.ToLower();

			strSmtpServer = strDomainName;
			// With a domain, the default SMTP user is the current user name, then a resource
			// string, then the domain. Without a domain, a single resource string is used instead.
			if (!string.IsNullOrEmpty(strDomainName))
				strSmtpUser   = System.Environment.UserName + ResourceLookup.GetResourceString(631240303) + strDomainName;
			else
				strSmtpUser   = ResourceLookup.GetResourceString(631240311);

			// The same SMTP user string is also the one default admin address.
			lstAdminAddrs.Add(strSmtpUser);
			nDayExpPreiodNotify = 30;
			bUseAuth = false;
			bUseSSL = false;
			bUseSSLImplicit = false;
			bIsLocalMachine = false;

			strUserName = string.Empty;
			// Goes through the property, which writes userPassword.
			strUserPassword = string.Empty;

			// The default daily report time is 03:00.
			DailyReportTime = new TimeSpan(3, 0,0);

			// Default day thresholds for each action. A threshold only enters MinExpPeriod once
			// its flag is set, and every action flag below starts false.
			nDayExpPeriodSendToManags = 40;
			nDayExpPeriodPasswAccts   = 55;
			nDayExpPeriodDisableAccts = 80;
			nDayExpPeriodDeleteAccts  = 360;
			nDayExpPeriodMoveTo       = 120;
			IsOu					  = false;

			bSendNotifyManags   = false;
			bPasswAccts         = false;
			bDeleteAccts        = false;
			bIncludeCompAccts   = false;
			bIncludeUserAccts   = true;
			bMoveToOU			= false;

			bFilterByOU			= false;
			Ous				= new ArrayList();
			strOU				= string.Empty;
			bDisableAccount		= false;
		}

		/// <summary>
		/// Property for not putting the data in this property into XML serialization; use strCrptedPwd property for XML serializarion
		/// </summary>
		[XmlIgnore]
		public string strUserPassword
		{
			get { return userPassword; }
			set { userPassword = value; }
		}

		public string strCrptedPwd
		{
			// The getter hands XML the encoded password. The setter decodes on load, so
			// strUserPassword holds the decoded text.
			get { return AD_Utils.EncodeString(userPassword); }
			set { userPassword = AD_Utils.DecodeString(value); }
		}

		/// <summary>
		/// strSmtpPass reaches XML only in this encoded form, as the account password does; a plain
		/// strSmtpPass that an older file holds is still read.
		/// </summary>
		public string strCrptedSmtpPass
		{
			get { return AD_Utils.EncodeString(strSmtpPass); }
			set { strSmtpPass = AD_Utils.DecodeString(value); }
		}

		public bool DeleteTree 
		{
			get { return del_tree; }
			set { del_tree = value; }
		}

		/// <summary>
		/// Returns the smallest threshold among nDayExpPreiodNotify, which always counts, and each
		/// action whose flag is on. Example: with defaults no flag is on, so the result is 30. If
		/// nDayExpPreiodNotify is 60 and bSendNotifyManags is set, min(60, 40) gives 40. Also
		/// setting bDeleteAccts with 360 leaves it at 40.
		/// </summary>
		public int MinExpPeriod 
		{
			get 
			{
				int nMinExpPeriod;

				nMinExpPeriod = nDayExpPreiodNotify;
				if (this.bMoveToOU)
				{
					nMinExpPeriod = Math.Min(nMinExpPeriod, this.nDayExpPeriodMoveTo);
				}
				if (this.bSendNotifyManags)
				{
					nMinExpPeriod         = Math.Min(nMinExpPeriod, this.nDayExpPeriodSendToManags);
				}
				if (this.bPasswAccts)
				{
					nMinExpPeriod = Math.Min(nMinExpPeriod, this.nDayExpPeriodPasswAccts);
				}
				if (this.bDeleteAccts)
				{
					nMinExpPeriod = Math.Min(nMinExpPeriod, this.nDayExpPeriodDeleteAccts);
				}
				if (this.bDisableAccount)
				{
					nMinExpPeriod = Math.Min(nMinExpPeriod, this.nDayExpPeriodDisableAccts);
				}

				return nMinExpPeriod;
			}
		}

		/// <summary>
		/// Writes one name = value line per setting and one line per list entry, with a blank line
		/// after each list; neither password is written. Entries of lstUsersWildcards, Ous and
		/// lstAdminAddrs must be strings, or the foreach cast throws. Ous entries are labelled
		/// lstOUs.
		/// </summary>
		public override string ToString()
		{
			StringBuilder		strBldr		= new StringBuilder(256);

			strBldr.AppendLine(string.Format("strDomainName = {0}", strDomainName));
			strBldr.AppendLine(string.Format("strUserName = {0}", strUserName));

			strBldr.AppendLine(string.Format("bDeleteAccts = {0}", bDeleteAccts));
			strBldr.AppendLine(string.Format("nDayExpPeriodDeleteAccts = {0}", nDayExpPeriodDeleteAccts));

			strBldr.AppendLine(string.Format("bDisableAccount = {0}", bDisableAccount));
			strBldr.AppendLine(string.Format("nDayExpPeriodDisableAccts = {0}", nDayExpPeriodDisableAccts));

			strBldr.AppendLine(string.Format("bFilterByAccountName = {0}", bFilterByAccountName));
			foreach (string str in lstUsersWildcards) 
			{
				strBldr.AppendLine(string.Format("lstUsersWildcards = {0}", str));
			}
			strBldr.AppendLine();
			
			strBldr.AppendLine(string.Format("bFilterByOU = {0}", bFilterByOU));
			foreach (string str in Ous) 
			{
				strBldr.AppendLine(string.Format("lstOUs = {0}", str));
			}
			strBldr.AppendLine();

			strBldr.AppendLine(string.Format("bIncludeCompAccts = {0}", bIncludeCompAccts));
            strBldr.AppendLine(string.Format("bIncludeUserAccts = {0}", bIncludeUserAccts));
			strBldr.AppendLine(string.Format("bIsLocalMachine = {0}", bIsLocalMachine));
			strBldr.AppendLine(string.Format("bIsOU = {0}", IsOu));
			strBldr.AppendLine(string.Format("bMoveToOU = {0}", bMoveToOU));
			strBldr.AppendLine(string.Format("strOU = {0}", strOU));
			strBldr.AppendLine(string.Format("nDayExpPeriodMoveTo = {0}", nDayExpPeriodMoveTo));
			strBldr.AppendLine(string.Format("bPasswAccts = {0}", bPasswAccts));
			strBldr.AppendLine(string.Format("nDayExpPeriodPasswAccts = {0}", nDayExpPeriodPasswAccts));
			strBldr.AppendLine(string.Format("bSendNotifyManags = {0}", bSendNotifyManags));
			strBldr.AppendLine(string.Format("nDayExpPeriodSendToManags = {0}", nDayExpPeriodSendToManags));
			strBldr.AppendLine(string.Format("bTaskScgeduled = {0}", bTaskScgeduled));
			strBldr.AppendLine(string.Format("bTopmost = {0}", bTopmost));
			strBldr.AppendLine(string.Format("strSmtpServer = {0}", strSmtpServer));
			strBldr.AppendLine(string.Format("strSmtpUser = {0}", strSmtpUser));
			strBldr.AppendLine(string.Format("bUseAuth = {0}", bUseAuth));
			strBldr.AppendLine(string.Format("nSmtpPort = {0}", nSmtpPort));
			strBldr.AppendLine(string.Format("bUseSSL = {0}", bUseSSL));
			strBldr.AppendLine(string.Format("bUseSSLImplicit = {0}", bUseSSLImplicit));
			strBldr.AppendLine(string.Format("DailyReportTime = {0}", DailyReportTime));
			strBldr.AppendLine(string.Format("DeleteTree = {0}", DeleteTree));
			// lstAdminAddrs is null-checked, so a null list simply prints no address lines.
			if (lstAdminAddrs != null)
			{
				foreach (string s in lstAdminAddrs)
				{
					strBldr.AppendLine(string.Format("lstAdminAddrs = {0}", s));
				}
			}
			strBldr.AppendLine();

            strBldr.AppendLine(string.Format("nDayExpPreiodNotify = {0}", nDayExpPreiodNotify));

			return strBldr.ToString();
		}
	}
	#endregion

}
