/*
 * Holds one user account's data as public fields: names, flags, logon and password times, action
 * flags and error texts. The class is marked serializable, so its instances can be serialized.
 */
using System;
using System.Collections;

using System.DirectoryServices;
using System.DirectoryServices.Protocols;

namespace IUTLib.ADInactUserTracker
{
    #region Structures and Enumerators
    [Serializable]
    public class SUserInfo
    {
        public string Path;
        public string sUsername;
        public string sAMAccountName;
        public sAMAccountType AccType;
        public string sEmail;
        public int nFlags;
        public long nlastLogon;
        public DateTime whenCreated;
        public string sDCName;
        public bool bNDisable;
        public string sError;
        public string sManagerName;
        public bool bNPasswAccts;
        public bool bNSendNotifyToManags;
        public bool bNDeleteAccts;
        public bool bNMoveToOU;
        public string sErrorDel;
        public string sErrorPassw;
        public string sErrorMoveToOU;
        public string newPassword;
        public string userOutReportInfo;
        public long PasswordLastSet;
        public bool Enabled;
        public string Sid;
        public Hashtable Props;
        /// <summary>
        /// dump the object username and days inactive
        /// </summary>
        public override string ToString()
        {
            // Joins sUsername, sAMAccountName and the day count from
            // CInactiveAccFinder.GetDaysInActive(nlastLogon), with a LoadString separator before
            // each of the last two.
            return sUsername + EmbeddedResources.LoadString(-1758950347) + sAMAccountName + EmbeddedResources.LoadString(-1758950387) + CInactiveAccFinder.GetDaysInActive(nlastLogon);
        }
    }
    #endregion
}
