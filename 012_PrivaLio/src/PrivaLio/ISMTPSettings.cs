namespace PrivaLio
{
    /// <summary>
    /// What MailSender needs to reach a mail server: address, port, sender, login and encryption.
    /// </summary>
    public interface ISMTPSettings
    {
        string SmtpServer { get; }
        int SmtpPort { get; }
        string SmtpUserFrom { get; }
        bool SmtpAuth { get; }
        string SmtpUserName { get; }
        string SmtpPass { get; }
        bool SmtpUseSSL { get; }
        bool UseSSLImplicit { get; }
    }
}
