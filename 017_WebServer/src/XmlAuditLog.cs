/*
 * Appends one record element per call to an XML file, starting from a resolved template document
 * when the file does not exist. Load, append and save all run under one static lock, so calls from
 * every instance in the process are serialized, even for different paths.
 */
using System;
using System.IO;
using System.Xml;
using WebServer;

internal sealed class XmlAuditLog
{
    private static readonly object s_sync = new object();
    private readonly string m_path;

    public XmlAuditLog(string path)
    {
        m_path = path;
    }

    public void AppendRecord(string accountName, string machineName, string action)
    {
        StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455359)));
        XmlDocument document = new XmlDocument();
        // With no resolver, loading does not fetch external resources that the document refers to.
        document.XmlResolver = null;

        lock (s_sync)
        {
            if (File.Exists(m_path))
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455237)));
                document.Load(m_path);
            }
            else
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455319)));
                document.LoadXml(StringResolver.Resolve(-1679455290));
            }

            XmlElement record = CreateRecord(document, DateTime.Now, accountName, machineName, action);
            // The record becomes the root's last child. If the existing file fails to load, the
            // exception propagates and nothing is saved.
            document.DocumentElement.AppendChild(record);
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455450), Environment.UserName));
            document.Save(m_path);
        }
    }

    private XmlElement CreateRecord(XmlDocument document, DateTime timestamp, string accountName, string machineName, string action)
    {
        XmlElement record = document.CreateElement(StringResolver.Resolve(-1679455415));
        // The timestamp uses the default DateTime formatting of the current culture.
        record.SetAttribute(StringResolver.Resolve(-1679455395), timestamp.ToString());
        record.SetAttribute(StringResolver.Resolve(-1679455386), accountName);
        record.SetAttribute(StringResolver.Resolve(-1679455381), machineName);
        record.SetAttribute(StringResolver.Resolve(-1679455374), action);
        return record;
    }
}
