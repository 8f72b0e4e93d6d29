using System;
using System.Web;
using System.Web.UI;
using System.Drawing;
using System.Diagnostics;
using System.Web.UI.WebControls;
using PrivaLio;
using WebServer;

/// <summary>
/// The class designed for methods used by other WebControls
/// </summary>
internal static class ControlHelper
{

    /// <summary>
    /// recursively search control of specified ID in the collection
    /// </summary>
    /// <param name="controls">collection of controls</param>
    /// <param name="id">ID of searched control</param>
    /// <returns>found control or null value</returns>
    internal static object FindControlById(ControlCollection controls, string id)
    {
        // if the ID of requested control is same as searched we will return this control
        foreach (Control control in controls)
            if (control.ID != null && control.ID == id)
                return control;

        // if didn't found it in the controls of this level, we will search it in the children controls - recursively
        // for each control lookup all its children controls
        object resultControl = null;
        // Every control on this level is checked before any descent, so a match here wins over a
        // deeper one inside an earlier sibling. The first non-null child result stops the search,
        // and an empty collection gives null.
        foreach (Control control in controls)
            if ((resultControl = FindControlById(control.Controls, id)) != null)
                break;
        return resultControl;
    }

    /// <summary>
    /// Show the remaining license and support period
    /// </summary>
    /// <param name="noticeLabel">The Label control that shows the expiration notice</param>
    /// <param name="infoLabel">The Label control to which should be added the general information</param>
    internal static void ShowLicenseNotice(Control noticeLabel, Control infoLabel)
    {
        // Any failure, including a failed Label cast below, is traced and swallowed, so the page
        // still renders without the notice.
        try
        {
            LicenseHelper helper = StaticInfo.License;

            Label label = (Label)noticeLabel;
            Label info = (Label)infoLabel;

            // Only the full version shows expiry notices. Otherwise only the info text is
            // appended.
            if (StaticInfo.IsFullVersion)
            {
                LicenseHelper lh = helper;
                int daysTillLicenseExpiration = lh.GetDaysLicenseLeft();

                bool popupHide = false;
                string popupExpireNotification = string.Empty;

                // 1: check expired license
                if (lh.IsEval())
                {
                    // Evaluation licenses always show a notice. Zero or fewer days gives the
                    // expired text; 12 days gives the countdown text with 12.
                    popupExpireNotification = (daysTillLicenseExpiration < 1) ? string.Format(ResourceStrings.GetText02(), new object[0]) : string.Format(ResourceStrings.GetText01(), daysTillLicenseExpiration);
                    popupHide = true;
                }
                else
                {
                    int daysLeftForSupport = lh.GetDaysSupportLeft();

                    // License expiry takes priority. Support is checked only while the license has
                    // 30 or more days left.
                    if (daysTillLicenseExpiration < 30)
                    {
                        popupExpireNotification = (daysTillLicenseExpiration < 1) ? ResourceStrings.GetText06() : string.Format(ResourceStrings.GetText05(), daysTillLicenseExpiration.ToString());
                        popupHide = true;
                    }
                    else if (daysLeftForSupport < 30)
                    {
                        // From 2 to 29 support days the count is shown, exactly 1 has its own
                        // text, and 0 or fewer uses the text with the product name.
                        popupExpireNotification = System.Environment.NewLine + (daysLeftForSupport <= 1 ? (daysLeftForSupport > 0 ? ResourceStrings.GetText23() : string.Format(ResourceStrings.GetText22(), StaticInfo.ProductName)) : string.Format(ResourceStrings.GetText21(), daysLeftForSupport.ToString()));
                        popupHide = true;
                    }
                }

                if (popupHide)
                {
                    // if it's about to expire or is expired, show something
                    label.ForeColor = Color.Red;
                    label.Text = popupExpireNotification;
                    label.Visible = true;
                }
                else
                    label.Visible = false;

                // Appends, so the version text the caller set earlier stays in front.
                info.Text += StringResolver.Resolve(-1679451347);
            }
            else
            {
                info.Text += StringResolver.Resolve(-1679451321);
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError(StringResolver.Resolve(-1679451309) + ex.ToString());
        }
    }
}
