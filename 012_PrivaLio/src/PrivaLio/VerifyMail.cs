using System;
using System.Collections;
using System.Net.Mail;
using System.Windows.Forms;

namespace PrivaLio
{
    /// <summary>
    /// Checks mail settings typed into a dialog and sends a test message with them. Address lists
    /// are separated by ';' (SEPARATOR) or ','.
    /// </summary>
    public static class VerifyMail
    {
        public const string SEPARATOR = ";";
        private const string Caption = "Mail settings";

        /// <summary>
        /// The addresses of a list, trimmed, empty entries dropped.
        /// </summary>
        public static ArrayList GetAsArrayList(string addresses)
        {
            ArrayList list = new ArrayList();
            if (string.IsNullOrEmpty(addresses))
                return list;
            foreach (string address in addresses.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (address.Trim().Length > 0)
                    list.Add(address.Trim());
            }
            return list;
        }

        /// <summary>
        /// True when the recipients, server, port and sender are usable; else tells the user what is
        /// wrong and returns false.
        /// </summary>
        public static bool CheckMailParams(string to, string smtpServer, string smtpPort, string from)
        {
            string error = null;
            ArrayList recipients = GetAsArrayList(to);
            int port;
            if (recipients.Count == 0)
                error = "Enter at least one recipient address.";
            else if (string.IsNullOrEmpty(smtpServer) || smtpServer.Trim().Length == 0)
                error = "Enter the SMTP server.";
            else if (!int.TryParse(smtpPort, out port) || port < 1 || port > 65535)
                error = "The SMTP port must be a number from 1 to 65535.";
            else if (!IsAddress(from))
                error = "The sender address is not valid: " + from;
            else
            {
                foreach (string recipient in recipients)
                {
                    if (!IsAddress(recipient))
                    {
                        error = "The recipient address is not valid: " + recipient;
                        break;
                    }
                }
            }
            if (error == null)
                return true;
            MessageBox.Show(error, Caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            return false;
        }

        /// <summary>
        /// Sends a test message without login or encryption.
        /// </summary>
        public static void MailVerify(string to, string smtpServer, string smtpPort, string from, string text)
        {
            SmartMailVerify(to, smtpServer, smtpPort, from, text, string.Empty, string.Empty, false, false, false);
        }

        /// <summary>
        /// Sends a test message, text as subject and body, to each recipient with the given login and
        /// encryption, and tells the user the result.
        /// </summary>
        public static void SmartMailVerify(string to, string smtpServer, string smtpPort, string from, string text,
            string userName, string password, bool useAuth, bool useSSL, bool useSSLImplicit)
        {
            if (!CheckMailParams(to, smtpServer, smtpPort, from))
                return;
            SMTPSettings settings = new SMTPSettings();
            settings.SmtpServer = smtpServer.Trim();
            settings.SmtpPort = int.Parse(smtpPort);
            settings.SmtpUserFrom = from.Trim();
            settings.SmtpAuth = useAuth;
            settings.SmtpUserName = userName;
            settings.SmtpPass = password;
            settings.SmtpUseSSL = useSSL;
            settings.UseSSLImplicit = useSSLImplicit;
            try
            {
                using (MailMessage message = new MailMessage())
                {
                    foreach (string recipient in GetAsArrayList(to))
                        message.To.Add(recipient);
                    message.Subject = text;
                    message.Body = text;
                    new MailSender(settings, message).SmartSendMail();
                }
                MessageBox.Show("The test message was sent to " + to + ".", Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                    message += " " + ex.InnerException.Message;
                MessageBox.Show("The test message could not be sent: " + message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        private static bool IsAddress(string address)
        {
            if (string.IsNullOrEmpty(address) || address.Trim().Length == 0)
                return false;
            try
            {
                return new MailAddress(address.Trim()).Address.Length > 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
