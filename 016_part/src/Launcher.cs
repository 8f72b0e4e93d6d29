/*
 * Sets up tracing, visual styles and licensing on every start, and runs registration only when a
 * specific flag is the first command-line argument. Registration grants the user named in y[1]
 * full control over a folder under the .NET runtime directory. It then finds an IIS site whose
 * property matches y[2] and creates or updates three child entries under a path built from that
 * site id and y[3]. Finally it rewrites settings and configuration files under the install path
 * taken from y[4].
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PrivaLio;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.DirectoryServices;

internal static class Launcher {
    private static readonly string ProductName = StringResources.DecodeString(-2114644799);
    private static readonly string ProductKey = StringResources.DecodeString(-2114644832);
    private static readonly string[] ProductModules = new string[] { StringResources.DecodeString(-2114644853) };

    [STAThread]
    private static void Main(string[] y)
    {
        TraceHelper.InitTracing();
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // The full-version check runs here and again in RegisterApplication. Its result configures
        // the license helper and decides whether a second settings file is edited.
        bool z = AD_Utils.IsFullVersion(ProductName);
        var helper = new LicenseHelper(ProductName, ProductKey, ProductModules, false, z);
        if (z)
        {
            helper.ChangeLicense2(true);
        }
        // The flag may appear anywhere for the arguments to be traced, but registration runs only
        // when it is y[0].
        if (y.Length > 0 && Array.IndexOf<string>(y, StringResources.DecodeString(-2114646000)) > -1)
        {
            for (int w = 0; w < y.Length; w++)
            {
                Trace.TraceInformation(StringResources.DecodeString(-2114646009), w, y[w]);
            }
            if (y[0] == StringResources.DecodeString(-2114646000))
            {
                RegisterApplication(y);
            }
        }
    }

    /// <summary>
    /// Expects at least five arguments, since y[1] through y[4] are indexed unconditionally. y[5],
    /// when present, overrides the templates directory.
    /// </summary>
    private static void RegisterApplication(string[] y)
    {
        Trace.TraceInformation(StringResources.DecodeString(-2114645513));
        string runtimeDirectory = RuntimeEnvironment.GetRuntimeDirectory();
        string configFileName = StringResources.DecodeString(-2114645563);
        Trace.TraceInformation(configFileName, runtimeDirectory);
        string aspNetUsersSetFilePath = Path.Combine(runtimeDirectory, StringResources.DecodeString(-2114645569));
        DirectorySecurity fileAccesControl = Directory.GetAccessControl(aspNetUsersSetFilePath);
        Trace.TraceInformation(StringResources.DecodeString(-2114645603), aspNetUsersSetFilePath);
        // The rule is added to the existing access list, which is then written back, so earlier
        // entries are kept.
        fileAccesControl.AddAccessRule(new FileSystemAccessRule(y[1], FileSystemRights.FullControl, AccessControlType.Allow));
        Directory.SetAccessControl(aspNetUsersSetFilePath, fileAccesControl);
        Trace.TraceInformation(StringResources.DecodeString(-2114645640), y[1], aspNetUsersSetFilePath);
        int Attributes = 4;
        string PortName = y[3];
        // This is 0 when no site matches, and that 0 is still formatted into the path.
        uint IISVerMajorAndMinor = GetIisSiteId(y[2]);
        Trace.TraceInformation(StringResources.DecodeString(-2114645689), IISVerMajorAndMinor);
        string IIS_Path = string.Format(StringResources.DecodeString(-2114645710), IISVerMajorAndMinor, PortName);

        DirectoryEntry iIS_DirectoryEntry = new DirectoryEntry(IIS_Path);
        iIS_DirectoryEntry.RefreshCache();
        string[] AppDirs = new string[] { StringResources.DecodeString(-2114645755), StringResources.DecodeString(-2114645750), StringResources.DecodeString(-2114645273) };
        // Each entry is created under the site entry if its path does not exist, otherwise bound
        // and refreshed. Both the child and the site entry are committed on every pass.
        foreach (string appDir in AppDirs)
        {
            DirectoryEntry appDirEntry;
            string atype = StringResources.DecodeString(-2114645289);
            
            string path = IIS_Path + StringResources.DecodeString(-2114645306) + appDir;
            if (!DirectoryEntry.Exists(path))
            {
                appDirEntry = iIS_DirectoryEntry.Children.Add(appDir, atype);
                Trace.TraceInformation(StringResources.DecodeString(-2114645298), path);
            }
            else
            {
                appDirEntry = new DirectoryEntry(path);
                appDirEntry.RefreshCache();
                Trace.TraceInformation(StringResources.DecodeString(-2114645332), path);
            }
            // The second and third entries get value 5, while the first gets 4, held in
            // Attributes.
            if (appDir == AppDirs[1] || appDir == AppDirs[2])
            {
                appDirEntry.Properties[StringResources.DecodeString(-2114645361)].Value = 5;
            }
            else
            {
                appDirEntry.Properties[StringResources.DecodeString(-2114645361)].Value = Attributes;
            }
            appDirEntry.CommitChanges();
            iIS_DirectoryEntry.CommitChanges();
            Trace.TraceInformation(StringResources.DecodeString(-2114645377));
        }
        // Read from the site entry after the loop. A nonzero value skips the user substitution in
        // SettingsFileEditor and takes its other replacement instead.
        int appPoolId = (int)iIS_DirectoryEntry.Properties[StringResources.DecodeString(-2114645414)].Value;
        Trace.TraceInformation(StringResources.DecodeString(-2114645455), appPoolId);
        string[] sitePath = y[4].Split(StringResources.DecodeString(-2114645460).ToCharArray());
        string insPath = sitePath[0];
        Trace.TraceInformation(StringResources.DecodeString(-2114645484), insPath);
        string wbpcTemplatesDir = string.Empty;
        // With more than five arguments, y[5] wins. With exactly five and a second segment in
        // y[4], that segment is trimmed and used. Otherwise the directory stays empty.
        if (sitePath.Length > 1 && y.Length <= 5)
        {
            wbpcTemplatesDir = sitePath[1].Trim();
        }
        else if (y.Length > 5)
        {
            wbpcTemplatesDir = y[5];
        }
        Trace.TraceInformation(StringResources.DecodeString(-2114645491), wbpcTemplatesDir);
        string wbpcTemplatesSettingsFilePath = Path.Combine(insPath, StringResources.DecodeString(-2114644997));
        string resultsExportSettingsFilePath = Path.Combine(insPath, StringResources.DecodeString(-2114645033));
        SettingsFileEditor(wbpcTemplatesSettingsFilePath, wbpcTemplatesDir, appPoolId);
        // The second settings file is edited only for the full version, while the first always is.
        // Whichever files are edited must exist, or ReadAllText throws.
        if (AD_Utils.IsFullVersion(ProductName))
        {
            SettingsFileEditor(resultsExportSettingsFilePath, wbpcTemplatesDir, appPoolId);
        }
        // The user from y[1] gets the same kind of authorization entry that ConfigWriter also adds
        // for the current process user.
        ConfigWriter.UpdateConfigXml(Path.Combine(insPath, StringResources.DecodeString(-2114645056)), y[1]);
    }

    /// <summary>
    /// Edits the file as plain text rather than XML, so every occurrence of each placeholder is
    /// replaced.
    /// </summary>
    private static void SettingsFileEditor(string configFilePath, string wbpcTemplatesPath, int appPoolId)
    {
        string wbpcTemplDirPl = StringResources.DecodeString(-2114645069);
        string wbpcTemplDirRt = StringResources.DecodeString(-2114645074);
        Microsoft.Win32.RegistryKey appPoolIdRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringResources.DecodeString(-2114645090));
        string appPoolUser = null;
        if (appPoolIdRegKey != null)
        {
            // Stays null when the registry key is absent, which skips the user substitution below.
            appPoolUser = (string)appPoolIdRegKey.GetValue(StringResources.DecodeString(-2114645141), null);
        }
        string xmlContent = File.ReadAllText(configFilePath);

        xmlContent = xmlContent.Replace(wbpcTemplDirPl, wbpcTemplatesPath);
        // Substitution needs a registry value that is present and differs from one specific value,
        // plus a site id of 0. For example, appPoolId 3 skips it and takes the next branch.
        if (!string.IsNullOrEmpty(appPoolUser) && appPoolUser != StringResources.DecodeString(-2114645183) && appPoolId == 0)
        {
            xmlContent = xmlContent.Replace(wbpcTemplDirRt, string.Format(StringResources.DecodeString(-2114645176), wbpcTemplDirRt, appPoolUser));
        }
        if (appPoolId != 0)
        {
            xmlContent = xmlContent.Replace(StringResources.DecodeString(-2114645186), StringResources.DecodeString(-2114645213));
        }
        // WriteAllText without an encoding argument writes UTF-8 without a byte-order mark and
        // replaces the whole file.
        File.WriteAllText(configFilePath, xmlContent);
        Trace.TraceInformation(StringResources.DecodeString(-2114645225), configFilePath);
    }

    /// <summary>
    /// Scans the children of a fixed root entry for entries of one schema class whose first value
    /// of a property equals y, then parses that entry's name as the id.
    /// </summary>
    private static uint GetIisSiteId(string y)
    {
        uint mM = 0;
        DirectoryEntry z = new DirectoryEntry(StringResources.DecodeString(-2114645244));
        foreach (DirectoryEntry directoryEntry in z.Children)
        {
            if (directoryEntry.SchemaClassName == StringResources.DecodeString(-2114644744) && directoryEntry.Properties[StringResources.DecodeString(-2114644779)][0].ToString() == y)
            {
                // Later matches overwrite earlier ones. A name that fails to parse resets the
                // result to 0, as does finding no match at all.
                uint.TryParse(directoryEntry.Name, out mM);
            }
        }
        return mM;
    }
}
