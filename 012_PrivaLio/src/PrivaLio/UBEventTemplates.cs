/*
 * Collects the application's resource strings whose keys begin with the directory template prefix
 * and end in an event number, storing each one under that number when constructed. The indexer
 * then looks a template up by event ID. Failures while loading or looking up are logged as trace
 * warnings rather than thrown.
 */
namespace PrivaLio
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Collections;
    using System.Collections.Generic;
    using System.Resources;
    public class UBEventTemplates
    {
        public static readonly string adevtPathTemplate = "__PATH_TEMPLATE_";
        public static readonly string adevtDirTemplate = "_PATH_TEMPLATE_";
        
        // single string template
        SortedDictionary<int, string> templates = new SortedDictionary<int, string>();

        /// <summary>
        /// constructor
        /// </summary>
        public UBEventTemplates()
        {
            try
            {
                ResourceManager resmgr= PrivaLio.Properties.Resources.ResourceManager;

                // The two true arguments create the set if needed and fall back to parent cultures
                // when the current culture has no resources.
                ResourceSet currentSet = resmgr.GetResourceSet(CultureInfo.CurrentCulture, true, true);
                foreach (DictionaryEntry entry in currentSet)
                {
                    string key = string.Empty;
                    int eventID = 0;
                    try
                    {
                        key = entry.Key.ToString();
                        // The suffix after the prefix must be at least four characters and parse
                        // as an int: "_PATH_TEMPLATE_1001" gives 1001, while "_PATH_TEMPLATE_12"
                        // is skipped.
                        if (key.StartsWith(adevtDirTemplate) && key.Length >= adevtDirTemplate.Length + 4 &&
                            int.TryParse(key.Substring(adevtDirTemplate.Length), out eventID))
                        {
                            // Assignment overwrites, so "_PATH_TEMPLATE_0042" and
                            // "_PATH_TEMPLATE_42" both map to 42, and whichever comes later wins.
                            templates[eventID] = entry.Value.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Don't parse template " + eventID + " entryname=" + key + Environment.NewLine + ex.ToString());
                        
                    }
                }
            }
            catch (Exception exx)
            {
                Trace.TraceWarning("UBEventTemplates : Cannot parse templates: " + exx.ToString());
            }
        }

        /// <summary>
        /// Get Template by event ID
        /// </summary>
        /// <param name="eventID"></param>
        /// <returns>Template string or empty string</returns>
        public string this[int eventID]
        {
            get
            {
                try
                {
                    // An unknown ID throws a KeyNotFoundException, which is caught below and
                    // turned into an empty string.
                    return templates[eventID];
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("UBEventTemplate don't find a template for eventID " + eventID +
                        Environment.NewLine + ex.ToString());
                    return string.Empty;
                }
            }
        }
    }
}
