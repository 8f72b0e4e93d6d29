/*
 * Holds one provider's settings and reads and writes them as XML through XmlSerializer under the
 * root element "IUTConfiguration". Each property maps to a named XML element, and when an element
 * is missing the field initializer supplies the value, because the serializer builds the object
 * with the parameterless constructor first. The mail recipient list comes from the
 * MailRecipientsProvider base class. ScheduleTaskCommandLineCreator loads this object through
 * IUTConfigurator, replaces DomainName and IsOU, and copies the remaining values one by one into a
 * CTaskInfo.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.IUTProvider.IUTConfiguration
{
    [XmlRoot("IUTConfiguration", Namespace = null, IsNullable = false)]
    public class IUTConfiguration : MailRecipientsProvider
    {
        /// <summary>
        /// Both lists are created here so that code reading a fresh or deserialized configuration
        /// does not get null from LstOUs or LstUsersWildcards.
        /// </summary>
        public IUTConfiguration()
        {
            this.LstOUs = new List<string>();
            
            this.LstUsersWildcards = new List<string>();
        }

		/// <summary>
		/// Preferences for OU type.
		/// </summary>
		public List<string> LstOUs;

        /// <summary>
        /// The public field has no XmlElement attribute, so it is serialized under its field name;
        /// FillCTaskInfo hands this same list instance to CTaskInfo.lstUsersWildcards.
        /// </summary>
        public List<string> LstUsersWildcards;
        

		private bool useAgents;
		
		/// <summary>
		/// The value is stored under the "UseAgents" element; FillCTaskInfo copies no value from it
		/// into CTaskInfo.
		/// </summary>
		[XmlElement(ElementName = "UseAgents")]
		public bool UseAgents
		{
			get { return useAgents; }
			set { useAgents = value; }
		}

        #region Common configuration settings

        /// <summary>
        /// The switch works together with DayDeleteAccts, which FillCTaskInfo copies into
        /// nDayExpPeriodDeleteAccts.
        /// </summary>
        private bool deleteAccts;

        [XmlElement(ElementName = "DeleteAccts")]
        public bool DeleteAccts
        {
            get { return deleteAccts; }
            set { deleteAccts = value; }
        }

        private bool includeCompAccts;

        [XmlElement(ElementName = "IncludeCompAccts")]
        public bool IncludeCompAccts
        {
            get { return includeCompAccts; }
            set { includeCompAccts = value; }
        }

        /// <summary>
        /// This defaults to true while IncludeCompAccts defaults to false, so a configuration with
        /// neither element selects user accounts only.
        /// </summary>
        private bool includeUserAccts = true;

        [XmlElement(ElementName = "IncludeUserAccts")]
        public bool IncludeUserAccts
        {
            get { return includeUserAccts; }
            set { includeUserAccts = value; }
        }

        private bool moveToOU;

        [XmlElement(ElementName = "MoveToOU")]
        public bool MoveToOU
        {
            get { return moveToOU; }
            set { moveToOU = value; }
        }


        private bool filterByOU;

        [XmlElement(ElementName = "FilterByOU")]
        public bool FilterByOU
        {
            get { return filterByOU; }
            set { filterByOU = value; }
        }


        /// <summary>
        /// FillCTaskInfo overwrites this from the managed object's type before building the task,
        /// so the value stored in XML does not reach CTaskInfo.
        /// </summary>
        private bool isOU;

        [XmlElement(ElementName = "IsOU")]
        public bool IsOU
        {
            get { return isOU; }
            set { isOU = value; }
        }

        private bool filterByAccountName;

        [XmlElement(ElementName = "FilterByAccountName")]
        public bool FilterByAccountName
        {
            get { return filterByAccountName; }
            set { filterByAccountName = value;}
        }

        /// <summary>
        /// FillCTaskInfo also overwrites this from the managed object, then decodes it into
        /// CTaskInfo.strDomainName.
        /// </summary>
        private string domainName = String.Empty;

        [XmlElement(ElementName = "DomainName")]
        public string DomainName
        {
            get { return domainName; }
            set { domainName = value; }
        }


        #endregion

        /// <summary>
        /// If the XML element is missing, the value stays 360; the int has no range check, so zero
        /// or negative values pass through unchanged.
        /// </summary>
        private int dayDeleteAccts = 360;

        [XmlElement(ElementName = "DayDeleteAccts")]
        public int DayDeleteAccts
        {
            get { return dayDeleteAccts; }
            set { dayDeleteAccts = value; }
        }


        private int dayDisableAccts = 80;

        [XmlElement(ElementName = "DayDisableAccts")]
        public int DayDisableAccts
        {
            get { return dayDisableAccts; }
            set { dayDisableAccts = value; }
        }

        private bool disableAccounts;

        [XmlElement(ElementName = "DisableAccounts")]
        public bool DisableAccounts
        {
            get { return disableAccounts; }
            set { disableAccounts = value; }
        }

        #region Notification sending time setting

        /// <summary>
        /// These thresholds default to 30, 55, 40 and 120 when the XML omits them, and each is
        /// copied to a matching nDayExpPeriod* field of CTaskInfo.
        /// </summary>
        private int dayExpPeriod = 30;

        [XmlElement(ElementName = "DayExpPeriod")]
        public int DayExpPeriod
        {
            get { return dayExpPeriod; }
            set { dayExpPeriod = value; }
        }

        private int dayPasswAccts = 55;

        [XmlElement(ElementName = "DayPasswAccts")]
        public int DayPasswAccts
        {
            get { return dayPasswAccts; }
            set { dayPasswAccts = value; }
        }


        private int daySendToManags = 40;

        [XmlElement(ElementName = "DaySendToManags")]
        public int DaySendToManags
        {
            get { return daySendToManags; }
            set { daySendToManags = value; }
        }


        /// <summary>
        /// This is copied to CTaskInfo.strOU, next to MoveToOU and DayPeriodMoveTo.
        /// </summary>
        private string strOU = string.Empty;

        [XmlElement(ElementName = "StrOU")]
        public string StrOU
        {
            get { return strOU; }
            set { strOU = value; }
        }


        private int dayPeriodMoveTo = 120;

        [XmlElement(ElementName = "DayPeriodMoveTo")]
        public int DayPeriodMoveTo
        {
            get { return dayPeriodMoveTo; }
            set { dayPeriodMoveTo = value; }
        }


        #endregion.

        private bool sendNotifyManags;

        [XmlElement(ElementName = "SendNotifyManags")]
        public bool SendNotifyManags
        {
            get { return sendNotifyManags; }
            set { sendNotifyManags = value; }
        }
		
        private bool passwAccts;

        [XmlElement(ElementName = "PasswAccts")]
        public bool PasswAccts
        {
            get { return passwAccts; }
            set { passwAccts = value; }
        }
		
		
        private bool deleteTree;

        /// <summary>
        /// The XML element is "DelTree", not the property name, so stored files must use that
        /// element for the value to load.
        /// </summary>
        [XmlElement(ElementName = "DelTree")]
        public bool DeleteTree
        {
            get { return deleteTree; }
            set { deleteTree = value; }
        }


        private bool onceNotifyManager;

        [XmlElement(ElementName = "OnceNotifyManager")]
        public bool OnceNotifyManager
        {
            get { return onceNotifyManager; }
            set { onceNotifyManager = value; }
        }


        private bool isUseCsv;

        /// <summary>
        /// XML element names are case-sensitive, so only the lowercase-initial "isUseCSV" binds to
        /// this property.
        /// </summary>
        [XmlElement(ElementName = "isUseCSV")]
        public bool IsUseCSV
        {
            get { return isUseCsv; }
            set { isUseCsv = value; }
        }

    }
}
