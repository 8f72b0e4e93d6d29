/*
 * Describes one change with its details, security descriptor, audit data and who made it.
 * hWhoChanged maps each person to a change time, and hWhoSidName is a second table of keys and
 * names. PrepareWhoChanged prunes a who table against such a name table. GetWhoChangedString then
 * joins the who table into a " | " separated string, with names normalised by GetUnDuplicatePerson
 * and GetActualUserName. The copy constructor builds fresh containers so that edits to the copy's
 * tables and details list do not reach the source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;


namespace PrivaLio.DataBase.SC
{
    [Serializable]
    public class SCChangeElem
    {
        public ChangeType ctChangeType;

        public string strObjectType;
        public string strObjectPath;  // without drive letter
        public string strObjectPath_Local;  // with drive letter

        public ArrayList arrDetails;

        public string SecurityDescriptor;

        public string auditWho;

        public string WhenChanged;      // local time of a server
        public DateTime when;          // UTC

        public Hashtable hWhoChanged;   // HashTable: key = Person, value = when Changed (DateTime)
        public Hashtable hWhoSidName;

        public long ww_timespamp; 

        public WMIAuditParser Audit;
        public WMISCMValueType MultuValue;

        /// <summary>
        /// Creates all three collections so the copy constructor and the who methods can enumerate
        /// them without null checks; Audit and MultuValue stay null.
        /// </summary>
        public SCChangeElem()
        {
            arrDetails = new ArrayList();
            when = DateTime.MinValue;
            hWhoChanged = new Hashtable();
            hWhoSidName = new Hashtable();
        }

        /// <summary>
        /// fsce must not be null, and its arrDetails, hWhoChanged and hWhoSidName must not be null
        /// either. Only the containers are new; the detail objects, keys and values are the same
        /// ones the source holds.
        /// </summary>
        public SCChangeElem(SCChangeElem fsce)
        {
            ctChangeType = fsce.ctChangeType;
            
            strObjectType = fsce.strObjectType;
            strObjectPath = fsce.strObjectPath;
            strObjectPath_Local = fsce.strObjectPath_Local;
            
            SecurityDescriptor = fsce.SecurityDescriptor;
            auditWho = fsce.auditWho;

            arrDetails = new ArrayList();
            foreach (var detail in fsce.arrDetails)
                arrDetails.Add(detail);

            WhenChanged = fsce.WhenChanged;
            when = fsce.when;

            ww_timespamp = fsce.ww_timespamp;

            // construct a whole new ~hWhoChanged~ container
            hWhoChanged = new Hashtable();
            foreach (DictionaryEntry de in fsce.hWhoChanged)
                hWhoChanged[de.Key] = de.Value;

            // construct a whole new ~hWhoSidName~ container
            hWhoSidName = new Hashtable();
            foreach (DictionaryEntry de in fsce.hWhoSidName)
                hWhoSidName[de.Key] = de.Value;
        }

        /// <summary>
        /// With more than one person listed, each name gets its local change time in parentheses,
        /// and because that cast is unchecked every value must then be a DateTime. On any exception
        /// the error is traced and the string built so far is returned, so a bad value on the
        /// second enumerated entry returns only the first name.
        /// </summary>
        public string GetWhoChangedString()
        {
            bool bWhen = false;
            if (hWhoChanged.Count > 1) bWhen = true; 
            string strRetVal = string.Empty;
            
            try
            {
                string displayName = string.Empty;
                foreach (DictionaryEntry de in hWhoChanged)
                {
                    displayName = de.Key.ToString();
                    // The current key always matches at least itself ignoring case, so the raw key
                    // is always replaced by a formatted name; for example, dom\jSMITH becomes
                    // DOM\Jsmith.
                    GetUnDuplicatePerson(hWhoChanged, ref displayName);
                    if (bWhen)
                        displayName += " (" + ((DateTime)de.Value).ToLocalTime().ToString() + ") ";
                    
                    if (string.IsNullOrEmpty(strRetVal))
                    {
                        strRetVal = displayName;
                    }
                    else
                    {
                        strRetVal += " | " + displayName;                        
                    }
                }
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.TraceInformation(e.ToString());
            }

            return strRetVal;
        }

        /// <summary>
        /// Removes from hwho every key that equals, case-sensitively, any value in hSidName; the
        /// keys of hSidName are not compared. Nothing happens unless hwho has at least two entries
        /// and hSidName at least one. For example, hwho {X: t1, DOM\ann: t2} with hSidName {X:
        /// DOM\ann} leaves hwho as {X: t1}. The method works on the tables passed in, not on this
        /// instance's fields.
        /// </summary>
        public void PrepareWhoChanged(Hashtable hwho, Hashtable hSidName)
        {
            try
            {
                if (hwho.Count > 1 && hSidName.Count > 0)
                {
                    for (int i = hwho.Count - 1; i > -1; i--)
                    {
                        // Enumerating a copy lets Remove change hwho without breaking the running
                        // enumeration.
                        foreach (DictionaryEntry deSid in new Hashtable(hwho))
                        {
                            string rSid = deSid.Key.ToString();
                            foreach (DictionaryEntry deSidName in hSidName)
                            {
                                string rName = deSidName.Value.ToString();
                                string rID = deSidName.Key.ToString();
                                if (rSid.Equals(rName))
                                    hwho.Remove(rSid);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // A null value in hSidName, for example, ends the pruning early, and the error is
                // traced rather than thrown.
                System.Diagnostics.Trace.TraceInformation(e.ToString());
            }
        }

        /// <summary>
        /// Looks for a key equal to searchPerson ignoring case and, if one is found, replaces
        /// searchPerson with that key formatted by GetActualUserName; otherwise searchPerson is
        /// left as it was. Every key must be a string, because the loop casts each one.
        /// </summary>
        public static void GetUnDuplicatePerson(Hashtable whowhenHash, ref string searchPerson)
        {
            string strwho ;
            foreach (string who in whowhenHash.Keys)
            {
                strwho = who;
                if (searchPerson.Equals(strwho, StringComparison.OrdinalIgnoreCase))
                {
                    searchPerson = GetActualUserName(strwho);
                    break;
                }
            }
            
        }

        /// <summary>
        /// Formats a user name. With one backslash, the part before it is upper-cased, and the part
        /// after it gets an upper-case first letter and a lower-case rest, so dom\jSMITH becomes
        /// DOM\Jsmith. Without a backslash only the capitalisation applies, so jOHN becomes John,
        /// and a name of at most one character is simply upper-cased.
        /// </summary>
        internal static string GetActualUserName(string strWho)
        {
            string finalUppName =  string.Empty;
            string firstname = string.Empty;
            string secondname = string.Empty;
            string[] arrdomains = null;
            if (strWho.Length > 1)
            {
                if (strWho.Contains("\\"))
                {
                    arrdomains = strWho.Split("\\".ToCharArray());
                    if (arrdomains.Length == 2)
                    {
                        secondname = arrdomains[0];
                        firstname = arrdomains[1];
                    }
                    secondname = secondname.ToUpper();
                    firstname = firstname[0].ToString().ToUpper() + firstname.Substring(1).ToLower();
                    firstname = secondname + "\\" + firstname;
                }
                else
                    firstname = strWho[0].ToString().ToUpper() + strWho.Substring(1).ToLower();
            }
            else
                firstname = strWho.ToUpper();
            return firstname;
        }

        /// <summary>
        /// Unlike the FS version, this only checks that the server name appears somewhere in the
        /// path, and returns empty on a mismatch or when nothing follows the name. The path is cut
        /// after the server name and one separator, and the rest is unescaped.
        /// </summary>
        public string GetPathWithoutServerName(string fullPath, string serverName)
        {
            if (!string.IsNullOrEmpty(serverName))
            {
                // The length test makes sure at least one character follows the name, so the cut
                // below stays in range. The search is ordinal and therefore case-sensitive. For
                // example, HOST\Svc\Name with HOST cuts at 0 + 4 + 1 = 5 and passes Svc\Name on
                // for unescaping.
                if (!string.IsNullOrEmpty(fullPath) && fullPath.Contains(serverName) && fullPath.Length > fullPath.IndexOf(serverName, StringComparison.Ordinal) + serverName.Length)
                {
                    return AD_Utils.UnescapeString(fullPath.Substring(fullPath.IndexOf(serverName, StringComparison.Ordinal) + serverName.Length + 1));
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                // With no server name the path is returned as it is, and a null or empty path
                // gives an empty string.
                if (!string.IsNullOrEmpty(fullPath))
                {
                    return fullPath;
                }
                else
                {
                    return String.Empty;
                }
            }
        }
    }
}
