using System.Collections.Generic;

namespace PrivaLio
{
    /// <summary>
    /// A profile's mail settings as the settings dialogs edit and the profile stores them: the
    /// recipients, the sender, and the login and encryption used on the mail server.
    /// </summary>
    public class SmtpSettings
    {
        public List<string> Emails { get; set; } = new List<string>();
        public string From { get; set; } = string.Empty;
        public string Login { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public bool UseAuthentication { get; set; }
        public bool UseSSL { get; set; }
        public bool UseSSLImplicit { get; set; }
    }
}
