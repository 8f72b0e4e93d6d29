using System.Drawing;
using System.Resources;

namespace sessioninterfaces
{
    /// <summary>
    /// Strings and status images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("sessioninterfaces.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        internal static string MessageBoxCaption { get { return ResourceManager.GetString("MessageBoxCaption"); } }
        internal static string CannotOpenDialogMessage { get { return ResourceManager.GetString("CannotOpenDialogMessage"); } }
        internal static string CannotRunCommandMessage { get { return ResourceManager.GetString("CannotRunCommandMessage"); } }
        internal static string SessionLabel { get { return ResourceManager.GetString("SessionLabel"); } }
        internal static string SuccessStatus { get { return ResourceManager.GetString("SuccessStatus"); } }
        internal static string ErrorStatus { get { return ResourceManager.GetString("ErrorStatus"); } }
        internal static string WarningStatus { get { return ResourceManager.GetString("WarningStatus"); } }
        internal static string DatesNotFall { get { return ResourceManager.GetString("DatesNotFall"); } }
        internal static string SubscriptionFolderName { get { return ResourceManager.GetString("SubscriptionFolderName"); } }
        internal static string EMCInstallationDateRegKey { get { return ResourceManager.GetString("EMCInstallationDateRegKey"); } }
        internal static Bitmap Success { get { return (Bitmap)ResourceManager.GetObject("Success"); } }
        internal static Bitmap Error { get { return (Bitmap)ResourceManager.GetObject("Error"); } }
        internal static Bitmap Warning { get { return (Bitmap)ResourceManager.GetObject("Warning"); } }

        internal static class Strings
        {
            internal static string ComputerNameSourceType()
            {
                return ResourceManager.GetString("ComputerNameSourceType");
            }
        }
    }

    /// <summary>
    /// Platform icons of Resource.resx, keyed by PredefinedPlatform names.
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("sessioninterfaces.Resource", typeof(Resource).Assembly);
                return resourceManager;
            }
        }

        internal static Icon Unknown { get { return (Icon)ResourceManager.GetObject("Unknown"); } }
    }
}
