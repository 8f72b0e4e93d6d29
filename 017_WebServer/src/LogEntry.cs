/*
 * Mutable record of one logged action: its time, account, machine and action text. ReportFile
 * fills it through the setters, from a parsed report line or from AddEntry, and writes the four
 * fields back out in Save.
 */
using System;

internal sealed class LogEntry
{
    private DateTime m_timestamp;
    private string m_accountName;
    private string m_machineName;
    private string m_action;

    public DateTime GetTimestamp()
    {
        return m_timestamp;
    }

    public void SetTimestamp(DateTime value)
    {
        m_timestamp = value;
    }

    public string GetAccountName()
    {
        return m_accountName;
    }

    public void SetAccountName(string value)
    {
        m_accountName = value;
    }

    public string GetMachineName()
    {
        return m_machineName;
    }

    public void SetMachineName(string value)
    {
        m_machineName = value;
    }

    public string GetAction()
    {
        return m_action;
    }

    public void SetAction(string value)
    {
        m_action = value;
    }
}
