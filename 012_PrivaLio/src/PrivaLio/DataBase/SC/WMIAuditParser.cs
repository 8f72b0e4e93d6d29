/*
 * Parses a '|' separated audit string in the constructor and exposes the result through AuditType,
 * LinkTo and hAuditWho. A string without '|' is read as a key:value pair and stored in hAuditWho.
 * A string with '|' takes its audit type from the second field and, when there are exactly three
 * fields, a link target from the third. SetChangeValue later switches the object to
 * per-change-type keys, which GetKeyByChangeType reads back, so SetChangeValue has to run first.
 */
using System;
using System.Collections;

namespace PrivaLio.DataBase.SC
{
    [Serializable]
    public class WMIAuditParser
    {
        public WMIAuditType AuditType;
        public string LinkTo = string.Empty;
        /// <summary>
        /// Keyed by ChangeType; it is filled by SetChangeValue and read by GetKeyByChangeType.
        /// </summary>
        private Hashtable ChangesKeys = new Hashtable();

        private string m_auditString = string.Empty;

        public Hashtable hAuditWho = new Hashtable();

        public WMIAuditParser(string AuditString)
        {
            m_auditString = AuditString;
            ParserWMIScmKeyType();
        }

        /// <summary>
        /// Any exception, such as a pair string without ':' or a null input, is swallowed and
        /// leaves the fields unchanged.
        /// </summary>
        private void ParserWMIScmKeyType()
        {
            try
            {
                string[] parserAudit = m_auditString.Split('|');
                if (parserAudit.Length == 1)
                {
                    string[] keywho = m_auditString.Split(':');
                    // Only the first two ':' parts are used, so "a:b:c" stores key a with value b.
                    hAuditWho[keywho[0]] = keywho[1];
                }
                else if (parserAudit.Length == 0)
                    return;
                else
                {
                    // The first field is not read here, and the type match ignores case. For
                    // example, "x|registry|target" gives Registry and then LinkRegistry, because
                    // LinkTo is not blank.
                    AuditType = GetKeyType(parserAudit[1]);
                    // With two fields, or with four or more, LinkTo stays empty.
                    if (parserAudit.Length == 3)
                    {
                        LinkTo = parserAudit[2];
                        if (AuditType == WMIAuditType.Registry)
                        {
                            if (!string.IsNullOrEmpty(LinkTo.Trim()))
                                AuditType = WMIAuditType.LinkRegistry;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                e.ToString();
            }          
        }

        /// <summary>
        /// AuditType is switched before the input is checked, so even a rejected string leaves it
        /// as LinkRegistryByChangesType. The trimmed input must split into exactly two '|' fields,
        /// and the trimmed second field becomes the key for ct, replacing any earlier one; for
        /// example, " x | KeyA " stores KeyA.
        /// </summary>
        public void SetChangeValue(ChangeType ct, string KeysString)
        {
            AuditType = WMIAuditType.LinkRegistryByChangesType;
            string[] arrVal = KeysString.Trim().Split('|');
            if (arrVal.Length != 2)
                return;
            if (ChangesKeys.ContainsKey(ct))
                ChangesKeys[ct] = arrVal[1].Trim();
            else
                ChangesKeys.Add(ct, arrVal[1].Trim());
        }

        /// <summary>
        /// Returns an empty string unless SetChangeValue has switched the mode and stored a key for
        /// ct.
        /// </summary>
        public string GetKeyByChangeType(ChangeType ct)
        {
            string Key = string.Empty;
            try
            {
                if (AuditType == WMIAuditType.LinkRegistryByChangesType)
                    if (ChangesKeys.ContainsKey(ct))
                        Key = ChangesKeys[ct].ToString();                                 
            }
            catch (System.Exception) { }
            return Key;
        }

        /// <summary>
        /// The match ignores case, and any unknown name maps to WMIAuditType.None.
        /// </summary>
        private WMIAuditType GetKeyType(string stype)
        {
            WMIAuditType rAudit = WMIAuditType.None;
            switch (stype.ToUpper())
            {
                case "REGISTRY":
                    rAudit = WMIAuditType.Registry;
                    break;
                case "LOCALUSERSGROUPS":
                    rAudit = WMIAuditType.LUG;
                    break;
                case "MSIINSTALLER":
                    rAudit = WMIAuditType.MSIInstaller;
                    break;
                case "PLUGNPLAY":
                    rAudit = WMIAuditType.PlugPlay;
                    break;
                case "SCHEDULEDTASKS":
                    rAudit = WMIAuditType.ScheduledTasks;
                    break;
                case "SERVICECM":
                    rAudit = WMIAuditType.ServiceCM;
                    break;
                default:
                    break;
            }
            return rAudit;
        }
    }
}
