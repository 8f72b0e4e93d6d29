namespace PrivaLio
{
    /// <summary>
    /// Class SMTPSettings: mail server settings handed to MailSender. (The file is named apart from
    /// SmtpSettings.cs, whose class name differs only in case.)
    /// </summary>
    public class SMTPSettings : ISMTPSettings
    {
        public string SmtpServer { get; set; }
        public int SmtpPort { get; set; }
        public string SmtpUserFrom { get; set; }
        public bool SmtpAuth { get; set; }
        public string SmtpUserName { get; set; }
        public string SmtpPass { get; set; }
        public bool SmtpUseSSL { get; set; }
        public bool UseSSLImplicit { get; set; }
    }
}
