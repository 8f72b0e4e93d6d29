using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal sealed class DialogTextResources
{
    private static System.Resources.ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal static System.Resources.ResourceManager ResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            System.Resources.ResourceManager temp = new System.Resources.ResourceManager(ResourceLookup.GetResourceString(631227453), typeof(DialogTextResources).Assembly);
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
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631227903), resourceCulture);
    }

    internal static string GetSecondaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631227805), resourceCulture);
    }

    internal static string GetTertiaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631227824), resourceCulture);
    }

    internal static string GetQuaternaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631227743), resourceCulture);
    }

    internal static string GetQuinaryText()
    {
        return ResourceManager().GetString(ResourceLookup.GetResourceString(631227661), resourceCulture);
    }
}
