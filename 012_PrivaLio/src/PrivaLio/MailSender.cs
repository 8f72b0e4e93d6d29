using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace PrivaLio
{
    /// <summary>
    /// Sends one message with the server, login and encryption of the given settings. Explicit SSL
    /// (STARTTLS) and plain mail go through System.Net.Mail; implicit SSL (SMTPS, usually port 465),
    /// which System.Net.Mail can't speak, is spoken here over a TLS stream.
    /// Failures are thrown to the caller.
    /// </summary>
    public class MailSender
    {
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

        /// <summary>
        /// SMTP over a TLS connection opened at once (SMTPS). System.Net.Mail writes the message
        /// into a pickup folder and the text is sent from there; the server's certificate is checked
        /// as SmtpClient checks it (ServicePointManager.ServerCertificateValidationCallback).
        /// </summary>
        private void SendImplicitSsl(SmtpServer server)
        {
            string pickup = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pickup);
            try
            {
                using (SmtpClient writer = new SmtpClient())
                {
                    writer.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    writer.PickupDirectoryLocation = pickup;
                    writer.Send(message);
                }
                string data = File.ReadAllText(Directory.GetFiles(pickup)[0]);
                // Envelope lines some writers put first are not part of the message.
                while (data.StartsWith("X-Sender:") || data.StartsWith("X-Receiver:"))
                    data = data.Substring(data.IndexOf("\r\n") + 2);

                using (TcpClient tcp = new TcpClient(server.Server, server.Port))
                using (SslStream ssl = new SslStream(tcp.GetStream(), false, ServicePointManager.ServerCertificateValidationCallback))
                {
                    tcp.ReceiveTimeout = timeout;
                    tcp.SendTimeout = timeout;
                    ssl.AuthenticateAsClient(server.Server);
                    StreamReader reader = new StreamReader(ssl, Encoding.ASCII);
                    Command(ssl, reader, null, 220);
                    Command(ssl, reader, "EHLO " + Dns.GetHostName(), 250);
                    if (settings.SmtpAuth)
                    {
                        Command(ssl, reader, "AUTH LOGIN", 334);
                        Command(ssl, reader, Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.SmtpUserName)), 334);
                        Command(ssl, reader, Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.SmtpPass)), 235);
                    }
                    Command(ssl, reader, "MAIL FROM:<" + message.From.Address + ">", 250);
                    foreach (MailAddress to in message.To.Concat(message.CC).Concat(message.Bcc))
                        Command(ssl, reader, "RCPT TO:<" + to.Address + ">", 250);
                    Command(ssl, reader, "DATA", 354);
                    // A line that starts with a dot gets a second one, so no line ends the data early.
                    Command(ssl, reader, ("\r\n" + data.TrimEnd('\r', '\n')).Replace("\r\n.", "\r\n..").Substring(2) + "\r\n.", 250);
                    Command(ssl, reader, "QUIT", 221);
                }
            }
            finally
            {
                Directory.Delete(pickup, true);
            }
        }

        /// <summary>
        /// Sends one command (none: only reads the greeting) and reads the reply, whose last line
        /// must carry the expected code.
        /// </summary>
        private static void Command(Stream stream, StreamReader reader, string command, int expected)
        {
            if (command != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(command + "\r\n");
                stream.Write(bytes, 0, bytes.Length);
            }
            string line;
            do
            {
                line = reader.ReadLine();
                if (line == null)
                    throw new SmtpException("The server closed the connection.");
            }
            while (line.Length > 3 && line[3] == '-');
            if (!line.StartsWith(expected.ToString()))
                throw new SmtpException(line);
        }
    }
}
