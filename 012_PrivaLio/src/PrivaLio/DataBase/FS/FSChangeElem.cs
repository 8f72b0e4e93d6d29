/*
 * Describes one change to a file-system object: its type, its per-property details, and who made
 * it and when. hWhoChanged maps each person to the time of their change, and GetWhoChangedString
 * flattens that table into one display string, which ToString also uses. The copy constructor
 * builds new containers for the details list and the who table, so adding or removing entries in
 * the copy leaves the source untouched, while the detail objects themselves stay shared.
 */
using System;
using System.Text;
using System.Collections;

namespace PrivaLio.DataBase.FS
{
    [Serializable]
    
    public class FSChangeElem
    {
        public ChangeType ctChangeType;
        public EventType ctEventType = EventType.etSuccess;

        public string strObjectType;
        public string strObjectPath;  // without drive letter
        public string strObjectPath_Local;  // with drive letter
        public string strObjectGuid;

        public ArrayList arrDetails;

        public string SecurityDescriptor;
        public string DateCreated;
        public string WhenChanged;      // local time of a server
        public DateTime when;          // UTC

        public Hashtable hWhoChanged;   // HashTable: key = Person, value = when Changed (DateTime)

        public long ww_timespamp; 

        /// <summary>
        /// Creates the collections so the copy constructor and GetWhoChangedString can enumerate
        /// them; when starts at DateTime.MinValue.
        /// </summary>
        public FSChangeElem()
        {
            arrDetails = new ArrayList();
            when = DateTime.MinValue;
            hWhoChanged = new Hashtable();
            
        }

        /// <summary>
        /// fsce must not be null, and its arrDetails and hWhoChanged must not be null, because both
        /// are enumerated here.
        /// </summary>
        public FSChangeElem(FSChangeElem fsce)
        {
            ctChangeType = fsce.ctChangeType;
            
            strObjectType = fsce.strObjectType;
            strObjectPath = fsce.strObjectPath;
            strObjectPath_Local = fsce.strObjectPath_Local;
            strObjectGuid = fsce.strObjectGuid;
            
            SecurityDescriptor = fsce.SecurityDescriptor;

            // This is a new list holding the same elements. Adding to or removing from either list
            // does not affect the other, but a detail object changed in place shows up in both.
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
        }

        /// <summary>
        /// Plain-text dump of the fields, where WhoChanged uses the comma-separated form. An
        /// exception while formatting ends the dump with its message.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strb = new StringBuilder();

            try
            {
                strb.AppendLine("ctChangeType: " + ctChangeType);
                strb.AppendLine("etEventType: " + ctEventType);
                strb.AppendLine("DateCreated: " + DateCreated);
                strb.AppendLine("WhoChanged: " + GetWhoChangedString(true));
                strb.AppendLine("SecurityDescriptor: " + SecurityDescriptor);
                strb.AppendLine("strObjectGuid: " + strObjectGuid);
                strb.AppendLine("strObjectPath: " + strObjectPath);
                strb.AppendLine("strObjectPath_Local: " + strObjectPath_Local);
                strb.AppendLine("strObjectType: " + strObjectType);
                strb.AppendLine("when: " + when);
                strb.AppendLine("WhenChanged: " + WhenChanged);
                strb.AppendLine("ww_timespamp: " + ww_timespamp);
            }
            catch (Exception e)
            {
                strb.AppendLine(e.Message);
            }

            return strb.ToString();
        }

        /// <summary>
        /// Joins the keys of hWhoChanged in Hashtable enumeration order, which is not defined. With
        /// more than one person, each name is followed by its local change time. For example, two
        /// entries give "A (t1) , B (t2) " when bOmitHtmlTags is true, one person gives just the
        /// name, and an empty table gives an empty string.
        /// </summary>
        public string GetWhoChangedString(bool bOmitHtmlTags)
        {
            bool bWhen = false;
            if (hWhoChanged.Count > 1)
            {
                bWhen = true;
            }
            string strRetVal = string.Empty;
            string displayName = string.Empty;
            foreach (DictionaryEntry de in hWhoChanged)
            {
                displayName = de.Key.ToString();
                if (bWhen)
                {
                    // A value that is null or not a DateTime leaves the name without a time
                    // instead of throwing.
                    if (de.Value!=null && de.Value.GetType() == typeof(DateTime))
                    displayName += " (" + ((DateTime)de.Value).ToLocalTime().ToString() + ") ";
                }
                if (string.IsNullOrEmpty(strRetVal))
                {
                    strRetVal = displayName;
                }
                else
                {
                    // Plain text puts ", " between names, and HTML puts "<br>" between them.
                    if (bOmitHtmlTags)
                    {
                        strRetVal += ", " + displayName;
                    }
                    else
                    {
                        strRetVal += "<br>" + displayName;
                    }
                }
            }
            
            return strRetVal;
        }

        /// <summary>
        /// Uses the same rule as FSAccessElem: a case-insensitive backslash-plus-serverName prefix
        /// and the character after it are cut off, and any other input comes back unchanged.
        /// </summary>
        public string GetPathWithoutServerName(string fullPath, string serverName)
        {
            if (!string.IsNullOrEmpty(serverName))
            {
                if (!string.IsNullOrEmpty(fullPath) &&
                    fullPath.StartsWith("\\" + serverName, StringComparison.OrdinalIgnoreCase))
                {
                    return fullPath.Substring(serverName.Length + 1 + 1);
                }
                else
                {
                    return fullPath;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(fullPath))
                {
                    return fullPath;
                }
                else
                {
                    return fullPath;
                }
            }
        }
    }
}
