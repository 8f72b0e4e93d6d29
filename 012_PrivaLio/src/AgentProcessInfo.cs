/*
 * Holds an agent's name, host, port, retry count and two failure actions, and launches an external
 * program configured from them. RunAgentProcess formats these values into a command line, logs it,
 * starts the program hidden and waits for it. Any failure along the way is rethrown with the agent
 * name added. Defining TRACE keeps the Trace calls below compiled in.
 */
#define TRACE
using System;
using System.Diagnostics;
using PrivaLio.AgentsHelper;

internal sealed class AgentProcessInfo
{
    public AgentProcessInfo(string name, string host, int port, FailureAction failureAction, int retryCount)
    {
        this.name = name;
        this.host = host;
        this.port = port;
        this.failureAction = failureAction;
        this.retryCount = retryCount;
    }

    /// <summary>
    /// Only this constructor sets the fallback action; the other leaves it at the field default of
    /// none.
    /// </summary>
    public AgentProcessInfo(string name, string host, int port, FailureAction failureAction, int retryCount, FailureAction fallbackFailureAction)
    {
        this.name = name;
        this.host = host;
        this.port = port;
        this.failureAction = failureAction;
        this.retryCount = retryCount;
        this.fallbackFailureAction = fallbackFailureAction;
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    public string GetHost()
    {
        return this.host;
    }

    public void SetHost(string value)
    {
        this.host = value;
    }

    public int GetPort()
    {
        return this.port;
    }

    public void SetPort(int value)
    {
        this.port = value;
    }

    public FailureAction GetFailureAction()
    {
        return this.failureAction;
    }

    public void SetFailureAction(FailureAction value)
    {
        this.failureAction = value;
    }

    public FailureAction GetFallbackFailureAction()
    {
        return this.fallbackFailureAction;
    }

    public void SetFallbackFailureAction(FailureAction value)
    {
        this.fallbackFailureAction = value;
    }

    public int GetRetryCount()
    {
        return this.retryCount;
    }

    public void SetRetryCount(int value)
    {
        this.retryCount = value;
    }

    public static void RunAgentProcess(AgentProcessInfo info)
    {
        try
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // The array's order must match the placeholders in the format string. The retry count
            // is passed twice, and the same prefix resource goes before the retry count and the
            // fallback action.
            startInfo.Arguments = string.Format(ResourceLookup.GetResourceString(631212869), new object[]
            {
                ResourceLookup.GetResourceString(631234730) + info.GetName(),
                ResourceLookup.GetResourceString(631234907) + info.GetHost() + ResourceLookup.GetResourceString(631234907),
                info.GetPort(),
                info.GetFailureAction(),
                ResourceLookup.GetResourceString(631231830) + info.GetRetryCount(),
                ResourceLookup.GetResourceString(631231830) + info.GetFallbackFailureAction(),
                ResourceLookup.GetResourceString(631231830) + info.GetRetryCount(),
                ResourceLookup.GetResourceString(631212920),
                ResourceLookup.GetResourceString(631212920)
            });
            Trace.TraceInformation(ResourceLookup.GetResourceString(631212813) + startInfo.Arguments.ToString());
            startInfo.FileName = ResourceLookup.GetResourceString(631212585);
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.RedirectStandardOutput = false;
            // CreateNoWindow only takes effect when the shell is not used to start the process.
            startInfo.UseShellExecute = false;
            Process p = new Process();
            p.StartInfo = startInfo;
            p.Start();
            // The timeout is in milliseconds, so this waits at most ten seconds; false means the
            // process was still running. The exit code is not read.
            bool exited = p.WaitForExit(10000);
            if (!exited)
            {
                Trace.TraceError(ResourceLookup.GetResourceString(631212852) + info.GetName());
                // Ends the process that did not exit in time, after logging the agent name.
                p.Kill();
            }
        }
        catch (Exception ex)
        {
            // The new message is the formatted agent text followed by the original message. The
            // original exception is kept as the inner exception, so its stack trace stays
            // available to callers.
            Exception ex2 = new Exception(string.Format(ResourceLookup.GetResourceString(631207130), info.GetName()) + ex.Message, ex);
            throw ex2;
        }
    }

    private string name;

    private string host;

    private int port;

    private int retryCount;

    /// <summary>
    /// With none as the default, an agent built without a fallback still passes a defined value
    /// into the arguments.
    /// </summary>
    private FailureAction failureAction = FailureAction.none;

    private FailureAction fallbackFailureAction = FailureAction.none;
}
