using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Security.Principal;
using System.Web.Hosting;
using System.Web.UI.WebControls;

namespace WebServer
{
    /// <summary>
    /// Master page code-behind with an empty load handler.
    /// </summary>
    public class _default : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
    /// <summary>
    /// Protected fields are bound by ASP.NET to the markup controls with matching IDs; Page_Load
    /// also looks up several controls by resolved ID.
    /// </summary>
    public class _Default : System.Web.UI.Page
    {
        protected Label VersionLabel;
        protected TextBox tbUserName;
        protected RequiredFieldValidator validUserName;
        protected TextBox tbOldPwd;
        protected TextBox NewPasswordBox;
        protected RequiredFieldValidator validNewPwd;
        protected TextBox tbConfPwd;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected ImageButton btnOK;
        protected Label lbTrial;

        /// <summary>
        /// Static fields, so they are shared by every request and session in the application
        /// domain; each non-postback load resets them.
        /// </summary>
        private static string m_userName = null;
        private static string m_password = null;
        /// <summary>
        /// Created once by the static initializer, so HttpContext.Current must be available on the
        /// first request that touches this page type; the log path is mapped under the site root.
        /// </summary>
        private static XmlAuditLog audit = new XmlAuditLog(HttpContext.Current.Server.MapPath(StringResolver.Resolve(-1679458151)));

