using System;
using System.IO;
using System.Net;
using System.Net.Mail;

namespace PrivaLio
{
    /// <summary>
    /// Sends one message with the server, login and encryption of the given settings. Explicit SSL
    /// (STARTTLS) and plain mail go through System.Net.Mail; implicit SSL (SMTPS, usually port 465),
    /// which System.Net.Mail can't speak, goes through System.Web.Mail's CDO fields (Windows).
    /// Failures are thrown to the caller.
    /// </summary>
    public class MailSender
    {
        private const string CdoConfiguration = "http://schemas.microsoft.com/cdo/configuration/";

        private readonly ISMTPSettings settings;
        private readonly MailMessage message;
        private readonly int timeout;

        public MailSender(ISMTPSettings settings, MailMessage message)
            : this(settings, message, 100000)
        {
        }

        /// <param name="timeout">Milliseconds allowed for the send.</param>
        public MailSender(ISMTPSettings settings, MailMessage message, int timeout)
        {
            this.settings = settings;
            this.message = message;
            this.timeout = timeout;
        }

        public void SmartSendMail()
        {
            // Checks that the server and port are given, as Mailer does.
            SmtpServer server = new SmtpServer(settings.SmtpServer, settings.SmtpPort);
            if (message.From == null)
                message.From = new MailAddress(settings.SmtpUserFrom);

            if (settings.SmtpUseSSL && settings.UseSSLImplicit)
            {
                SendImplicitSsl(server);
                return;
            }

            using (SmtpClient smtpClient = new SmtpClient(server.Server, server.Port))
            {
                smtpClient.Timeout = timeout;
                smtpClient.EnableSsl = settings.SmtpUseSSL;
                if (settings.SmtpAuth)
                    smtpClient.Credentials = new NetworkCredential(settings.SmtpUserName, settings.SmtpPass);
                smtpClient.Send(message);
            }
        }

#pragma warning disable 618
        private void SendImplicitSsl(SmtpServer server)
        {
            System.Web.Mail.MailMessage mail = new System.Web.Mail.MailMessage();
            mail.From = message.From.ToString();
            mail.To = message.To.ToString().Replace(',', ';');
            mail.Cc = message.CC.ToString().Replace(',', ';');
            mail.Bcc = message.Bcc.ToString().Replace(',', ';');
            mail.Subject = message.Subject;
            mail.Body = message.Body;
            mail.BodyFormat = message.IsBodyHtml ? System.Web.Mail.MailFormat.Html : System.Web.Mail.MailFormat.Text;
            if (message.BodyEncoding != null)
                mail.BodyEncoding = message.BodyEncoding;
            foreach (Attachment attachment in message.Attachments)
                // System.Web.Mail attaches by path; the callers' attachments are all read from files.
                mail.Attachments.Add(new System.Web.Mail.MailAttachment(((FileStream)attachment.ContentStream).Name));

            mail.Fields[CdoConfiguration + "sendusing"] = 2;
            mail.Fields[CdoConfiguration + "smtpserver"] = server.Server;
            mail.Fields[CdoConfiguration + "smtpserverport"] = server.Port;
            mail.Fields[CdoConfiguration + "smtpusessl"] = true;
            mail.Fields[CdoConfiguration + "smtpconnectiontimeout"] = Math.Max(1, timeout / 1000);
            if (settings.SmtpAuth)
            {
                mail.Fields[CdoConfiguration + "smtpauthenticate"] = 1;
                mail.Fields[CdoConfiguration + "sendusername"] = settings.SmtpUserName;
                mail.Fields[CdoConfiguration + "sendpassword"] = settings.SmtpPass;
            }
            System.Web.Mail.SmtpMail.SmtpServer = server.Server;
            System.Web.Mail.SmtpMail.Send(mail);
        }
#pragma warning restore 618
    }
}
