/*
 * Sends a MailMessage through an SMTP host described by an SmtpServer, which checks its host and
 * port once at construction and exposes them read-only. Any failure while sending reaches callers
 * as an InvalidOperationException.
 */
using System;
using System.Net.Mail;
using System.Security.Cryptography;
namespace PrivaLio
{
  public class Mailer
  {
    public void SendMail(SmtpServer serverParams, MailMessage message)
    {
      try
      {
        // Timeout is in milliseconds, so 1000000 waits about 1000 seconds.
        var smtpClient = new SmtpClient { Host = serverParams.Server, Port = serverParams.Port, Timeout = 1000000};
        smtpClient.Send(message);
      }
      catch (Exception ex)
      {
        // The outer and inner messages are joined with no separator, and only their text is
        // carried into the new exception.
        var errMessage= ex.Message + (ex.InnerException == null ? String.Empty : ex.InnerException.Message);
        throw new InvalidOperationException(errMessage);
      }
      
    }
  }
  public class SmtpServer
  {
    private string _server;
    private int _port;

    public SmtpServer(string server, int port)
    {
      if (String.IsNullOrEmpty(server))
      {
        throw new ArgumentNullException("Server name is empty");
      }
      // Only zero is rejected here, so a negative port passes this check.
      if (port == 0)
      {
        throw new ArgumentNullException("Server port is empty");
      }
      _server = server;
      _port = port;
    }
    public string Server
    {
      get
      {
        return _server;
      }
    }

    public int Port
    {
      get { return _port; }
      
    }
  }
}
