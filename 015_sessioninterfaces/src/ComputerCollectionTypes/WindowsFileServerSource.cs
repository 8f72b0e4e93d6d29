/*
 * Describes a file server to audit, either with all of its shares or with a chosen set of them.
 * Share paths are stored as tails with the "\\server" prefix removed, so AddUncPath needs
 * ServerName set first. GetUncPaths and GetUncPathsExt rebuild full paths by prefixing the current
 * server name. Validation needs a non-blank server name and, when not auditing all shares, at
 * least one share. Equality looks only at the server name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrivaLio;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public class WindowsFileServerSource : SharedObjectSource
    {
        protected string serverName = string.Empty;
        /// <summary>
        /// True by default; the (server, path) constructor turns it off because it names a specific
        /// share.
        /// </summary>
        protected bool   auditAllShares = true;
        protected List<string> uncPathTails = new List<string>();

        public WindowsFileServerSource() { }

        public WindowsFileServerSource(WindowsFileServerSource wfss)
        {
            serverName     = wfss.ServerName;
            auditAllShares = wfss.auditAllShares;
            // The list is copied so the two instances do not share share entries.
            uncPathTails   = new List<string>(wfss.UncPathTails);
        }

        public WindowsFileServerSource(string serverName, string uncPath)
        {
            this.serverName = serverName;
            auditAllShares  = false;
            // Throws if serverName is null or empty, or if uncPath does not start with "\\" plus
            // serverName.
            AddUncPath(uncPath);
        }

        public override bool Validate(out string str)
        {
            str = string.Empty;

            // A whitespace-only name counts as empty.
            if ((serverName == null) || (serverName.Trim() == string.Empty))
            {
                str = "Server name is empty";
                return false;
            }

            if (!auditAllShares && (uncPathTails.Count == 0))
            {
                str = "At least one share should be selected in server properties if 'audit all shares' is off.";
                return false;
            }

            return true;
        }

        public override object Clone()
        {
            // MemberwiseClone would share the tail list, so the clone gets its own copy and
            // editing its shares leaves the original unchanged.
            var src = (WindowsFileServerSource)MemberwiseClone();
            src.UncPathTails = new List<string>(uncPathTails);
            return src;
        }

        public override string ToStringEx()
        {
            string info = null;
            if (auditAllShares)
            {
                info = string.Format("{0} - All shares", serverName);
            }
            else
            {
                // The count comes from GetUncPathsExt. Server "fs1" with two tails gives "fs1 - 2
                // shares", and an empty server name gives 0.
                info = string.Format("{0} - {1} shares", serverName, GetUncPathsExt().Count);
            }
            return info;
        }

        public override string SourceTypeName
        {
            get { return string.Empty; }
        }

        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        public bool AuditAllShares
        {
            get { return auditAllShares; }
            set { auditAllShares = value; }
        }

        /// <summary>
        /// When auditing all shares, returns only "\\server" and ignores the tails; otherwise
        /// returns one path per tail. Server "fs1" with tail "\docs" gives "\\fs1\docs".
        /// </summary>
        public List<string> GetUncPathsExt()
        {
            var paths = new List<string>();
            if (string.IsNullOrEmpty(serverName))
            {
                return paths;
            }

            if (!auditAllShares)
            {
                foreach (string tail in uncPathTails)
                {
                    paths.Add(@"\\" + serverName + tail);
                }
            }
            else
            {
                paths.Add(@"\\" + serverName);
            }

            return paths;
        }

        /// <summary>
        /// Unlike GetUncPathsExt, this always builds from the tails, whatever AuditAllShares is set
        /// to.
        /// </summary>
        public List<string> GetUncPaths()
        {
            var paths = new List<string>();
            if (string.IsNullOrEmpty(serverName))
            {
                return paths;
            }

            foreach (string tail in uncPathTails)
            {
                paths.Add(@"\\" + serverName + tail);
            }

            return paths;
        }

        public List<string> UncPathTails
        {
            // Returns the live list, so callers can change it directly; the setter replaces the
            // reference.
            get { return uncPathTails; }
            set { uncPathTails = value; }
        }

        public void AddUncPath(string userInput)
        {
            if (string.IsNullOrEmpty(serverName))
            {
                throw new InvalidOperationException("Server not set");
            }

            // StartsWith is case-sensitive here, so "\\FS1\docs" is rejected when the server is
            // "fs1". Duplicate tails are not checked for.
            if (string.IsNullOrEmpty(userInput) || !userInput.StartsWith(@"\\" + serverName))
            {
                throw new ArgumentException("Some problems with the path");
            }

            //Remove the prefix that is the same for all paths.
            uncPathTails.Add(userInput.Replace(@"\\" + serverName, string.Empty));
        }

        /// <summary>
        /// Stops at the first invalid path, and paths added before it stay in the list.
        /// </summary>
        public void AddUncPath(List<string> userInput)
        {
            foreach (string path in userInput)
            {
                AddUncPath(path);
            }
        }

        public void RemoveUncPath(string userInput)
        {
            if (string.IsNullOrEmpty(serverName))
            {
                throw new InvalidOperationException("Server not set");
            }

            if (string.IsNullOrEmpty(userInput) || !userInput.StartsWith(@"\\" + serverName))
            {
                throw new ArgumentException("Some problems with the path");
            }

            // Removes only the first matching tail and does nothing if there is none.
            uncPathTails.Remove(userInput.Replace(@"\\" + serverName, string.Empty));
        }

        public override bool Equals(object other)
        {
            // Types must match exactly, so a subclass instance is never equal. The server name is
            // compared ordinally, and shares and AuditAllShares are ignored.
            if ((other != null) && (other.GetType() == GetType()))
                return string.Equals(serverName, ((WindowsFileServerSource)other).ServerName);
            return false;

        }
    }


}
