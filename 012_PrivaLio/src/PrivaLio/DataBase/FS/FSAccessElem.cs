/*
 * Holds one file-system access record and renders it as text. The access times are the keys of
 * hWhenChanged, and the three timestamp methods each copy those keys, sort them and join or return
 * them, so the Hashtable's own order never reaches the output. ToString builds a plain-text dump
 * that takes its time line from GetWhenAccessedString(true). GetPathWithoutServerName uses no
 * instance state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PrivaLio.DataBase.FS
{
    [Serializable]
    public class FSAccessElem
    {
        public EventType etEventType;
        public string strObjectType;
        public string strObjectPath;	// without drive letter
        public string strObjectPath_Local;	// with drive letter
        public string strObjectGuid;
        public ArrayList arrDetails;
        public string WhoChanged;
        /// <summary>
        /// The methods here read only the keys and cast them to DateTime; the values are never
        /// read.
        /// </summary>
        public Hashtable hWhenChanged;
        public long countEvents;

        /// <summary>
        /// Creates both collections so the timestamp methods can enumerate them without null
        /// checks; the string fields stay null until assigned.
        /// </summary>
        public FSAccessElem()
        {
            arrDetails = new ArrayList();
            hWhenChanged = new Hashtable();
        }

        public override string ToString()
        {
            StringBuilder strb = new StringBuilder();

            // An exception while formatting is written into the output as its message instead of
            // being thrown, so the dump may stop part way.
            try
            {
                strb.AppendLine("countEvents: " + countEvents);
                strb.AppendLine("etEventType: " + etEventType);
                strb.AppendLine("when: " + GetWhenAccessedString(true));
                strb.AppendLine("strObjectGuid: " + strObjectGuid);
                strb.AppendLine("strObjectPath: " + strObjectPath);
                strb.AppendLine("strObjectPath_Local: " + strObjectPath_Local);
                strb.AppendLine("strObjectType: " + strObjectType);
                strb.AppendLine("WhoChanged: " + WhoChanged);
            }
            catch (Exception e)
            {
                strb.AppendLine(e.Message);
            }

            return strb.ToString();
        }

        /// <summary>
        /// Returns a new list sorted in ascending order, which is empty when there are no
        /// timestamps.
        /// </summary>
        public List<DateTime> GetWhenAccessedList()
        {
            List<DateTime> lstRet = new List<DateTime>();

            foreach (DictionaryEntry de in hWhenChanged)
            {
                lstRet.Add((DateTime)de.Key);
            }

            lstRet.Sort();
            return lstRet;
        }

        /// <summary>
        /// Joins the sorted timestamps in local time. The separator is ", " when bOmitHtmlTags is
        /// true and "&lt;br&gt;" otherwise, and an empty table gives an empty string.
        /// </summary>
        public string GetWhenAccessedString(bool bOmitHtmlTags)
        {
            string retVal = String.Empty;

            ArrayList timestamps = new ArrayList();
            foreach (DictionaryEntry de in hWhenChanged)
            {
                timestamps.Add(de.Key);
            }
            timestamps.Sort();

            for (int i = 0; i < timestamps.Count; i++)
            {
                // A failed cast or conversion drops only that timestamp, and the others are still
                // joined.
                try
                {
                    DateTime tstamp = (DateTime)timestamps[i];
                    string s = tstamp.ToLocalTime().ToString();
                    // The first timestamp that formats starts the string, and each later one is
                    // added after a separator.
                    if (String.IsNullOrEmpty(retVal))
                    {
                        retVal = s;
                    }
                    else
                    {
                        if (bOmitHtmlTags)
                        {
                            retVal += ", " + s;
                        }
                        else
                        {
                            retVal += "<br>" + s;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }

            // In HTML mode every ", " left in the result also becomes "<br>", including any that
            // appears inside a formatted date.
            if (!bOmitHtmlTags)
            {
                retVal = retVal.Replace(", ", "<br>");
            }

            return retVal;
        }

        /// <summary>
        /// Sorts and joins the same way as the HTML mode of GetWhenAccessedString, but formats each
        /// DateTime as stored, with no ToLocalTime call, and always separates entries with
        /// "&lt;br&gt;".
        /// </summary>
        public string GetWhenAccessedStringUTC()
        {
            string retVal = String.Empty;

            ArrayList timestamps = new ArrayList();
            foreach (DictionaryEntry de in hWhenChanged)
            {
                timestamps.Add(de.Key);
            }
            timestamps.Sort();

            for (int i = 0; i < timestamps.Count; i++)
            {
                try
                {
                    DateTime tstamp = (DateTime)timestamps[i];
                    string s = tstamp.ToString();
                    if (String.IsNullOrEmpty(retVal))
                    {
                        retVal = s;
                    }
                    else
                    {
                        retVal += "<br>" + s;
                    }
                }
                catch (System.Exception)
                {
                }
            }

            retVal = retVal.Replace(", ", "<br>");

            return retVal;
        }

        /// <summary>
        /// If fullPath starts with a backslash followed by serverName, compared case-insensitively,
        /// the method cuts 1 + name length + 1 characters. For example, \SRV\share\a.txt with srv
        /// loses 5 characters and gives share\a.txt. In every other case, including an empty
        /// serverName, fullPath is returned unchanged.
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
