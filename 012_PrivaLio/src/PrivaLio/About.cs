using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PrivaLio
{
    /// <summary>
    /// The product information the program sets at start, shown by the About box. Show() opens
    /// AboutForm; AppendSystemMenu adds its entry (command 775) to a window's system menu.
    /// </summary>
    public static class About
    {
        public const int MENU_ABOUT = 775;
        private const string VENDOR_SITE = "http://www.vendor.example";

        public static string title = string.Empty;
        public static string version = string.Empty;
        public static string productCode = string.Empty;
        public static Image iconImage;
        public static string urlOrderPage = VENDOR_SITE;
        public static string urlMoreProducts = VENDOR_SITE;
        public static bool bShowUpdSettingsBtn;
        public static bool bShowThisFullVersionAvailable;
        public static List<TechSupport> listTechSupport = new List<TechSupport>();

        public static LicenseHelper licenseHelperInfo;
        public static ProductType licenseProductType = ProductType.Free;
        public static ProductStatus licenseProductStatus = ProductStatus.Unlicensed;
        public static int leftDays;
        public static string licenseCount = string.Empty;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool AppendMenu(IntPtr hMenu, int uFlags, int uIDNewItem, string lpNewItem);

        /// <summary>
        /// Title and version from the program's assembly.
        /// </summary>
        public static void SetProductInfoByAssembly()
        {
            Assembly asm = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            object[] attrs = asm.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            title = attrs.Length > 0 && ((AssemblyTitleAttribute)attrs[0]).Title.Length > 0
                ? ((AssemblyTitleAttribute)attrs[0]).Title
                : asm.GetName().Name;
            version = asm.GetName().Version.ToString(3);
        }

        /// <summary>
        /// Free for the free edition; otherwise Commercial, with the licence state.
        /// </summary>
        public static void SetProductTypeAndStatus(LicenseHelper lh)
        {
            if (lh == null || !lh.bFullVersion)
            {
                licenseProductType = ProductType.Free;
                licenseProductStatus = ProductStatus.Unlicensed;
                return;
            }
            licenseProductType = ProductType.Commercial;
            if (lh.IsEval())
                licenseProductStatus = ProductStatus.Evaluation;
            else if (!lh.isCommercial)
                licenseProductStatus = ProductStatus.Unlicensed;
            else if (lh.licenseExpired < new DateTime(2099, 12, 31))
                licenseProductStatus = ProductStatus.TimeLimited;
            else
                licenseProductStatus = ProductStatus.Unlimited;
        }

        public static void SetCheckLicenseInfo(LicenseHelper lh)
        {
            licenseHelperInfo = lh;
            leftDays = lh == null ? 0 : lh.GetDaysLeft();
            licenseCount = lh == null ? string.Empty : lh.licenseCount;
        }

        /// <summary>
        /// The order page: a full address as given, or a page of the vendor site named by it.
        /// </summary>
        public static void SetUrlsDefault(string page)
        {
            if (string.IsNullOrEmpty(page))
                urlOrderPage = VENDOR_SITE;
            else if (page.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                urlOrderPage = page;
            else
                urlOrderPage = VENDOR_SITE + "/" + page;
            urlMoreProducts = VENDOR_SITE;
        }

        public static void SetTechSupportDefault()
        {
            listTechSupport = new List<TechSupport>();
            listTechSupport.Add(new TechSupport(TechSupport.ContactType.Web, VENDOR_SITE + "/support"));
        }

        /// <summary>
        /// Adds a separator and "About..." to the window's system menu. Where there is no Win32
        /// menu (another platform), the window keeps its menu as it is.
        /// </summary>
        public static void AppendSystemMenu(int hwnd)
        {
            try
            {
                IntPtr menu = GetSystemMenu(new IntPtr(hwnd), false);
                AppendMenu(menu, 0x800, 0, null);
                AppendMenu(menu, 0, MENU_ABOUT, "About...");
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("About.AppendSystemMenu: " + ex.Message);
            }
        }

        public static void Show()
        {
            using (AboutForm form = new AboutForm())
            {
                form.ID_CHECK_UPDATE.Visible = bShowUpdSettingsBtn;
                form.ID_CHECK_NOW.Visible = bShowUpdSettingsBtn;
                form.ID_CHECK_UPDATE.Checked = licenseHelperInfo != null && Updater.IsUpdateOn(licenseHelperInfo.productreg);
                form.btnChangeLicense.Enabled = licenseHelperInfo != null;
                form.ShowDialog();
            }
        }
    }
}
