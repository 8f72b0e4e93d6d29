using System;
using System.Diagnostics;
using System.Net.Mail;

using PrivaLio;

/// <summary>
/// Mails a notice to the profile's recipients through the profile's SMTP server and port, from its
/// sender address, as MailDialog's Test button does. A run without a user (scheduled) has no one
/// to tell of a failure, so it is traced.
/// </summary>
internal sealed class Notifier
{
    public void Send( MailProfile profile, string text )
    {
        try
        {
            using ( MailMessage message = new MailMessage() )
            {
                message.From = new MailAddress( profile.AccountId );
                foreach ( string strEmailAddress in profile.Recipients )
                    message.To.Add( strEmailAddress );
                message.Subject = "BPR";
                message.Body = text;
                new Mailer().SendMail( new SmtpServer( profile.MachineName, profile.Limit ), message );
            }
            Trace.TraceInformation( "Notice sent to " + string.Join( VerifyMail.SEPARATOR, profile.Recipients.ToArray() ) );
        }
        catch ( Exception ex )
        {
            Trace.TraceInformation( "The notice could not be sent: " + ex.Message );
        }
    }
}
