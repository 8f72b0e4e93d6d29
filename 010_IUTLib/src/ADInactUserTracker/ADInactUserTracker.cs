/*
 * Declares plain data for the tracker: a domain controller name paired with its error text, and
 * fixed numeric values for account types and account-control flags.
 */
using System.Windows.Forms;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using sessioninterfaces;

namespace IUTLib.ADInactUserTracker
{
    public struct SFailedDCInfo
    {
        public string sDCName;
        public string sError;
    }

    public enum sAMAccountType
    {
        User = 0x30000000,
        Computer = 0x30000001,
        None = 0x00000000
    }
}

namespace IUTLib
{
    public enum ADObjectFlags
    {
        UF_ACCOUNTDISABLE = 0x0002,
        UF_DONT_EXPIRE_PASSWD = 0x10000
    }
}
