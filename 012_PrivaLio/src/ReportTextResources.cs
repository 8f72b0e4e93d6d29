using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ReportTextResources
{
    private static System.Resources.ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal static System.Resources.ResourceManager ResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            System.Resources.ResourceManager temp = new System.Resources.ResourceManager(ResourceLookup.GetResourceString(631209320), typeof(ReportTextResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    internal static CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    internal static string GetPrimaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631209245), resourceCulture);
    }

    internal static string GetSecondaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631209257), resourceCulture);
    }

    internal static string GetTertiaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631209667), resourceCulture);
    }

    internal static string GetQuaternaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631209689), resourceCulture);
    }

    internal static string GetQuinaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631209717), resourceCulture);
    }

    internal static string GetSenaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631209602), resourceCulture);
    }
}
