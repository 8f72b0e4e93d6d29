/*
 * Changes a user's password and returns an empty string on success or an error message on failure.
 * ChangePassword reads a registry value under a key built from the product key. When that value
 * equals one resolved text, the directory route runs; otherwise the NetUserChangePassword route
 * runs. Both routes set StaticInfo.s_showPolicySettings on their failure paths, and the network
 * route also clears it on success. Each step writes a trace line.
 */
using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using PrivaLio;
using WebServer;

internal static class PasswordService
{
    private static readonly Regex s_messageCleaner = new Regex(StringResolver.Resolve(-1679455640));

    public static string ChangePassword(PasswordChangeRequest request)
    {
        StaticInfo.TraceInformation(string.Empty);
        StaticInfo.TraceInformation(StringResolver.Resolve(-1679456127) + Environment.MachineName);
        StaticInfo.TraceInformation(StringResolver.Resolve(-1679456100) + request.ToString());

        // A missing key or value yields null, which falls through to the network route.
        object mode = Registry.GetValue(StringResolver.Resolve(-1679456071) + StaticInfo.GetProductKey(), StringResolver.Resolve(-1679456030), null);
        if (mode != null && mode.ToString() == StringResolver.Resolve(-1679456007))
            return ChangePasswordViaDirectory(request);

        return ChangePasswordViaNetApi(request);
    }

    private static string ChangePasswordViaNetApi(PasswordChangeRequest request)
    {
        StaticInfo.TraceInformation(string.Empty);
        StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679456255)));
        StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679456223)));

        NativeMethods.NetApiStatus status = NativeMethods.NetUserChangePassword(request.GetDomain(), request.GetUserName(), request.GetOldPassword(), request.GetNewPassword());
        StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679456182), status));

        if (status == NativeMethods.NetApiStatus.NERR_Success)
        {
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679456145)));
            StaticInfo.s_showPolicySettings = false;
            return string.Empty;
        }

        // Win32Exception supplies the system message text for the returned status code.
        Exception error = new Win32Exception((int)status);
        // Only a too-short password sets the flag; any other failure clears it.
        StaticInfo.s_showPolicySettings = status == NativeMethods.NetApiStatus.NERR_PasswordTooShort;
        StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455838), error.Message));
        return error.Message;
    }

    private static string ChangePasswordViaDirectory(PasswordChangeRequest request)
    {
        try
        {
            StaticInfo.TraceInformation(string.Empty);
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455794)));

            string pathFormat = StringResolver.Resolve(-1679455766);
            string domainPath = string.Empty;
            try
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455985)));
                // If resolving the domain path fails, its message is returned with the flag
                // cleared, and no directory call is made.
                domainPath = GetDomainPath(request.GetDomain());
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455952)));
            }
            catch (Exception ex)
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455935), ex.Message));
                StaticInfo.s_showPolicySettings = false;
                return ex.Message;
            }

            // The domain path fills placeholder {0} and the user name fills {1}.
            string path = string.Format(pathFormat, domainPath, request.GetUserName());
            DirectoryEntry entry = null;
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455875), path));
            try
            {
                entry = new DirectoryEntry(path);
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455600)));
            }
            catch (Exception ex)
            {
                // The failure is only traced, so entry stays null, no password call is made, and
                // the method reaches the empty-string return.
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455547), ex.Message));
            }

            // Invoke calls the directory method named by the resolved text, passing the old and
            // new passwords. Anything it throws reaches the outer catch.
            object result = entry == null
                ? null
                : entry.Invoke(StringResolver.Resolve(-1679455503), new object[] { request.GetOldPassword(), request.GetNewPassword() });
            if (result != null)
                StaticInfo.TraceInformation(StringResolver.Resolve(-1679455732) + result);
        }
        catch (Exception ex)
        {
            // Any failure reaching this catch turns the flag on.
            StaticInfo.s_showPolicySettings = true;
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455693), ex.Message));

            // Invoke failures arrive wrapped, so the innermost exception carries the useful
            // message.
            Exception innermost = ex;
            while (innermost.InnerException != null)
                innermost = innermost.InnerException;

            return CleanMessage(innermost.Message);
        }

        return string.Empty;
    }

    /// <summary>
    /// GetDomainParameters fills two strings by reference, and only the first is kept.
    /// </summary>
    private static string GetDomainPath(string domain)
    {
        string path = string.Empty;
        string other = string.Empty;
        AD_Utils.GetDomainParameters(domain, ref path, ref other);
        return path;
    }

    /// <summary>
    /// Every match of the cleaner pattern is removed from the message.
    /// </summary>
    private static string CleanMessage(string message)
    {
        return s_messageCleaner.Replace(message, string.Empty);
    }
}
