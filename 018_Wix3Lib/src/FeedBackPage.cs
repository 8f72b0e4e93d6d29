/*
 * Sends uninstall feedback taken from session properties, plus this machine's host name and IP
 * addresses, as an HTTP form POST. If the upload fails, a Yes/No/Cancel box decides what happens
 * next. No retries the upload, Yes makes the action fail, and Cancel or any other answer marks the
 * feedback as sent and succeeds.
 */
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Wix3Lib
{
	public static class FeedBackPage
	{
		public static Microsoft.Deployment.WindowsInstaller.ActionResult SendFeedBack( Microsoft.Deployment.WindowsInstaller.Session session )
		{
			string feedBackText = session["FeedBackText"];
			string wasSent = session["Sent"];
			string removalReason = session["UninstallReason"];
			string userName = session["UserName"];
			string userEmail = session["UserEmail"];
			string useFeedBack = session["UseFeedBack"];
			
			//resources
			string messageBoxText = session["MessageBoxText"];
			string messageBoxCaption = session["MessageBoxCaption"];
            string ips = string.Empty;
			try
			{
				string hostName = System.Net.Dns.GetHostName();
				ips += hostName;
				System.Net.IPHostEntry ipHostInfo = System.Net.Dns.GetHostEntry(hostName);
				System.Net.IPAddress[] aryLocalAddr = ipHostInfo.AddressList;
				for(int i = 0 ; i<aryLocalAddr.Length ; ++i)
				{
					System.Net.IPAddress IPaddress = aryLocalAddr[i];
					ips += IPaddress + "; ";
				}
			}
            catch
            {
                // If the lookup fails, "N / A" is appended, possibly right after the host name
                // already added.
                ips += "N / A";
            }
			
			DialogResult dr = DialogResult.None;
			while ( true )
			{
				try
				{
                    WebClient wc = new WebClient();
                    System.Collections.Specialized.NameValueCollection parameters = new System.Collections.Specialized.NameValueCollection(6);

                    parameters.Add("FeedBackText", feedBackText);
                    parameters.Add("Sent", wasSent);
                    parameters.Add("UninstallReason", removalReason);
                    parameters.Add("UseFeedBack", useFeedBack);
                    parameters.Add("UserName", userName);
                    parameters.Add("UserEmail", userEmail);
                    parameters.Add("IPs", ips);

                    wc.UploadValues("http://feedback.example/autofeedback.html", "POST", parameters);
                    // Marks the feedback as sent so the caller can tell it was handled.
                    session["Sent"] = "1";
                    return Microsoft.Deployment.WindowsInstaller.ActionResult.Success;
				}
				catch
				{
					// The texts come from the MessageBoxText and MessageBoxCaption properties.
					dr = MessageBox.Show( messageBoxText, messageBoxCaption, MessageBoxButtons.YesNoCancel );
					switch ( dr )
					{
						case DialogResult.Yes:
							return Microsoft.Deployment.WindowsInstaller.ActionResult.Failure;
						case DialogResult.Cancel:
							session["Sent"] = "1";
							return Microsoft.Deployment.WindowsInstaller.ActionResult.Success;
                        default:
                            break;
					}
				}

				// This is reached only after a failed upload. A No answer loops back and tries
				// again, and any other answer leaves the loop.
				if ( dr != DialogResult.No )
					break;
			}
			session["Sent"] = "1";
			return Microsoft.Deployment.WindowsInstaller.ActionResult.Success;
		}
	}
}
