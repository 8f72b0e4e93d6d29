/*
 * Configures and controls services on a local or remote machine through WMI, optionally with
 * explicit credentials. The Configure methods fill a positional argument array and pass it to
 * InvokeStatic. InvokeStatic connects a ManagementScope via GetManagementScope, binds a
 * ManagementClass in GetStaticObj and converts the method's return value to an int, which is then
 * cast to ServiceReturnCode. The ByProcess variants launch an external process after the WMI call,
 * and ConfigureService adds failure-action and dependency steps on top. InvokeServiceAction finds
 * one instance through a WQL query in GetInstanceObj and calls a parameterless method on it.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Collections.Generic;
using System.ServiceProcess;
using PrivaLio;
using AgentsHelper = PrivaLio.AgentsHelper;

/// <summary>
/// Holds no state, and each WMI call opens its own connection, so the public methods can be called
/// in any order.
/// </summary>
internal static class ServiceManager
{
    public static AgentsHelper.ServiceReturnCode ConfigureServiceAccount(string machinename, string serviceName, string servicePath, ServiceStartMode startMode)
    {
        // Twelve slots are allocated but only indexes 0 to 7 are filled, so the rest are passed as
        // null. The array position alone decides which WMI input parameter each value binds to.
        object[] methodArgs = new object[12];
        methodArgs[0] = serviceName;
        methodArgs[1] = serviceName;
        methodArgs[2] = servicePath;
        methodArgs[3] = 16;
        methodArgs[4] = 0;
        // The start mode is sent as its enum name; for example ServiceStartMode.Automatic becomes
        // the string Automatic.
        methodArgs[5] = startMode.ToString();
        methodArgs[6] = false;
        methodArgs[7] = ResourceLookup.GetResourceString(631212647);
        var result = InvokeStatic(machinename, ResourceLookup.GetResourceString(631212657), ResourceLookup.GetResourceString(631235002), methodArgs);

        // InvokeStatic has already converted the WMI return value to an int, so this cast only
        // maps that number onto the enum.
        return (AgentsHelper.ServiceReturnCode)result;
    }

    public static AgentsHelper.ServiceReturnCode ConfigureServiceLogon(string machinename, string serviceName, string displayName, string servicePath, ServiceStartMode startMode, bool isRemote)
    {
        object[] methodArgs = new object[12];
        methodArgs[0] = serviceName;
        // Unlike ConfigureServiceAccount, the second slot takes a separate display name instead of
        // repeating the service name.
        methodArgs[1] = displayName;
        methodArgs[2] = servicePath;
        methodArgs[3] = 16;
        methodArgs[4] = 0;
        methodArgs[5] = startMode.ToString();
        methodArgs[6] = false;
        methodArgs[7] = ResourceLookup.GetResourceString(631212647);
        var result = InvokeStatic(machinename, ResourceLookup.GetResourceString(631212657), ResourceLookup.GetResourceString(631235002), methodArgs);

        return (AgentsHelper.ServiceReturnCode)result;
    }

    public static AgentsHelper.ServiceReturnCode ConfigureServiceLogonExtended(string machinename, string serviceName, string servicePath, ServiceStartMode startMode, string user, string pass)
    {
        object[] methodArgs = new object[12];
        methodArgs[0] = serviceName;
        methodArgs[1] = serviceName;
        methodArgs[2] = servicePath;
        methodArgs[3] = 16;
        methodArgs[4] = 0;
        methodArgs[5] = startMode.ToString();
        methodArgs[6] = false;
        // Slots 7 and 8 carry the supplied user and password. The same pair also authenticates the
        // WMI connection through the six-argument InvokeStatic overload.
        methodArgs[7] = user;
        methodArgs[8] = pass;
        var result = InvokeStatic(machinename, ResourceLookup.GetResourceString(631212657), ResourceLookup.GetResourceString(631235002), methodArgs, user, pass);

        return (AgentsHelper.ServiceReturnCode)result;
    }

    public static AgentsHelper.ServiceReturnCode ConfigureServiceByProcess(string machineName, string serviceName, string servicePath, ServiceStartMode startMode, string configValue)
    {
        // The WMI step runs first and outside the try block, so connection or invocation errors
        // reach the caller. Only the process step below is best-effort.
        AgentsHelper.ServiceReturnCode returnCode = ConfigureServiceAccount(machineName, serviceName, servicePath, startMode);

        try
        {
            // Each value is checked for shell metacharacters before it is formatted into the
            // argument string. If any check fails, the process step is silently skipped and the
            // WMI result is still returned. servicePath is not checked because it is not part of
            // the arguments.
            if (IsSafeCommandArgument(machineName) && IsSafeCommandArgument(serviceName) && IsSafeCommandArgument(configValue))
            {
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.Arguments = string.Format(ResourceLookup.GetResourceString(631212557), machineName, serviceName, configValue);
                info.FileName = ResourceLookup.GetResourceString(631212585);
                info.CreateNoWindow = true;
                info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                info.RedirectStandardOutput = false;
                info.UseShellExecute = false;
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo = info;
                process.Start();
                // WaitForExit takes milliseconds, so the process gets 10 seconds before it is
                // killed; its exit code is never read.
                if (!process.WaitForExit(10000))
                {
                    process.Kill();
                }
            }
        }
        catch
        {
        }

        // The returned value reflects only the WMI call. A skipped or killed process, or any
        // exception caught above, leaves it unchanged.
        return returnCode;
    }

    public static AgentsHelper.ServiceReturnCode ConfigureServiceByProcessExtended(string machineName, string serviceName, string displayName, string servicePath, ServiceStartMode startMode, string configValue, bool isRemote)
    {
        // Follows the same order as ConfigureServiceByProcess, but the WMI step passes a distinct
        // display name.
        AgentsHelper.ServiceReturnCode returnCode = ConfigureServiceLogon(machineName, serviceName, displayName, servicePath, startMode, isRemote);

        try
        {
            if (IsSafeCommandArgument(machineName) && IsSafeCommandArgument(serviceName) && IsSafeCommandArgument(configValue))
            {
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.Arguments = string.Format(ResourceLookup.GetResourceString(631212557), machineName, serviceName, configValue);
                info.FileName = ResourceLookup.GetResourceString(631212585);
                info.CreateNoWindow = true;
                info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                info.RedirectStandardOutput = false;
                info.UseShellExecute = false;
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo = info;
                process.Start();
                if (!process.WaitForExit(10000))
                {
                    process.Kill();
                }
            }
        }
        catch
        {
        }

        return returnCode;
    }

    public static AgentsHelper.ServiceReturnCode ConfigureService(string machinename, string serviceName, string displayName, string servicePath, ServiceStartMode startMode, string configValue, bool isRestart, List<string> depServices, bool isRemote)
    {
        // Steps run in a fixed order: WMI configuration plus the external process, then failure
        // actions when isRestart is set, then dependencies when a list is given. Only the first
        // step can throw to the caller; the other two log through Trace and continue.
        AgentsHelper.ServiceReturnCode returnCode = ConfigureServiceByProcessExtended(machinename, serviceName, displayName, servicePath, startMode, configValue, isRemote);

        if (isRestart)
        {
            int cSTimeInterval = 604800;
            int wTimeInterval = 100000;
            // Both failure actions are restart, and the two intervals are passed positionally to
            // AgentProcessInfo.
            AgentProcessInfo setFAction = new AgentProcessInfo(machinename, serviceName, cSTimeInterval, AgentsHelper.FailureAction.restart, wTimeInterval, AgentsHelper.FailureAction.restart);

            try
            {
                AgentProcessInfo.RunAgentProcess(setFAction);
            }
            catch (Exception e)
            {
                string errStr = string.Format(ResourceLookup.GetResourceString(631212592), machinename) + e.Message;
                Trace.TraceError(errStr);
            }
        }

        // A null list skips this step, while an empty list is still handed to ProcessLauncher.
        if (depServices != null)
        {
            ProcessLauncher servDeps = new ProcessLauncher(depServices, machinename, serviceName);

            try
            {
                ProcessLauncher.Execute(servDeps);
            }
            catch (Exception e)
            {
                string errStr = string.Format(ResourceLookup.GetResourceString(631213022), machinename) + e.Message;
                Trace.TraceError(errStr);
            }
        }

        return returnCode;
    }

    public static AgentsHelper.ServiceReturnCode InvokeServiceAction(string machineName, string serviceName)
    {
        // Uses the first instance that GetInstanceObj finds for serviceName and invokes a
        // parameterless method on it through a connection with default credentials.
        return (AgentsHelper.ServiceReturnCode)InvokeInstance(machineName, ResourceLookup.GetResourceString(631212657), serviceName, ResourceLookup.GetResourceString(631212931));
    }

    public static AgentsHelper.ServiceReturnCode InvokeServiceActionRemote(string machineName, string serviceName, string username, string password)
    {
        // Same as InvokeServiceAction, except that the query and the call go through a scope
        // authenticated with username and password. That scope falls back to default options if
        // the authenticated connect throws.
        return (AgentsHelper.ServiceReturnCode)InvokeInstance(machineName, ResourceLookup.GetResourceString(631212657), serviceName, ResourceLookup.GetResourceString(631212931), username, password);
    }

    public static bool ServiceExists(string machinename, string serviceName)
    {
        // Get host entry for host network name using Dns.GetHostEntry(string) function
        IPHostEntry hostEntry = Dns.GetHostEntry(machinename);

        //using this class to retrieve service values
        System.ServiceProcess.ServiceController[] scServices;
        // The service list is queried again on every call; nothing is cached between calls.
        scServices = System.ServiceProcess.ServiceController.GetServices(machinename);

        //search a service Name in the collection
        foreach (System.ServiceProcess.ServiceController scTemp in scServices)
        {
            // The == comparison is ordinal and case-sensitive, so a request for mysvc does not
            // match a service whose name is stored as MySvc.
            if (scTemp.ServiceName == serviceName)
                return true;
        }

        return false;
    }

    private static bool IsSafeCommandArgument(string value)
    {
        // Null counts as acceptable because string.Format renders a null argument as an empty
        // string.
        if (value == null)
            return true;
        // Rejects characters that a command interpreter treats as operators or line breaks; for
        // example svc&x returns false while my-svc returns true.
        return value.IndexOfAny(new char[] { '&', '|', '<', '>', '^', '\r', '\n' }) < 0;
    }

    private static string EscapeWqlValue(string value)
    {
        if (value == null)
            return value;
        // Backslashes are doubled first so that the backslashes added before quotes are not
        // doubled again; for example a'b\c becomes a\'b\\c.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"");
    }

    private static int InvokeStatic(string machinename, string className, string methodName, object[] methodArgs)
    {
        ManagementClass myManagementClass = GetStaticObj(machinename, className);
        // InvokeMethod with an object array maps the values positionally onto the method's input
        // parameters and returns the method's return value as object.
        Object result = myManagementClass.InvokeMethod(methodName, methodArgs);

        // Convert.ToInt32 turns a null result into 0.
        return Convert.ToInt32(result);
    }

    private static int InvokeStatic(string machinename, string className, string methodName, object[] methodArgs, string username, string password)
    {
        ManagementClass myManagementClass = GetStaticObj(machinename, className, username, password);
        Object result = myManagementClass.InvokeMethod(methodName, methodArgs);

        return Convert.ToInt32(result);
    }

    private static int InvokeInstance(string machinename, string className, string instanceName, string methodName)
    {
        ManagementObject myManagementObject = GetInstanceObj(machinename, className, instanceName);
        Object result = myManagementObject.InvokeMethod(methodName, null);
        return Convert.ToInt32(result);
    }

    private static int InvokeInstance(string machinename, string className, string instanceName, string methodName, string username, string password)
    {
        ManagementObject myManagementObject = GetInstanceObj(machinename, className, instanceName, username, password);
        Object result = myManagementObject.InvokeMethod(methodName, null);
        return Convert.ToInt32(result);
    }

    private static ManagementObject GetInstanceObj(string machinename, string className, string name)
    {
        // Get ManagementScope applying machine name and namespace using GetManagementScope private function
        ManagementScope mScope = GetManagementScope(machinename);

        // The query wraps the class name and the escaped instance name in three resource
        // fragments. Escaping keeps a quote or backslash inside name from ending the string
        // literal early.
        ObjectQuery query = new ObjectQuery(ResourceLookup.GetResourceString(631237624) + className + ResourceLookup.GetResourceString(631212950) + EscapeWqlValue(name) + ResourceLookup.GetResourceString(631237069));
        ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(mScope, query);
        ManagementObjectCollection moCollection = moSearcher.Get();

        // Only the first match is returned; when nothing matches, the loop body never runs and
        // null is returned.
        foreach (ManagementObject mObject in moCollection)
        {
            return mObject;
        }

        return null;
    }

    private static ManagementObject GetInstanceObj(string machinename, string className, string name, string username, string password)
    {
        // Get ManagementScope applying machine name and namespace using GetManagementScope private function
        ManagementScope mScope = GetManagementScope(machinename, username, password);

        ObjectQuery query = new ObjectQuery(ResourceLookup.GetResourceString(631237624) + className + ResourceLookup.GetResourceString(631212950) + EscapeWqlValue(name) + ResourceLookup.GetResourceString(631237069));
        ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(mScope, query);
        ManagementObjectCollection moCollection = moSearcher.Get();

        foreach (ManagementObject mObject in moCollection)
        {
            return mObject;
        }

        return null;
    }

    private static ManagementClass GetStaticObj(string machinename, string className)
    {
        ManagementScope mScope = GetManagementScope(machinename);
        ObjectGetOptions getOpt = new ObjectGetOptions();
        ManagementPath mPath = new ManagementPath(className);
        // The scope is already connected by GetManagementScope, so the class binds to the target
        // machine's namespace.
        ManagementClass mClass = new ManagementClass(mScope, mPath, getOpt);

        return mClass;
    }

    private static ManagementClass GetStaticObj(string machinename, string className, string username, string password)
    {
        ManagementScope mScope = GetManagementScope(machinename, username, password);
        ObjectGetOptions getOpt = new ObjectGetOptions();
        ManagementPath mPath = new ManagementPath(className);
        ManagementClass mClass = new ManagementClass(mScope, mPath, getOpt);

        return mClass;
    }

    private static ManagementScope GetManagementScope(string machinename, string username, string password)
    {
        //Create ConnectionOptions
        ConnectionOptions connOpt = new ConnectionOptions();
        connOpt.Username = username;
        connOpt.Password = password;

        // Create ManagementScope with machine name and namespace
        string path = string.Format(ResourceLookup.GetResourceString(631212972), machinename);
        // The path comes from a format resource filled with the machine name.
        ManagementScope mScope = new ManagementScope(path, connOpt);

        // If the first connection fails, retry with default connection options.
        try
        {
            mScope.Connect();
        }
        catch
        {
            // The retry replaces the options with fresh defaults, which drops the supplied user
            // and password. If this second Connect also throws, the exception propagates to the
            // caller.
            mScope.Options = new ConnectionOptions();
            mScope.Connect();
        }
        return mScope;
    }

    private static ManagementScope GetManagementScope(string machinename)
    {
        //Create ConnectionOptions
        ConnectionOptions connOpt = new ConnectionOptions();

        // Create ManagementScope with machine name and namespace
        string path = string.Format(ResourceLookup.GetResourceString(631212972), machinename);
        ManagementScope mScope = new ManagementScope(path, connOpt);

        // There is no fallback here, so a failed Connect throws straight to the caller.
        mScope.Connect();

        return mScope;
    }
}
