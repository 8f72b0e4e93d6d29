/*
 * Keeps a text report as a header, a list of LogEntry rows and a footer, and rewrites the whole
 * file from those parts. The constructor either parses an existing file or builds the header and
 * footer from resource texts. Parsing collects header lines up to a marker taken from a resource
 * template, then reads rows until a closing marker line. AddEntry only appends in memory. Save
 * writes all three parts and then restores the file's earlier access control. The finalizer also
 * calls Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;

internal sealed class ReportFile
{
    private readonly string m_path;
    private readonly Type m_ownerType;
    private string m_header = string.Empty;
    private string m_footer = string.Empty;
    private readonly List<LogEntry> m_entries = new List<LogEntry>();

    public ReportFile(string path, Type ownerType)
    {
        m_ownerType = ownerType;
        m_path = path;

        if (File.Exists(path))
        {
            StreamReader reader = new StreamReader(path, true);
            string line;
            // The marker is the template text starting two characters past the start of the last
            // separator, trimmed.
            string headerEnd = Trim(ResourceStrings.GetText04().Remove(0, ResourceStrings.GetText04().LastIndexOf(StringResolver.Resolve(-1679451962)) + 2));

            // The matching line is kept in the header. If the file ends first, a null line adds
            // only a separator and stops the loop.
            do
            {
                line = reader.ReadLine();
                m_header = m_header + line + StringResolver.Resolve(-1679451962);
            }
            while (line != null && Trim(line) != headerEnd);

            // The line right after the marker also belongs to the header.
            m_header = m_header + reader.ReadLine() + StringResolver.Resolve(-1679451962);

            line = reader.ReadLine();
            while (line != null && Trim(line) != StringResolver.Resolve(-1679451959))
            {
                // Blank lines are skipped. Lines that fail to parse are dropped, so they disappear
                // from the file at the next Save.
                if (line.Length > 0)
                {
                    try
                    {
                        m_entries.Add(ParseEntry(line));
                    }
                    catch
                    {
                    }
                }
                line = reader.ReadLine();
            }

            // The footer starts with the closing marker line and takes the rest of the file.
            m_footer = line + StringResolver.Resolve(-1679451962) + reader.ReadToEnd();
            reader.Close();
            return;
        }

        m_header = string.Format(ResourceStrings.GetText04(), string.Empty) + StringResolver.Resolve(-1679451962) + ResourceStrings.GetText24() + StringResolver.Resolve(-1679451962);
        m_footer = ResourceStrings.GetText03();
    }

    /// <summary>
    /// Collection triggers one more Save, so entries are written even without an explicit call, and
    /// the file is rewritten again after one.
    /// </summary>
    ~ReportFile()
    {
        Save();
    }

    public void Save()
    {
        FileSecurity security = null;
        try
        {
            // The access control is read before the rewrite so it can be put back afterwards, on
            // both success and failure.
            if (File.Exists(m_path))
                security = File.GetAccessControl(m_path);

            StreamWriter writer = File.CreateText(m_path);
            writer.Write(m_header);
            foreach (LogEntry entry in m_entries)
            {
                writer.WriteLine(string.Format(StringResolver.Resolve(-1679451938),
                    entry.GetTimestamp().ToString(),
                    entry.GetAccountName(),
                    entry.GetMachineName(),
                    entry.GetAction()));
            }
            writer.Write(m_footer);
            writer.Close();

            if (security != null)
                File.SetAccessControl(m_path, security);
        }
        catch (Exception)
        {
            // A failed save is not retried: a file that stays locked or denied would repeat it
            // without end.
            if (security != null)
                File.SetAccessControl(m_path, security);
        }
    }

    public void AddEntry(DateTime timestamp, string accountName, string machineName, string action)
    {
        LogEntry entry = new LogEntry();
        entry.SetTimestamp(timestamp);
        entry.SetAccountName(accountName);
        entry.SetMachineName(machineName);
        entry.SetAction(action);
        m_entries.Add(entry);
    }

    private LogEntry ParseEntry(string line)
    {
        string trimmed = Trim(line);
        string[] separators = new string[]
        {
            StringResolver.Resolve(-1679451775),
            StringResolver.Resolve(-1679451735),
            StringResolver.Resolve(-1679451693)
        };
        // A row needs at least four parts. Fewer parts throw here, and the constructor swallows
        // that. An unparsable date leaves DateTime.MinValue.
        string[] parts = trimmed.Split(separators, StringSplitOptions.RemoveEmptyEntries);

        LogEntry entry = new LogEntry();
        DateTime timestamp;
        DateTime.TryParse(parts[0], out timestamp);
        entry.SetTimestamp(timestamp);
        entry.SetAccountName(parts[1]);
        entry.SetMachineName(parts[2]);
        entry.SetAction(parts[3]);
        return entry;
    }

    private string Trim(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;

        // Only tabs and spaces are trimmed; null or empty input is returned unchanged.
        return value.TrimStart('\t', ' ').TrimEnd('\t', ' ');
    }
}
