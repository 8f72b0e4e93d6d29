namespace Wix3Lib
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of StringResources.resx, by name.
    /// </summary>
    internal class StringResources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (null == resourceMan)
                    resourceMan = new ResourceManager("Wix3Lib.StringResources", typeof(StringResources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AccountEmpty
        {
            get { return ResourceManager.GetString("AccountEmpty", resourceCulture); }
        }

        internal static string AccountMustBeDomain
        {
            get { return ResourceManager.GetString("AccountMustBeDomain", resourceCulture); }
        }

        internal static string LOCAL_ADMINISTRATOR_REQUIRED
        {
            get { return ResourceManager.GetString("LOCAL_ADMINISTRATOR_REQUIRED", resourceCulture); }
        }

        internal static string RewriteAccount
        {
            get { return ResourceManager.GetString("RewriteAccount", resourceCulture); }
        }

        internal static string UACError
        {
            get { return ResourceManager.GetString("UACError", resourceCulture); }
        }

        internal static string VirtualDirectoryFieldEmpty
        {
            get { return ResourceManager.GetString("VirtualDirectoryFieldEmpty", resourceCulture); }
        }

        internal static string VirtualDirectoryHasWrongSymbols
        {
            get { return ResourceManager.GetString("VirtualDirectoryHasWrongSymbols", resourceCulture); }
        }

        internal static string WebSiteNotFound
        {
            get { return ResourceManager.GetString("WebSiteNotFound", resourceCulture); }
        }
    }
}