        /// <summary>
        /// Main page load method = trace it and restore the user name from the session
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) 
        {
            // Formatting an empty string and tracing it gives a blank separator line in the trace
            // when tracing is on.
            StaticInfo.TraceInformation(string.Format(string.Empty, new object[0]));
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455098), new object[0]));

            // Only a first, non-postback load clears the static fields; postbacks keep them.
            if (!this.Page.IsPostBack)
            {
                m_userName = null;
                m_password = null;
            }

            // find the controls in the page tree of controls
            Label trialLabel = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679455069));

            // A missing ID makes FindControlById return null, and the first property access then
            // throws; a control of another type makes the cast throw InvalidCastException.
            Label versionLabel = (Label)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679455055));

            TextBox textbox = (TextBox)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679455035));

            ImageButton imageButton = (ImageButton)ControlHelper.FindControlById(this.Page.Controls, StringResolver.Resolve(-1679455020));
            
            // set the actual version of software
            versionLabel.Text = StaticInfo.Version;

            // collect the label text describing the remaining software license period
            ControlHelper.ShowLicenseNotice(trialLabel, versionLabel);

            // Refills the found text box from the user name that StoreResultInSession saved, and
            // only while the box is empty, so text the user has just typed is never overwritten.
            if (string.IsNullOrEmpty(textbox.Text))
            {
                string textBoxValue = Session[StringResolver.Resolve(-1679455016)] as string;
                if (!string.IsNullOrEmpty(textBoxValue))
                    textbox.Text = textBoxValue;
            }
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454994), new object[0]));
        }

        /// <summary>
        /// The main logic lays here
        /// </summary>
        protected void bChangePwd_Click(object sender, EventArgs e)
        {
            // Trace the new method call
            StaticInfo.TraceInformation(string.Format(string.Empty, new object[0]));
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455218), new object[0]));
            
            // check the if password matches and exit otherwise
            if (!this.NewPasswordBox.Text.Equals(this.tbConfPwd.Text))
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455187), new object[0]));
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679455168), new object[0]));
                
                // Stores the mismatch message with no policy and success false, the same session
                // shape the main path uses, so the result page reads one format.
                StoreResultInSession(ResourceStrings.GetText17(), null, false);
                Response.Redirect(StringResolver.Resolve(-1679455134));
                return;
            }

            // define the parameters
            string notificationMessage = string.Empty;
            // Stays null unless the change fails and policy display is on; InfoPage skips the
            // policy table when it is null.
            FilterOptions policy = null;
            List<string> debugLog = new List<string>();

            bool success = false;

            var fullVersion = StaticInfo.IsFullVersion;
            // CheckLicense runs only on the full version. Example: on the basic version
            // fullVersion is false, so this value is false, yet the license branch below (!false
            // && false) is skipped and the change still proceeds.
            bool isCorrectLicense = StaticInfo.IsFullVersion && StaticInfo.License.CheckLicense();

            // write debug info
            StaticInfo.TraceInformation(
                StringResolver.Resolve(-1679455108)
                + fullVersion
                + StringResolver.Resolve(-1679454827)
                + isCorrectLicense);

            StaticInfo.TraceInformation(StringResolver.Resolve(-1679454816)
                    + WindowsIdentity.GetCurrent().Name
                );

            // IsValid reflects the required-field validators; Win32Exception(0).Message supplies
            // the system text for code 0 as the message shown.
            if (!this.Page.IsValid)
            {
                StaticInfo.TraceInformation(StringResolver.Resolve(-1679454785));
                notificationMessage = new Win32Exception(0).Message;
            }
            
                    
            // check the version and license key
            else if (!isCorrectLicense && fullVersion)
            {
                notificationMessage = ResourceStrings.GetText02();
                StaticInfo.TraceInformation(StringResolver.Resolve(-1679454730));
            }

            else
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454959), new object[0]));
                
                PasswordChangeRequest inf = new PasswordChangeRequest();

                inf.SetNewPassword(NewPasswordBox.Text);
                inf.SetOldPassword(tbOldPwd.Text);
                
                // Example: CORP\alice gives two parts, so the domain is CORP and the user is
                // alice. Input like alice or a\b\c goes to the else branch, which uses the
                // server's domain and the whole typed text as the user name. RemoveEmptyEntries
                // turns \alice into the single part alice.
                string[] split = tbUserName.Text.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                if (split.Length == 2)
                {
                    inf.SetDomain(split[0]);
                    inf.SetUserName(split[1]);
                }
                else
                {
                    inf.SetDomain(Environment.UserDomainName);
                    inf.SetUserName(tbUserName.Text);
                }

                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454925), inf.GetUserName()));
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454902), inf.GetDomain()));

                // HostingEnvironment.Impersonate runs the change as the worker process identity
                // instead of any impersonated client; disposing the context reverts the identity.
                using (IDisposable impContext = HostingEnvironment.Impersonate())
                {
                    // change the password
                    notificationMessage = PasswordService.ChangePassword(inf);
                }
                            
                // A null or empty return from PasswordService means success; any other text is the
                // error shown to the user.
                if (string.IsNullOrEmpty(notificationMessage))
                {
                    StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454865), new object[0]));
                    success = true;
                    notificationMessage = ResourceStrings.GetText19();
                }

                // operation was not successful
                else
                {
                    if (StaticInfo.s_showPolicySettings)
                    {
                        StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454545), notificationMessage));
                        // main logic for displaying password policy settings
                        StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454525), new object[0]));
                        // GetUserPolicy turns its own exceptions into a FilterOptions that carries
                        // the message, so this catch only covers COM errors that escape it.
                        try
                        {
                            // get the password policy result if any
                            policy = StaticInfo.GetUserPolicy(inf.GetDomain());

                            if (policy != null)
                            {
                                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454468), new object[0]));
                                StaticInfo.TraceInformation(String.Format(StringResolver.Resolve(-1679454685), policy.ToString()));
                            }
                            else
                            {
                                StaticInfo.TraceInformation(String.Format(StringResolver.Resolve(-1679454656), new object[0]));
                            }
                        }
                        catch (System.Runtime.InteropServices.COMException ex)
                        {
                            StaticInfo.TraceInformation(String.Format(StringResolver.Resolve(-1679454623), ex.Message));
                        }
                    }
                    else
                    {
                        StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454545), notificationMessage));
                    }

                    success = false;
                }
            }

            // An audit record is written only under a valid full license, after both success and
            // failure; it records the raw typed user name, the client address and the final
            // message.
            if (isCorrectLicense)
            {
                using (IDisposable impContext = HostingEnvironment.Impersonate())
                {
                    audit.AppendRecord(tbUserName.Text, this.Page.Request.UserHostAddress, notificationMessage);
                }
            }

            // This must run before the redirect, because the result page reads these values from
            // the session.
            StoreResultInSession(notificationMessage, policy, success);
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454299), new object[0]));
            Response.Redirect(StringResolver.Resolve(-1679455134));

            StaticInfo.TraceInformation(string.Format(string.Empty, new object[0]));

            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454254), new object[0]));
            StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454222), notificationMessage));
            if (debugLog.Count > 0)
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454449), new object[0]));

                foreach (string str in debugLog)
                {
                    StaticInfo.TraceInformation(string.Format(str, new object[0]));
                }
            }
            else
            {
                StaticInfo.TraceInformation(string.Format(StringResolver.Resolve(-1679454432), new object[0]));
            }
            StaticInfo.TraceInformation(StringResolver.Resolve(-1679454388) + success);
            StaticInfo.TraceInformation(StringResolver.Resolve(-1679454372) + tbUserName.Text);
        }

        /// <summary>
        /// Stores the outcome of the operation in the session for the result page
        /// </summary>
        private void StoreResultInSession(string notificationMessage, FilterOptions policy, bool success)
        {
            // Three values are read back by InfoPage under the same keys; policy may be null.
            this.Page.Session[StringResolver.Resolve(-1679454346)] = notificationMessage;
            this.Page.Session[StringResolver.Resolve(-1679458172)] = policy;
            this.Page.Session[StringResolver.Resolve(-1679458165)] = success;

            // Page_Load reads this back to refill the user-name box on the next visit.
            this.Page.Session[StringResolver.Resolve(-1679455016)] = tbUserName.Text; // binding the provided username to the page
        }
    }
}
