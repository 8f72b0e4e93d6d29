using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using PrivaLio;
using sessioninterfaces.ComputerCollectionTypes;

namespace ELMLib
{
    /// <summary>
    /// A profile's mail settings (recipients, sender, server login and encryption), as the settings
    /// dialogs of the event manager edit them.
    /// </summary>
    [XmlType("ElmSmtpSettings")]
    public class SmtpSettings : PrivaLio.SmtpSettings
    {
    }

    /// <summary>
    /// A profile's settings: which computers to collect from, the alert rules, where the repository
    /// is, and the mail settings. It is kept as TaskInfo.xml in the profile's data folder and is
    /// also the mail settings its mails are sent with.
    /// </summary>
    public class TaskInfo : ISMTPSettings
    {
        const string FileName = "TaskInfo.xml";

        public string Profile = "Default";
        public string CommonRepositoryPath = Path.Combine(elm_lib.GetELMWorkingDir(), "Repository");
        public RuleCollection RuleCollection = new RuleCollection();
        public List<DiscoverySharedObject> SharedObjectList = new List<DiscoverySharedObject>();
        public SmtpSettings SmtpSettings = new SmtpSettings();
        public string SmtpServer { get; set; } = string.Empty;
        public int SmtpPort { get; set; } = 25;
        public bool UseAgents;
        public bool UseLongArchiving;
        /// <summary>Months the repository keeps when long archiving is on.</summary>
        public int LongArchivingPeriod = 12;

        /// <summary>Time of day after which the daily summary goes out.</summary>
        [XmlIgnore]
        public TimeSpan DailyReportTime = new TimeSpan(3, 0, 0);

        [XmlElement("DailyReportTime")]
        public string DailyReportTimeText
        {
            get { return DailyReportTime.ToString(); }
            set { DailyReportTime = TimeSpan.Parse(value); }
        }

        /// <summary>The profile's own folder in the common repository.</summary>
        public string FullRepositoryPath
        {
            get { return Path.Combine(CommonRepositoryPath, Profile); }
        }

        public static TaskInfo Default
        {
            get { return new TaskInfo(); }
        }

        /// <summary>
        /// The stored settings of the profile, or the defaults under that profile name when none are
        /// stored.
        /// </summary>
        public static TaskInfo Load(string profile)
        {
            string file = Path.Combine(elm_lib.GetPathToDataFolder(profile), FileName);
            TaskInfo info = File.Exists(file) ? XmlUtility.XmlStr2Obj<TaskInfo>(XmlUtility.ReadFromFile(file)) : Default;
            info.Profile = profile;
            return info;
        }

        public void Save()
        {
            string folder = elm_lib.GetPathToDataFolder(Profile);
            Directory.CreateDirectory(folder);
            XmlUtility.WriteToFile(XmlUtility.Obj2XmlStr(this), Path.Combine(folder, FileName));
        }

        public string SmtpUserFrom { get { return SmtpSettings.From; } }
        public bool SmtpAuth { get { return SmtpSettings.UseAuthentication; } }
        public string SmtpUserName { get { return SmtpSettings.Login; } }
        public string SmtpPass { get { return SmtpSettings.Password; } }
        public bool SmtpUseSSL { get { return SmtpSettings.UseSSL; } }
        public bool UseSSLImplicit { get { return SmtpSettings.UseSSLImplicit; } }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("Profile: " + Profile);
            text.AppendLine("Repository: " + FullRepositoryPath);
            text.AppendLine("Computers: " + SharedObjectList.Count);
            text.AppendLine("Rules: " + RuleCollection.Count);
            text.AppendLine("Mail to: " + string.Join(";", SmtpSettings.Emails.ToArray()) + " via " + SmtpServer + ":" + SmtpPort);
            text.AppendLine("Daily report time: " + DailyReportTime);
            text.AppendLine("Use agents: " + UseAgents);
            text.Append("Long archiving: " + (UseLongArchiving ? LongArchivingPeriod + " months" : "off"));
            return text.ToString();
        }
    }
}
