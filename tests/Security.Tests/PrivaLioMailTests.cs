using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PrivaLio;
using Xunit;

namespace Security.Tests
{
    [Collection("WinForms")]
    public class PrivaLioMailTests
    {
        [Fact]
        public void MailSenderDeliversToTheSmtpServer()
        {
            string text = Deliver(string.Empty, false);
            Assert.Contains("From: tracker@example.test", text);
            Assert.Contains("To: admin@example.test", text);
            Assert.Contains("report body", text);
        }

        [Fact]
        public void MailSenderSpeaksImplicitSslItself()
        {
            string dir = Run.TempDir(), cert = Path.Combine(dir, "c.pem"), key = Path.Combine(dir, "k.pem");
            Process.Start(new ProcessStartInfo("openssl", "req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=127.0.0.1 -keyout " + key + " -out " + cert)
                { UseShellExecute = false, RedirectStandardError = true }).WaitForExit();
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            try
            {
                string text = Deliver("--smtpscert " + cert + " --smtpskey " + key, true);
                Assert.Contains("To: admin@example.test", text);
                // A body line that starts with a dot arrives as it was written.
                Assert.Contains("\n.signature\n", text.Replace("\r", string.Empty));
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        /// <summary>Sends one report through MailSender to an aiosmtpd started for it; gives what the server printed.</summary>
        static string Deliver(string serverArgs, bool implicitSsl)
        {
            string subject = "Inactive users " + Guid.NewGuid();
            return Receive(serverArgs, subject, port =>
            {
                var settings = new SMTPSettings
                {
                    SmtpServer = "127.0.0.1", SmtpPort = port, SmtpUserFrom = "tracker@example.test",
                    SmtpUseSSL = implicitSsl, UseSSLImplicit = implicitSsl
                };
                var mail = new MailMessage { Subject = subject, Body = "report body\r\n.signature\r\nend" };
                mail.To.Add("admin@example.test");
                new MailSender(settings, mail, 100000).SmartSendMail();
            });
        }

        /// <summary>Starts aiosmtpd on a free loopback port for send(port); gives what it printed once a message holding text arrived.</summary>
        internal static string Receive(string serverArgs, string text, Action<int> send)
        {
            int port = Run.FreePort();
            string log = Path.Combine(Run.TempDir(), "smtp.log");
            var psi = new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + port + " " + serverArgs)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (var server = Process.Start(psi))
            using (var output = File.CreateText(log))
            {
                server.OutputDataReceived += (s, e) => { lock (output) output.WriteLine(e.Data); };
                server.BeginOutputReadLine();
                try
                {
                    WaitForPort(port);
                    send(port);
                    return WaitForText(output, log, text);
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        [Fact]
        public void MailSenderRefusesAServerWithoutPort()
        {
            var settings = new SMTPSettings { SmtpServer = "127.0.0.1", SmtpPort = 0, SmtpUserFrom = "a@example.test" };
            var mail = new MailMessage("a@example.test", "b@example.test", "s", "b");
            Assert.Throws<ArgumentNullException>(() => new MailSender(settings, mail).SmartSendMail());
        }

        [Fact]
        public void AddressListsSplitOnEitherSeparator()
        {
            var list = VerifyMail.GetAsArrayList(" a@x.test;b@y.test,, c@z.test ;");
            Assert.Equal(new object[] { "a@x.test", "b@y.test", "c@z.test" }, list.ToArray());
            Assert.Empty(VerifyMail.GetAsArrayList(string.Empty));
        }

        [Fact]
        public void CheckMailParamsAcceptsGoodSettings()
        {
            string shown = null;
            bool ok = Run.WithMessageBoxes(() => VerifyMail.CheckMailParams("a@x.test;b@y.test", "127.0.0.1", "2525", "me@x.test"), t => shown = t);
            Assert.True(ok);
            Assert.Null(shown);
        }

        [Theory]
        [InlineData("", "127.0.0.1", "25", "me@x.test", "recipient")]
        [InlineData("a@x.test;not an address", "127.0.0.1", "25", "me@x.test", "not an address")]
        [InlineData("a@x.test", " ", "25", "me@x.test", "SMTP server")]
        [InlineData("a@x.test", "127.0.0.1", "70000", "me@x.test", "port")]
        [InlineData("a@x.test", "127.0.0.1", "25", "me", "sender")]
        public void CheckMailParamsTellsWhatIsWrong(string to, string server, string port, string from, string expected)
        {
            string shown = null;
            bool ok = Run.WithMessageBoxes(() => VerifyMail.CheckMailParams(to, server, port, from), t => shown = t);
            Assert.False(ok);
            Assert.Contains(expected, shown);
        }

        /// <summary>Runs action, closing every message box it shows and handing its text to seen.</summary>
        static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("SMTP server did not start");
        }

        static string WaitForText(StreamWriter output, string log, string text)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (output) output.Flush();
                string all;
                using (var r = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    all = r.ReadToEnd();
                if (all.Contains(text) && all.Contains("END MESSAGE")) return all;
                Thread.Sleep(100);
            }
            throw new TimeoutException("message not seen by the SMTP server");
        }
    }
}
