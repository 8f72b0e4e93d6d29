/*
 * Holds one reported change to a resource. The change type, server, path and event code are fixed
 * at construction, while the time, author, auxiliary value, admin flag and property list can be
 * filled in later. Equality uses the path, type, server, time, event code and author. The hash
 * uses only the fixed fields, so it is unaffected by later SetExProps calls.
 */
using System;
using System.Collections.Generic;

namespace PrivaLio.DataBase.SP
{
    public class ReportString
    {
        private readonly ChangeType type;
        private readonly string server;
        private readonly string resourcePath;
        private readonly int eventType;
        /// <summary>
        /// Properties returns this list itself, never a copy, so callers add entries to it
        /// directly.
        /// </summary>
        private readonly List<ReportProperty> lstProperties = new List<ReportProperty>();
        private string strWho;
        /// <summary>
        /// DateTime.MinValue means the time is not set, and GetWhen turns it into an empty string.
        /// </summary>
        private DateTime when = DateTime.MinValue;
        private bool bAdmin = false;
        private int auxilary = 0;

        public ReportString(ChangeType type, string server, string resourcePath, int eventType)
        {
            this.type = type;
            // Null server and path become empty strings, so Equals and GetHashCode never work on
            // null.
            this.server = server ?? string.Empty;
            this.resourcePath = resourcePath ?? string.Empty;
            this.eventType = eventType;
        }

        public int EventType { get { return eventType; } }
        public ChangeType Type { get { return type; } }
        public string Server { get { return server; } }
        public string ResourcePath { get { return resourcePath; } }
        public List<ReportProperty> Properties { get { return lstProperties; } }
        public DateTime When { get { return when; } set { when = value; } }
        /// <summary>
        /// strWho stays null until SetExProps runs, so an unset author and an empty author compare
        /// equal.
        /// </summary>
        public string Who { get { return strWho ?? string.Empty;  } }
        public int Aux { get { return auxilary; } set { auxilary = value; } }
        public bool Admin { get { return bAdmin; } set { bAdmin = value; } }

        public string GetWhen()
        {
            return when != DateTime.MinValue ? when.ToString() : string.Empty;
        }
        public void SetExProps(DateTime when, string who)
        {
            this.when = when;
            this.strWho = who ?? string.Empty;
        }

        #region Expensive
        /// <summary>
        /// Required overriding. Compares on basis of ResourcePath, type, server, time, event type and author
        /// </summary>
        public override bool Equals(object obj)
        {
            ReportString other = obj as ReportString;
            if (other == null)
                return false;

            // Aux, Admin and the property list are not compared, so reports that differ only in
            // them are equal.
            return ResourcePath == other.ResourcePath
                && Type == other.Type
                && Server == other.Server
                && When == other.When
                && EventType == other.EventType
                && Who == other.Who;
        }

        public override int GetHashCode()
        {
            // When and Who are left out of the hash, which stays consistent because equal
            // instances always match on these four fields.
            return ResourcePath.GetHashCode() ^ Server.GetHashCode()
                    ^ Type.GetHashCode() ^ EventType;
        }
        #endregion

        public static void TraceChanges(IEnumerable<ReportString> changes)
        {
        }

        public ReportString Clone()
        {
            ReportString copy = new ReportString(type, server, resourcePath, EventType);
            // The copy gets its own list with the same entries, so adding to or removing from one
            // list leaves the other unchanged.
            copy.lstProperties.AddRange(lstProperties);
            copy.when = when;
            copy.strWho = strWho;
            copy.auxilary = auxilary;
            copy.bAdmin = bAdmin;
            return copy;
        }
    }
}
