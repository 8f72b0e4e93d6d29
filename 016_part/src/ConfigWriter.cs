/*
 * Loads an XML configuration file and inserts two elements at the front of a selected section: one
 * naming the given user and one naming the current process's domain-qualified user. It then saves
 * the file back. A missing file is only traced as an error.
 */
using System;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Xml;

/// <summary>
/// Adds user authorization entries to a web configuration file
/// </summary>
internal sealed class ConfigWriter
{
    /// <summary>
    /// Updates configuration file
    /// </summary>
    internal static void UpdateConfigXml(string configFilePath, string iisUserName)
    {
        // Built from the account this process runs under, so both that account and the caller's
        // user get an entry.
        string iisUserWithDomain = Environment.UserDomainName + '\\' + Environment.UserName;
        XmlDocument _webConfigTextFile = new XmlDocument();
        _webConfigTextFile.XmlResolver = null;
        if (File.Exists(configFilePath))
        {
            _webConfigTextFile.Load(configFilePath);
            // Each call inserts at the front, so after both calls the current-process user's
            // element precedes the given user's. Existing entries are not checked, so each run
            // adds another pair.
            AddAuthorizationSettings(iisUserName, _webConfigTextFile);
            AddAuthorizationSettings(iisUserWithDomain, _webConfigTextFile);
            _webConfigTextFile.Save(configFilePath);
            Trace.TraceInformation(StringResources.DecodeString(-2114645775));
        }
        else
        {
            Trace.TraceError(StringResources.DecodeString(-2114645831), configFilePath);
        }
    }

    /// <summary>
    /// Adds authorization settings for certain user to xml document
    /// </summary>
    private static void AddAuthorizationSettings(string iisUserName, XmlDocument configFile)
    {

        // The selected node must exist under the root element. If it has no children, InsertBefore
        // gets a null reference node and appends the element instead.
        XmlElement configRoot = (XmlElement)configFile.DocumentElement.SelectSingleNode(StringResources.DecodeString(-2114645899));
        XmlElement newAllowElement = configFile.CreateElement(StringResources.DecodeString(-2114645923));
        newAllowElement.SetAttribute(StringResources.DecodeString(-2114645951), iisUserName);
        configRoot.InsertBefore(newAllowElement, configRoot.FirstChild);
    }
}
