/*
 * Shows the outcome of a password change. It reads the message, policy and success flag that the
 * form page stored in the session and puts the message on a label. It then fills either the policy
 * table or an error label from the FilterOptions, and swaps the OK button image on success. OK
 * redirects elsewhere, and the logout button writes fixed text into the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PrivaLio;

namespace WebServer
{
    public class InfoPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // trace the new method call with new string
            StaticInfo.TraceInformation(string.Format(string.Empty, new object[0]));
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679458135), new object[0]));

            // find the controls in the page tree of controls
            Label lbTrial = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679455069));
            // Each lookup walks the whole control tree; a missing ID yields null, and the first
            // use of that control throws.
            Label lbShowVersion = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458103));
            Label messageLabel = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458087));
            Table lbTbl = (Table)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458067));
            Label lbUsername = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458297));
            Label lbLogonDays = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458285));
            Label lbPwdAge = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458259));
            Label lbPwdDays = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458254));
            Label lbPwdChange = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458237));
            Label lbErrorlog = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458212));

            ImageButton btnOk = (ImageButton)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458200));
            ImageButton imgLogout = (ImageButton)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679458182));


            btnOk.Focus(); // set focus to OK button
            // The handlers are attached on every load because Page_Load runs before postback
            // events, so the click is raised on handlers that exist in this request.
            btnOk.Click += delegate(object s, ImageClickEventArgs args)
            {
                Response.Redirect(StringResolver.Resolve(-1679457325));
            };

            imgLogout.Click += btnexit;


            // set the actual version of software
            lbShowVersion.Text = StaticInfo.Version;
            // collect license expiration info
            ControlHelper.ShowLicenseNotice(lbTrial, lbShowVersion);

            // get the session info
            try
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457909), new object[0]));

                // With no message in the session, for example on a direct visit, a default message
                // and success false are stored so that the code below has values to read.
                if (this.Page.Session[StringResolver.Resolve(-1679454346)] == null)
                {
                    StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457861), new object[0]));
                    
                    this.Page.Session[StringResolver.Resolve(-1679454346)] = ResourceStrings.GetText07();
                    this.Page.Session[StringResolver.Resolve(-1679458165)] = false;
                }
                else
                {
                    StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457797), this.Page.Session[StringResolver.Resolve(-1679454346)].ToString()));
                }

                // The cast throws if the session holds a non-string; the catch only traces the
                // error and leaves the label unchanged.
                messageLabel.Text = (string)this.Page.Session[StringResolver.Resolve(-1679454346)]; // assign it to page
            }
            catch (System.Exception ex)
            {
                // error reading the session
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679458012), ex.Message));
            }
            
            try
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457960), new object[0]));
                if (this.Page.Session[StringResolver.Resolve(-1679458172)] == null)
                {
                    StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457655), new object[0]));
                }
                else
                {
                    StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457612), this.Page.Session[StringResolver.Resolve(-1679458172)]));
                }

                // A null policy means no lookup happened, so the table and the error label keep
                // the visibility set in markup.
                if (this.Page.Session[StringResolver.Resolve(-1679458172)] != null)
                {
                    FilterOptions policy = (FilterOptions)this.Page.Session[StringResolver.Resolve(-1679458172)];

                    // An empty FilterName marks a successful lookup, because GetUserPolicy sets it
                    // to String.Empty; a non-empty one holds the error text shown in place of the
                    // table.
                    if (string.IsNullOrEmpty(policy.GetFilterName()))
                    {
                        // Each unset nullable shows the same placeholder, and set values get a
                        // resolved suffix appended; for example, an offset of 5 shows as 5
                        // followed by that suffix.
                        lbUsername.Text = !policy.GetStartId().HasValue ? StringResolver.Resolve(-1679457584) : policy.GetStartId().ToString();

                        lbLogonDays.Text = !policy.GetOffset().HasValue ? StringResolver.Resolve(-1679457584) : policy.GetOffset().ToString() + StringResolver.Resolve(-1679457567);

                        lbPwdAge.Text = !policy.GetLimit().HasValue ? StringResolver.Resolve(-1679457584) : policy.GetLimit().ToString() + StringResolver.Resolve(-1679457546);

                        lbPwdDays.Text = !policy.GetEndId().HasValue ? StringResolver.Resolve(-1679457584) : policy.GetEndId().ToString() + StringResolver.Resolve(-1679457546);

                        // Three cases: unset shows the placeholder, while true and false each get
                        // their own resolved text.
                        lbPwdChange.Text = !policy.GetIncludeArchived().HasValue ? StringResolver.Resolve(-1679457584) : (policy.GetIncludeArchived().Value ? StringResolver.Resolve(-1679457758) : StringResolver.Resolve(-1679457542));

                        lbTbl.Visible = true;
                    }
                    else
                    {
                        lbErrorlog.Text = policy.GetFilterName();
                        lbErrorlog.Visible = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457716), ex.Message));
            }
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457407), new object[0]));
            // Both checks are needed: the flag may be missing, and unboxing null to bool would
            // throw.
            if (this.Page.Session[StringResolver.Resolve(-1679458165)] != null && (bool)this.Page.Session[StringResolver.Resolve(-1679458165)])
            {
                btnOk.ImageUrl = StringResolver.Resolve(-1679457362);
            }

            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679457338), new object[0]));
        }

        /// <summary>
        /// Wired to the logout button in Page_Load; writes resolved text straight into the
        /// response.
        /// </summary>
        private void btnexit(object sender, ImageClickEventArgs e)
        {
            Response.Write(StringResolver.Resolve(-1679457300));
        }
    }
}
