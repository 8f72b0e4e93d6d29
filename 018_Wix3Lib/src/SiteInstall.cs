using System;
using System.Diagnostics;

using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

using PrivaLio.IISHelper;

namespace Wix3Lib
{
    /// <summary>
    /// The IIS web site that receives the product's virtual directory (SITE_ALIAS). The site is
    /// SITE_ID, the default web site (1) until the user picks another; SetSiteInfo and FillSSL
    /// give the dialogs its description, port and SSL data.
    /// </summary>
    static class SiteInstall
    {
        public const string SITE_CHECK_ERROR_PROPERTY = "SITE_CHECK_ERROR";
        private const int DEFAULT_SITE_ID = 1;

        /// <summary>
        /// True when ASP.NET 2.0 is registered on this machine.
        /// </summary>
        public static bool CheckASPNET20(Session session)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET\2.0.50727.0"))
            {
                return null != key;
            }
        }

        public static IISHelper GetUserDefaultSite(Session session)
        {
            int siteId;
            if (!int.TryParse(session["SITE_ID"], out siteId))
                siteId = DEFAULT_SITE_ID;
            return new IISHelper(siteId);
        }

        public static void SetSiteInfo(Session session, IISHelper helper)
        {
            session["SITE_ID"] = helper.SiteID.ToString();
            session["SITE_DESCRIPTION"] = helper.SiteDescription;
            session["SITE_PORT"] = (0 < helper.TCPBindings.Count ? helper.TCPBindings[0].Port : IISHelper.DEFAULT_HTTP_PORT).ToString();
            Trace.WriteLine("Site " + session["SITE_ID"] + ": " + session["SITE_DESCRIPTION"] + ", port " + session["SITE_PORT"]);
        }

        /// <summary>
        /// Keeps the chosen site as SiteID under the product's key.
        /// </summary>
        public static void StoreSiteID(Session session)
        {
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\EllaVan\" + session["ProductName"], "SiteID", session["SITE_ID"]);
        }

        public static bool CheckSite(Session session)
        {
            return IISHelper.IsSiteExists(GetUserDefaultSite(session).SiteID, ".");
        }

        public static bool FillSSL(Session session)
        {
            try
            {
                IISHelper helper = GetUserDefaultSite(session);
                session["SITE_SSL"] = helper.IsSiteSSL ? "1" : "0";
                session["SITE_SSL_PORT"] = (0 < helper.SSLBindings.Count ? helper.SSLBindings[0].Port : IISHelper.DEFAULT_SSL_PORT).ToString();
                return true;
            }
            catch (Exception exc)
            {
                session.Log("Error filling SSL data: " + exc.ToString());
                return false;
            }
        }
    }
}
