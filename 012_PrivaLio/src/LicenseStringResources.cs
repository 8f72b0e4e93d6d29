#pragma warning disable 1591



/// <summary>
///   A strongly-typed resource class, for looking up localized license strings.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal sealed class LicenseStringResources {
    
    private static global::System.Resources.ResourceManager licenseResourceMan;
    
    private static global::System.Globalization.CultureInfo licenseCulture;
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    internal static global::System.Resources.ResourceManager GetLicenseResourceManager() {
        // This is created lazily without a lock. Concurrent first calls may each build a manager,
        // and the later write is kept.
        if (object.ReferenceEquals(licenseResourceMan, null)) {
            global::System.Resources.ResourceManager manager = new global::System.Resources.ResourceManager(ResourceLookup.GetResourceString(631190653), typeof(LicenseStringResources).Assembly);
            licenseResourceMan = manager;
        }
        return licenseResourceMan;
    }
    
    /// <summary>
    ///   Returns the culture used for resource lookups by this class.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetLicenseCulture() {
        // This is null until SetLicenseCulture is called, and lookups then use the thread's
        // current UI culture.
        return licenseCulture;
    }
    
    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this class.
    /// </summary>
    internal static void SetLicenseCulture(global::System.Globalization.CultureInfo culture) {
        // The value is static and affects every later license-string lookup in the process.
        licenseCulture = culture;
    }
    
    internal static string GetLicenseText1() {
        // GetString returns null for a missing key. Callers concatenate the result, so a missing
        // key just vanishes from the text.
        return GetLicenseResourceManager().GetString(ResourceLookup.GetResourceString(631206790), licenseCulture);
    }
    
    internal static string GetLicenseText2() {
        return GetLicenseResourceManager().GetString(ResourceLookup.GetResourceString(631242299), licenseCulture);
    }
    
    internal static string GetLicenseText3() {
        return GetLicenseResourceManager().GetString(ResourceLookup.GetResourceString(631190546), licenseCulture);
    }
    
    internal static string GetLicenseText4() {
        return GetLicenseResourceManager().GetString(ResourceLookup.GetResourceString(631190570), licenseCulture);
    }
    
    internal static string GetLicenseText5() {
        return GetLicenseResourceManager().GetString(ResourceLookup.GetResourceString(631190987), licenseCulture);
    }
    
    internal static string GetLicenseText6() {
        return GetLicenseResourceManager().GetString(ResourceLookup.GetResourceString(631191016), licenseCulture);
    }
}
