using System;
using System.Collections.Generic;
using PrivaLio.DataBase;

namespace PrivaLio.EventLogWriters
{
    /// <summary>
    /// General Category events structure
    /// </summary>
    public class GeneralCategoryEventInfo: EllaVanEventLogInfo
    {
        /// <summary>
        /// Runs the other constructor first, so the user name it computes is replaced by the one
        /// passed in.
        /// </summary>
        public GeneralCategoryEventInfo(string MOname, string userNameUnderRunAs):this (MOname) 
        {
            UserNameUnderRunAs = userNameUnderRunAs;
        }

        public string ErrorMessageText = string.Empty;
        public string UserNameUnderRunAs = string.Empty;
        public string ErrorLocation = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:GeneralCategoryEventInfo"/> class.
        /// </summary>
        /// <param name="MOname">Management object identifier.</param>
        public GeneralCategoryEventInfo(string MOname)
        {
            this.ManagedObject = MOname;
            this.WhereDetected = AD_Utils.GetServer();
            try
            {
                this.UserNameUnderRunAs = Environment.UserDomainName+"\\"+Environment.UserName;
            }
            catch
            {
                this.UserNameUnderRunAs = "N/A";
            }
        }
    }

    /// <summary>
    /// EllaVan Event Log Audit info.
    /// </summary>
    public class EllaVanEventLogAuditInfo : EllaVanEventLogInfo
    {
        public PrivaLio.DataBase.EventLogChangeType ChangeType;
        public DateTime TimeDetected;
        public DateTime TimeChanged;
        public string WhoChanged;
        public string ObjectType;
        public string ObjectPath;
        public string WhereChanged;
        public string InternalObjectName;
        public List<string> Details;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:EllaVanEventLogAuditInfo"/> class.
        /// </summary>
        public EllaVanEventLogAuditInfo()
        {
            // MinValue means "not set"; the writer replaces it with a date SQL can store.
            TimeDetected = DateTime.MinValue;
            TimeChanged = DateTime.MinValue;
            Details = new List<string>();
        }
    }
}
