using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace PrivaLio
{
    /// <summary>
    /// Looks for a newer version of the product. The update server's address is the UpdateUrl
    /// value of the product's registry key; with none set no update is found. The server answers
    /// "UpdateUrl?product=code&amp;version=current" with
    /// &lt;update&gt;&lt;version/&gt;&lt;date/&gt;&lt;url/&gt;&lt;comment/&gt;...&lt;notes/&gt;&lt;/update&gt;.
    /// CheckUpdates (on by default) and NeverRemind (a version the user chose to skip) are kept
    /// in the same key.
    /// </summary>
    public class Updater
    {
        private string m_title = string.Empty;
        private string m_code = string.Empty;
        private string m_version = string.Empty;
        private string m_regKey = string.Empty;
        private bool m_bShowGUI;
        private Form m_owner;

        public bool IgnoreNeverRemind;
        public bool IsSupportExpired;

        public string Url { get; private set; }
        public string Date { get; private set; }
        public string Version { get; private set; }
        public object[] Comments { get; private set; }
        public string UpgrateNotes { get; private set; }

        public Updater()
        {
        }

        public Updater(bool showGUI, Form owner)
        {
            m_bShowGUI = showGUI;
            m_owner = owner;
        }

        public Updater(string title, string code, string version, string regKey)
            : this(title, code, version, regKey, true, null)
        {
        }

        public Updater(string title, string code, string version, string regKey, bool showGUI, Form owner)
        {
            m_title = title;
            m_code = code;
            m_version = version;
            m_regKey = regKey;
            m_bShowGUI = showGUI;
            m_owner = owner;
        }

        /// <summary>
        /// The check at program start: when automatic checks are on, or force is set, a newer
        /// version is offered. Support that has ended is noted from the licence.
        /// </summary>
        public void StartUpdate(LicenseHelper lh, bool force)
        {
            if (lh != null && lh.bIsSupportExpire && DateTime.Now > lh.licenseSupportExpired)
                IsSupportExpired = true;
            if (force || IsUpdateOn(m_regKey))
            {
                if (GetUpdateInfo(m_code, m_version, m_owner, m_regKey).Length > 0)
                    CheckUpdates(m_regKey, m_version, m_bShowGUI, force, m_title);
            }
        }

        public string GetUpdateInfo(string code, string version)
        {
            return GetUpdateInfo(code, version, m_owner, code);
        }

        /// <summary>
        /// Asks the update server and fills Url, Date, Version, Comments and UpgrateNotes. Gives
        /// a one-line notice of the newer version, or string.Empty when there is none.
        /// </summary>
        public string GetUpdateInfo(string code, string version, Form owner, string regKey)
        {
            m_owner = owner;
            Url = Date = Version = UpgrateNotes = string.Empty;
            Comments = new object[0];
            string server = ReadSetting(regKey, "UpdateUrl", string.Empty);
            if (server.Length == 0)
                return string.Empty;
            try
            {
                XmlDocument doc = new XmlDocument();
                using (WebClient client = new WebClient())
                    doc.LoadXml(client.DownloadString(server + "?product=" + Uri.EscapeDataString(code ?? string.Empty) + "&version=" + Uri.EscapeDataString(version ?? string.Empty)));
                Version = Text(doc, "/update/version");
                Date = Text(doc, "/update/date");
                Url = Text(doc, "/update/url");
                UpgrateNotes = Text(doc, "/update/notes");
                List<object> comments = new List<object>();
                foreach (XmlNode n in doc.SelectNodes("/update/comment"))
                    comments.Add(n.InnerText);
                Comments = comments.ToArray();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Updater: " + ex.Message);
                return string.Empty;
            }
            if (!IsNewer(Version, version))
                return string.Empty;
            return string.Format("A new version {0} ({1}) is available at {2}", Version, Date, Url);
        }

        /// <summary>
        /// Offers the newer version found, unless the user chose never to be reminded of it.
        /// Yes opens the download page; Cancel skips this version from now on. Gives the newer
        /// version, or string.Empty.
        /// </summary>
        public string CheckUpdates(string code, string version, bool showGUI, bool bShowErr, string title)
        {
            if (Version == null)
                GetUpdateInfo(code, version);
            if (!IsNewer(Version, version))
            {
                if (showGUI && bShowErr)
                    MessageBox.Show(m_owner, "No updates are available.", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return string.Empty;
            }
            if (!IgnoreNeverRemind && ReadSetting(code, "NeverRemind", string.Empty) == Version)
                return string.Empty;
            if (showGUI)
            {
                if (IsSupportExpired)
                {
                    MessageBox.Show(m_owner, string.Format("Version {0} is available, but support for {1} has expired.", Version, title), title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return Version;
                }
                DialogResult answer = MessageBox.Show(m_owner,
                    string.Format("Version {0} of {1} is available ({2}).\n{3}\n\nOpen the download page?\n(Cancel: do not remind me of this version.)", Version, title, Date, UpgrateNotes),
                    title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Yes)
                    Process.Start(Url);
                else if (answer == DialogResult.Cancel)
                    WriteSetting(code, "NeverRemind", Version);
            }
            return Version;
        }

        public string EditUpdateSettings(string code, string version, string title)
        {
            DialogResult answer = MessageBox.Show(m_owner, "Check for updates automatically?", title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            SetCheckUpdate(code, answer == DialogResult.Yes);
            return IsUpdateOn(code).ToString();
        }

        /// <summary>
        /// The notice of a newer version for report mails, ending in "&lt;br&gt;"; string.Empty
        /// when automatic checks are off or there is no newer version.
        /// </summary>
        public static string GenerateUpdateInfo(string title, string code, string version, string regKey)
        {
            if (!IsUpdateOn(regKey))
                return string.Empty;
            string info = new Updater(title, code, version, regKey, false, null).GetUpdateInfo(code, version, null, regKey);
            return info.Length == 0 ? string.Empty : info + "<br>";
        }

        public static bool IsUpdateOn(string regKey)
        {
            return ReadSetting(regKey, "CheckUpdates", "1") != "0";
        }

        public static void SetCheckUpdate(string regKey, bool check)
        {
            WriteSetting(regKey, "CheckUpdates", check ? "1" : "0");
        }

        /// <summary>
        /// The HKLM path where the key is found: as given, or its Wow6432Node copy.
        /// </summary>
        public static string GetKey(string key)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
            {
                if (k != null)
                    return key;
            }
            int slash = key.IndexOf('\\');
            string wow = slash < 0 ? key : key.Substring(0, slash) + @"\Wow6432Node" + key.Substring(slash);
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(wow))
            {
                return k != null ? wow : key;
            }
        }

        private static bool IsNewer(string found, string current)
        {
            System.Version f, c;
            if (string.IsNullOrEmpty(found) || !System.Version.TryParse(found, out f))
                return false;
            return !System.Version.TryParse(current, out c) || f > c;
        }

        private static string Text(XmlDocument doc, string xpath)
        {
            XmlNode n = doc.SelectSingleNode(xpath);
            return n == null ? string.Empty : n.InnerText;
        }

        private static string ReadSetting(string regKey, string name, string defaultValue)
        {
            using (RegistryKey key = LicenseHelper.OpenProductKey(regKey, false))
                return key == null ? defaultValue : Convert.ToString(key.GetValue(name, defaultValue));
        }

        private static void WriteSetting(string regKey, string name, string value)
        {
            using (RegistryKey key = LicenseHelper.OpenProductKey(regKey, true))
                key.SetValue(name, value);
        }
    }
}
