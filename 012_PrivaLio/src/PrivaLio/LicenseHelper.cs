using System;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PrivaLio
{
    /// <summary>
    /// The licence of a product, read from the product's registry key
    /// (HKLM\SOFTWARE\EllaVan\productreg or its Wow6432Node copy): LicenseName, LicenseCount,
    /// LicenseCode, LicenseExpires, SupportExpires and LicenseVersion as the licence issuer wrote
    /// them, and EvaluationStart once a trial was begun. With nothing stored there is no valid
    /// licence, and a stored code is never verified here.
    /// </summary>
    public class LicenseHelper
    {
        public static int m_TrialDays = 30;

        public string productreg;
        public string productname;
        public string licenseName = string.Empty;
        public string licenseCount = string.Empty;
        public string licenseCode = string.Empty;
        public DateTime licenseExpired = DateTime.MinValue;
        public DateTime licenseSupportExpired = DateTime.MinValue;
        public bool bIsNewFormat;
        public bool bIsSupportExpire;
        public bool bShowGUI;
        public bool isCommercial;
        public bool IsOldLicenseGeneration;

        internal bool bFullVersion;
        private DateTime evaluationStart = DateTime.MinValue;
        private int versionMajor;

        public LicenseHelper(string productreg, string productname, string[] modules, bool bShowGUI, bool bFullVersion)
            : this(productreg, productname, modules, bShowGUI, bFullVersion, 0, 0)
        {
        }

        public LicenseHelper(string productreg, string productname, string[] modules, bool bShowGUI, bool bFullVersion, int vMajor, int vMinor)
        {
            this.productreg = productreg;
            this.productname = productname;
            this.bShowGUI = bShowGUI;
            this.bFullVersion = bFullVersion;
            this.versionMajor = vMajor;
            GetLicense();
        }

        /// <summary>
        /// A licence or trial that ran out; a missing licence is not expired.
        /// </summary>
        public bool IsLicenseExpired
        {
            get { return (isCommercial || IsEval()) && GetDaysLicenseLeft() < 1; }
        }

        /// <summary>
        /// Reads the stored licence again; true when it is valid now.
        /// </summary>
        public bool GetLicense()
        {
            using (RegistryKey key = OpenProductKey(productreg, false))
            {
                licenseName = ReadString(key, "LicenseName");
                licenseCount = ReadString(key, "LicenseCount");
                licenseCode = ReadString(key, "LicenseCode");
                isCommercial = licenseCode.Length > 0;
                licenseExpired = ReadDate(key, "LicenseExpires");
                licenseSupportExpired = ReadDate(key, "SupportExpires");
                bIsNewFormat = licenseSupportExpired != DateTime.MinValue;
                bIsSupportExpire = bIsNewFormat;
                evaluationStart = ReadDate(key, "EvaluationStart");
                if (IsEval())
                    licenseExpired = evaluationStart.AddDays(m_TrialDays);
                Version issued;
                IsOldLicenseGeneration = isCommercial && versionMajor > 0
                    && Version.TryParse(ReadString(key, "LicenseVersion"), out issued) && issued.Major < versionMajor;
            }
            // The issuer's check of a licence code is not in the tree, so no stored code is taken as
            // valid here: only the product's own trial can be.
            return IsEval() && !IsLicenseExpired;
        }

        /// <summary>
        /// True when the licence is valid. Otherwise, when a window may be shown, the licence
        /// form is offered first (trial or licence details), and the stored licence is read again.
        /// </summary>
        public bool CheckLicense()
        {
            bool valid = GetLicense();
            if (!valid && bShowGUI)
            {
                ChangeLicense2(true);
                valid = GetLicense();
            }
            return valid;
        }

        /// <summary>
        /// Shows the licence form (the current licence, or the trial offer when there is none)
        /// and stores what the user confirms.
        /// </summary>
        public void ChangeLicense2(bool topMost)
        {
            TimeSpan elapsed = evaluationStart == DateTime.MinValue ? TimeSpan.Zero : DateTime.Now - evaluationStart;
            using (LicenseForm form = isCommercial ? new LicenseForm(this) : new LicenseForm(productname, elapsed))
            {
                form.TopMost = topMost;
                form.ShowDialog();
                if (form.Confirmed)
                {
                    using (RegistryKey key = OpenProductKey(productreg, true))
                    {
                        if (form.UseTrial)
                        {
                            if (evaluationStart == DateTime.MinValue)
                                key.SetValue("EvaluationStart", DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            key.SetValue("LicenseName", form.LicenseName);
                            key.SetValue("LicenseCount", form.LicenseCount);
                            key.SetValue("LicenseCode", form.LicenseCode);
                        }
                    }
                }
            }
            GetLicense();
        }

        public bool IsEval()
        {
            return !isCommercial && evaluationStart != DateTime.MinValue;
        }

        /// <summary>
        /// Days of the trial left, or of the licence when it is not a trial.
        /// </summary>
        public int GetDaysLeft()
        {
            return GetDaysLicenseLeft();
        }

        public int GetDaysLicenseLeft()
        {
            if (!isCommercial && !IsEval())
                return 0;
            return (int)Math.Ceiling((licenseExpired - DateTime.Now).TotalDays);
        }

        /// <summary>
        /// Days of support left; a licence without a support end has as much as its own term.
        /// </summary>
        public int GetDaysSupportLeft()
        {
            if (!bIsSupportExpire)
                return GetDaysLicenseLeft();
            return (int)Math.Ceiling((licenseSupportExpired - DateTime.Now).TotalDays);
        }

        /// <summary>
        /// The support notice for report mails (HTML), empty while support has 30 days or more.
        /// </summary>
        public string GenSupportExpireInfo(string title)
        {
            if (!bIsSupportExpire)
                return string.Empty;
            int days = GetDaysSupportLeft();
            if (days >= 30)
                return string.Empty;
            string text = days > 0 ? string.Format(LicenseMessages.SupportDaysLeft(), days) : string.Format(LicenseMessages.SupportExpired(), title);
            return AD_Utils.GetTextRedHTML(text, false) + "<br>";
        }

        public static string GetOldLicenseGenerationText(bool html, string product)
        {
            string text = string.Format("The license of {0} was issued for an earlier version of the product. Please upgrade the license.", product);
            return html ? AD_Utils.GetTextRedHTML(text, true) + "<br>" : text;
        }

        /// <summary>
        /// The product's settings key; with writable it is created when missing.
        /// </summary>
        internal static RegistryKey OpenProductKey(string productKey, bool writable)
        {
            string path = (@"SOFTWARE\EllaVan\" + productKey).TrimEnd('\\');
            RegistryKey key = Registry.LocalMachine.OpenSubKey(path, writable);
            if (key == null)
                key = Registry.LocalMachine.OpenSubKey((@"SOFTWARE\Wow6432Node\EllaVan\" + productKey).TrimEnd('\\'), writable);
            if (key == null && writable)
                key = Registry.LocalMachine.CreateSubKey(path);
            return key;
        }

        private static string ReadString(RegistryKey key, string name)
        {
            return key == null ? string.Empty : Convert.ToString(key.GetValue(name, string.Empty));
        }

        private static DateTime ReadDate(RegistryKey key, string name)
        {
            DateTime dt;
            return DateTime.TryParse(ReadString(key, name), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? dt : DateTime.MinValue;
        }
    }
}
