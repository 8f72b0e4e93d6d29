using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace IUTLib
{
    /// <summary>
    /// Конфигурация коллектора (какие каталоги просканировать, как проанализировать)
    /// </summary>
	public class CTaskInfo
	{
        /// <summary>
        /// Задача запланирована
        /// </summary>
		public bool bTaskScgeduled;

        /// <summary>
        /// Искать только на этом домене.
        /// </summary>
		public string strDomainName;                                    
        /// <summary>
        /// За сколько днейдо истечения пароля уведомлять себя по почте.
        /// </summary>
		public int nDayExpPreiodNotify;

        /// <summary>
        /// Список адресов, на которые будет отправляться отчет.
        /// </summary>
		public List<string> lstAdminAddrs;                              

        /// <summary>
        /// Почтовый сервер.
        /// </summary>
		public string strSmtpServer;                                    
        /// <summary>
        /// Порт почтового сервера.
        /// </summary>
        public int nSmtpPort;                                           
        /// <summary>
        /// Адрес, от имени которого отправляется почта.
        /// </summary>
        public string strSmtpUser;                                      
        /// <summary>
        /// Пароль для входа на почтовый сервер. It reaches the file only encoded, through
        /// strCrptedSmtpPass; a plain value that an older file holds is still read.
        /// </summary>
        public string strSmtpPass;                                      
        public bool ShouldSerializestrSmtpPass() { return false; }
        public string strCrptedSmtpPass
        {
            set { strSmtpPass = PrivaLio.AD_Utils.DecodeString(value); }
            get { return PrivaLio.AD_Utils.EncodeString(strSmtpPass); }
        }

        /// <summary>
        /// Отбирать аккаунты по именам (в списке lstUsersWildcards)
        /// </summary>
        public bool bFilterByAccountName;
        /// <summary>
        /// Отбирать аккаунты по именам (в списке lstUsersWildcards)
        /// </summary>
        public List<string> lstUsersWildcards;

        /// <summary>
        /// заблокировать неактивные аккаунты
        /// </summary>
        public bool bDisableAccount;
        /// <summary>
        /// время запуска таска
        /// </summary>
        public TimeSpan DailyReportTime;                                

        /// <summary>
        /// Использовать SMTP-авторизацию.
        /// </summary>
        public bool bUseAuth;                                           
        /// <summary>
        /// Использовать SMTP SSL 
        /// </summary>
        public bool bUseSSL;

        /// <summary>
        /// Selects implicit SSL, as opposed to the negotiated SSL chosen by bUseSSL. ToString
        /// prints it as its own line.
        /// </summary>
        public bool bUseSSLImplicit;

        /// <summary>
        /// Имя владельца прав на выполнение действий с учетными записями.
        /// </summary>
        public string strUserName;                                      
        /// <summary>
        /// Backing field shared by strUserPassword and strCrptedPwd, so both properties always read
        /// and write the same secret.
        /// </summary>
        private string _strUserPassword;
        /// <summary>
        /// Пароль владельца прав на выполнение действий с учетными записями.
        /// </summary>
        [XmlIgnore]
        public string strUserPassword
        {
            // Plain-text accessor. It is XmlIgnore'd, so serialization never writes the password
            // through this property.
            set { _strUserPassword = value; }
            get { return _strUserPassword; }
        }
        
        /// <summary>
        /// Пароль владельца прав на выполнение действий с учетными записями.
        /// </summary>
        public string strCrptedPwd
        {
            // The serialized form of the password. On load the encoded text is decoded into the
            // backing field, and on save it is encoded again, so the stored XML only holds the
            // encoded form.
            set { _strUserPassword = PrivaLio.AD_Utils.DecodeString(value); }
            get { return PrivaLio.AD_Utils.EncodeString(_strUserPassword); }
        }

        /// <summary>
        /// Разослать уведомления о неактивных менеджерам ORG.
        /// </summary>
        public bool bSendNotifyManags;                                  
        /// <summary>
        /// Обновить просроченные аккаунты.
        /// </summary>
        public bool bPasswAccts;
        /// <summary>
        /// Удалить просроченные аккаунты.
        /// </summary>
        public bool bDeleteAccts;
        /// <summary>
        /// Инклюдить аккаунты компьютеров.
        /// </summary>
        public bool bIncludeCompAccts;
        /// <summary>
        /// Инклюдить аккаунты пользователей.
        /// </summary>
        public bool bIncludeUserAccts;

        /// <summary>
        /// Backing field for DeleteTree. It is not set in the constructor, so it stays false unless
        /// a caller or the deserializer sets it.
        /// </summary>
        private bool _DeleteTree;
        public bool DeleteTree
        {
            get { return _DeleteTree; }
            set { _DeleteTree = value; }
        }
        /// <summary>
        /// Переместить аккаунты в другой OU.
        /// </summary>
        public bool bMoveToOU;
        /// <summary>
        /// является ли выбранная строка, строки с OU.
        /// </summary>
        public bool IsOu;
        /// <summary>
        /// Просроченность для перемещения в другой OU.
        /// </summary>
        public int nDayExpPeriodMoveTo;
        /// <summary>
        /// Просроченность для уведомлениями менеджерам ORG.
        /// </summary>
        public int nDayExpPeriodSendToManags;
        /// <summary>
        /// Просроченность для обновления аккаунтов.
        /// </summary>
        public int nDayExpPeriodPasswAccts;
        /// <summary>
        /// Просроченность для удаления аккаунтов.
        /// </summary>
        public int nDayExpPeriodDeleteAccts;
        /// <summary>
        /// Просроченность для дезактивации аккаунтов.
        /// </summary>
        public int nDayExpPeriodDisableAccts;

        /// <summary>
        /// Искать только в заранее определённых OU.
        /// </summary>
        public bool bFilterByOU;

        /// <summary>
        /// Список заранее определённых OU, в которых необходимо искать аккаунты.
        /// </summary>
        public List<string> Ous;
        /// <summary>
        /// OU для перемещения найденных неактивных аккаунтов.
        /// </summary>
        public string strOU;

        /// <summary>
        /// Listed in ToString and set to false in the constructor. Nothing else in this class reads
        /// it.
        /// </summary>
        public bool bTopmost;

        /// <summary>
        /// Коллектор на локальной машине.
        /// </summary>
        public bool bIsLocalMachine;
        /// <summary>
        /// не слать обощающий отчёт по одному адресу.
        /// </summary>
        public bool OnceNotifyManager;
        /// <summary>
        /// Если задан, то брать данные из указанного csv файла, вместо просмотра AD
        /// </summary>
        public bool IsUseCSV;
        /// <summary>
        /// Конструктор конфигурации сканера.
        /// </summary>
		public CTaskInfo()
        {
            // Defaults for a new task. XmlSerializer also runs this constructor before it assigns
            // the stored values, so any field missing from the file keeps the default set here.
            bTopmost = false;
			lstAdminAddrs = new List<string>();
            lstUsersWildcards = new List<string>();
			bTaskScgeduled = true;
			nSmtpPort = 25;
			// The "*" mask matches every name. Because of it the wildcard list is never empty,
			// even when bFilterByAccountName is later turned on.
			lstUsersWildcards.Add("*");
            bFilterByAccountName = false;
            // USERDOMAIN can be missing, for example in some service contexts. The null check
            // below keeps ToLower from throwing in that case.
            strDomainName = Environment.GetEnvironmentVariable("USERDOMAIN");
            if (!string.IsNullOrEmpty(strDomainName))
            {
                strDomainName = strDomainName.ToLower();
            }
			// The SMTP server defaults to the domain name itself. If the domain is unknown this is
			// null.
			strSmtpServer = strDomainName;
            // Default sender looks like "jsmith@corp" when the domain is known; otherwise the
            // placeholder "user@domain" is used. The same address is also added as the first
            // report recipient.
            strSmtpUser = !string.IsNullOrEmpty(strDomainName) ? string.Format("{0}@{1}", Environment.UserName, strDomainName) : "user@domain";
			lstAdminAddrs.Add(strSmtpUser);
			nDayExpPreiodNotify = 30;
            bUseAuth = false;
            bUseSSL = false;
            bUseSSLImplicit = false;
			bIsLocalMachine = false;
			strUserName = string.Empty;
			strUserPassword = string.Empty;
            // The daily run starts at 03:00.
            DailyReportTime = new TimeSpan(3, 0, 0);
            // Default thresholds in days rise with the weight of the action: notify 30, managers
            // 40, password 55, disable 80, move 120, delete 360.
            nDayExpPeriodSendToManags = 40;
            nDayExpPeriodPasswAccts = 55;
            nDayExpPeriodDisableAccts = 80;
            nDayExpPeriodDeleteAccts = 360;
            nDayExpPeriodMoveTo = 120;
            IsOu = false;
            bSendNotifyManags = false;
            bPasswAccts = false;
            bDeleteAccts = false;
            bIncludeCompAccts = false;
            bIncludeUserAccts = true;
            bMoveToOU = false;
            bFilterByOU = false;
            Ous = new List<string>();
            strOU = string.Empty;
          bDisableAccount=false;  
          OnceNotifyManager = false;
		}

        /// <summary>
        /// наименьший коэффициент из включённых просроченностей.
        /// </summary>
        public int MinExpPeriod
        {
            // The smallest day threshold among the enabled actions, so one scan can pick up every
            // account any action needs. The notify period is always counted, even when every
            // action is off. For example, with notify 30, move on at 120 and disable on at 80, the
            // result is 30. With notify set to 90 and the same actions, it is 80.
            get
            {
                int tmp = nDayExpPreiodNotify;
                if (bMoveToOU)
                {
                    tmp = Math.Min(tmp, nDayExpPeriodMoveTo);
                }
                if (bSendNotifyManags)
                {
                    tmp = Math.Min(tmp, nDayExpPeriodSendToManags);
                }
                if (bPasswAccts)
                {
                    tmp = Math.Min(tmp, nDayExpPeriodPasswAccts);
                }
                if (bDeleteAccts)
                {
                    tmp = Math.Min(tmp, nDayExpPeriodDeleteAccts);
                }
                if (bDisableAccount)
                {
                    tmp = Math.Min(tmp, nDayExpPeriodDisableAccts);
                }
                return tmp;
            }
        }

        /// <summary>
        /// Multi-line dump of the settings for logs. The SMTP password and the account password are
        /// never printed.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder(256);

            s.AppendLine(string.Format("Filter on domain: {0}", strDomainName));
            s.AppendLine(string.Format("Impersonated user: {0}", strUserName));
            s.AppendLine(string.Format("Delete Inactive Accounts:{0}", bDeleteAccts));
            s.AppendLine(string.Format("Delete expiration period:{0}", nDayExpPeriodDeleteAccts));
            s.AppendLine(string.Format("Deactivate Inactive Accounts: {0}", bDisableAccount));
            s.AppendLine(string.Format("Deactivate Accounts expiration period: {0}", nDayExpPeriodDisableAccts));
            s.AppendLine(string.Format("Filter accounts by name: {0}", bFilterByAccountName));
            // Throws if lstUsersWildcards or Ous is null. Only lstAdminAddrs is null-checked
            // below.
            foreach (string it in lstUsersWildcards)	s.AppendLine(string.Format("Accounts filter masks :{0}",it));
            s.AppendLine();

            s.AppendLine(string.Format("Filter accounts by OU: {0}", bFilterByOU));
            foreach (string it in Ous)		s.AppendLine(string.Format("Accounts filter OU masks :{0}",it));
            s.AppendLine();

            s.AppendLine(string.Format("Account analysis includes computers:{0}", bIncludeCompAccts));
            s.AppendLine(string.Format("Account analysis includes users:{0}", bIncludeUserAccts));
            s.AppendLine(string.Format("Collect via local machine:{0}", bIsLocalMachine));
            s.AppendLine(string.Format("Is OU:{0}", IsOu));
            s.AppendLine(string.Format("Move Inactive Accounts: {0}", bMoveToOU));
            s.AppendLine(string.Format("Move Accounts destination OU: {0}", strOU));
            s.AppendLine(string.Format("Move Accounts expiration period: {0}", nDayExpPeriodMoveTo));
            s.AppendLine(string.Format("Password reset Inactive Accounts: {0}", bPasswAccts));
            s.AppendLine(string.Format("Password reset Accounts expiration period: {0}", nDayExpPeriodPasswAccts));
            s.AppendLine(string.Format("Send Notifications to Managers: {0}", bSendNotifyManags));
            s.AppendLine(string.Format("Send Notifications to Managers expiration period: {0}", nDayExpPeriodSendToManags));
            s.AppendLine(string.Format("Task scheduled:{0}", bTaskScgeduled));
            s.AppendLine(string.Format("bTopmost is :{0}", bTopmost));

            s.AppendLine(string.Format("Mail report. SMTP Server is: {0}", strSmtpServer));
            s.AppendLine(string.Format("Mail report. SMTP authentication user: {0}", strSmtpUser));
            s.AppendLine(string.Format("Mail report. SMTP authentication used: {0}", bUseAuth));
            // This line prints the port number, despite its label.
            s.AppendLine(string.Format("Mail report. SMTP authentication: {0}", nSmtpPort));
            s.AppendLine(string.Format("Mail report. SMTP SSL:{0}", bUseSSL));
            s.AppendLine(string.Format("Mail report. SMTP SSL implicit:{0}", bUseSSLImplicit));
            s.AppendLine(string.Format("Mail Report start time: {0}", DailyReportTime));
            s.AppendLine(string.Format("Mail Report: delete tree: {0}", DeleteTree));


            s.AppendLine(string.Format("Notify managers once: {0}", OnceNotifyManager));
            if (lstAdminAddrs != null)
            {
                foreach (string it in lstAdminAddrs)		s.AppendLine(string.Format("SMTP report to email: {0}", it));
            }
            s.AppendLine();
            s.AppendLine(string.Format("Notify users within period: {0}", nDayExpPreiodNotify));
            s.AppendLine(string.Format("Use CSV files: {0}", IsUseCSV));
            return s.ToString();
        }
    }
}
