/*
 * Sends HTML notification e-mails over SMTP and scrambles byte arrays with a keyed stream.
 * MailNotifier is built from a task settings object and a message body. SendToRecipients mails
 * that body, with an optional attachment, to a supplied address list. NotifyAdministrators deletes
 * two content files, wraps the body in report sections and mails it to the task's admin list. Both
 * paths send each address its own message through MessageSend and record failures in lastError
 * instead of throwing. ByteScrambler XORs data in place with bytes from a seeded generator and the
 * previous input byte.
 */
using System.Collections;
using System.IO;
using DSM;
using System;
using System.Text;
using System.Diagnostics;
using PrivaLio;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Threading;

#region -------------------------------------------- сlass MailNotifier-----------------------------------
public sealed class MailNotifier
{
	/// <summary>
	/// Task settings that supply the SMTP host, port, sender and admin addresses for every send.
	/// </summary>
	private CTaskInfo m_ti;
	private string m_msg;
	private string m_reportName;
	private string m_attachmentPath = string.Empty;
	private string m_subjectSuffix = string.Empty;
	/// <summary>
	/// An empty value makes SendToRecipients build its subject from the default recipient subject
	/// plus the suffix.
	/// </summary>
	private string m_subject = string.Empty;
	/// <summary>
	/// Cleared before each address is tried, so after a loop it holds only the last address's
	/// error, or is empty if that send succeeded.
	/// </summary>
	public string lastError = string.Empty;

	#region ------------------------------------ Methods -------------------------------------

	#region ------------------ Constructors -------------------

	/// <summary>
	/// The body is kept as given; SendToRecipients sends it unchanged, while NotifyAdministrators
	/// wraps it through MessageMake.
	/// </summary>
	public MailNotifier(CTaskInfo ti, string msg)
	{
		this.m_ti = ti;
		this.m_msg = msg;
	}
	#endregion Constructors

	#region ------------------ Provate\Public methods -------------------

	#region ---------- Properties ---------
	public string GetAttachmentPath()
	{
		return this.m_attachmentPath;
	}

	/// <summary>
	/// Read on each SendToRecipients pass, so set it before that call for the file to be attached.
	/// </summary>
	public void SetAttachmentPath(string value)
	{
		this.m_attachmentPath = value;
	}

	public string GetReportName()
	{
		return this.m_reportName;
	}

	public void SetReportName(string value)
	{
		this.m_reportName = value;
	}

	public string GetSubjectSuffix()
	{
		return this.m_subjectSuffix;
	}

	public void SetSubjectSuffix(string value)
	{
		this.m_subjectSuffix = value;
	}

	public string GetSubject()
	{
		return this.m_subject;
	}

	public void SetSubject(string value)
	{
		this.m_subject = value;
	}
	#endregion Properties

	/// <summary>
	/// Returns true if at least one address was sent without an exception; an empty list or all
	/// failures give false.
	/// </summary>
	public bool SendToRecipients(ArrayList userMailAddress)
	{
		var result = false;
		foreach (string user in userMailAddress)
		{
			var mailMsg = new MailMessage();
			if (this.m_subject == string.Empty)
				mailMsg.Subject = Messages.RecipientNotificationSubject + GetSubjectSuffix();
			else
				mailMsg.Subject = this.m_subject;
			mailMsg.IsBodyHtml = true;
			mailMsg.Body = this.m_msg;
			// The file is attached only when a path is set and the license check returns true;
			// otherwise the mail goes out without it.
			if (!string.IsNullOrEmpty(GetAttachmentPath()) && Program.License.GetLicense())
			{
				var attachment = new Attachment(GetAttachmentPath());
				mailMsg.Attachments.Add(attachment);
			}
			lastError = string.Empty;
			mailMsg.To.Clear();
			try
			{
				mailMsg.To.Add(user);
				MessageSend(this.m_ti, mailMsg);
				result = true;
			}
			catch(COMException ex)
			{
				lastError = ex.Message + (ex.InnerException != null ? ex.InnerException.Message : string.Empty);
				CEventLog.GetInstance().LogEvent("CAD",string.Format(Messages.UserNotifyFailed,user,lastError));
				Trace.TraceInformation(string.Format(Messages.UserNotifyFailed,user,lastError), new object[] { "CAD" });
			}
			catch (Exception ex)
			{
				lastError = ex.Message  + (ex.InnerException != null ? ex.InnerException.Message : string.Empty);
				CEventLog.GetInstance().LogEvent("CAD",string.Format(Messages.UserNotifyFailed,user,lastError));
				Trace.TraceInformation(string.Format(Messages.UserNotifyFailed,user,lastError), new object[] { "CAD" });
			}
		}
		return result;
	}

	/// <summary>
	/// Builds the body from a formatted header, the license status, the message with two line
	/// breaks and system info. If a section throws, the text built so far is still returned and the
	/// error is traced and logged.
	/// </summary>
	private string MessageMake(CTaskInfo ti, string str)
	{
		var sb = new StringBuilder();
		try
		{
			sb.Append(ReportBuilder.FormatMessage(string.Empty));
			sb.Append(ReportBuilder.BuildLicenseStatus());
			sb.Append(str + "<br><br>");
			sb.Append(ReportBuilder.BuildSystemInfo());
		}
		catch (Exception ex)
		{
			Trace.TraceInformation("Error getting report body");
			Trace.TraceInformation(ex.Message);
			Trace.TraceInformation(ex.StackTrace);
			if (string.IsNullOrEmpty(CTaskInfo.strError))
			{
				CTaskInfo.strError = "Error getting report body: " + Messages.CompareFailWarning + ex.Message;
				CEventLog.GetInstance().LogEvent("EllaVan Auditor for Active Directory", CTaskInfo.strError);
			}
			if (string.IsNullOrEmpty(ti.strErrorGP))
			{
				CTaskInfo.strError = "Error getting report body: " + Messages.CompareFailWarning + ex.Message;
				Trace.TraceError(CTaskInfo.strError);
				CEventLog.GetInstance().LogEvent("EllaVan Auditor for Active Directory", ti.strErrorGP);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Uses a fixed admin subject plus suffix, ignores m_subject and sends no attachment. It
	/// returns true even when every send fails; lastError holds the last failure.
	/// </summary>
	public bool NotifyAdministrators(CTaskInfo ti)
	{
		var fileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Messages.contentTXTFileName;
		if (File.Exists(fileName))
		{
			File.Delete(fileName);
		}
		fileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Messages.contentXLSFileName;
		if (File.Exists(fileName))
		{
			File.Delete(fileName);
		}

		// The body is built once and shared by every admin message.
		var Message = MessageMake(ti, this.m_msg);
		Trace.TraceInformation("List.Count is {0}", this.m_ti.lstAdminAddrs.Count);
		foreach (string str2 in this.m_ti.lstAdminAddrs)
		{
			var mailMsg = new MailMessage();
			mailMsg.Subject = Messages.AdminNotificationSubject + GetSubjectSuffix();
			mailMsg.IsBodyHtml = true;
			mailMsg.Body = Message;
			lastError = string.Empty;
			mailMsg.To.Clear();
			try
			{
				Trace.TraceInformation("Sending to " + str2);
				mailMsg.To.Add(str2);
				MessageSend(this.m_ti, mailMsg);
			}
			catch(COMException ex)
			{
				lastError = ex.Message + (ex.InnerException != null ? ex.InnerException.Message : string.Empty);
				CEventLog.GetInstance().LogEvent("CAD",string.Format(Messages.UserNotifyFailed,str2,lastError));
				Trace.TraceInformation(string.Format(Messages.UserNotifyFailed,str2,lastError), new object[] { "CAD" });
			}
			catch (Exception ex)
			{
				lastError = ex.Message + (ex.InnerException != null ? ex.InnerException.Message : string.Empty);
				CEventLog.GetInstance().LogEvent("CAD",string.Format(Messages.UserNotifyFailed,str2,lastError));
				Trace.TraceInformation(string.Format(Messages.UserNotifyFailed,str2,lastError), new object[] { "CAD" });
			}
		}
		return true;
	}

	/// <summary>
	/// Makes a new SmtpClient per message with an empty credential. The timeout is in milliseconds,
	/// about 16.7 minutes. The message is disposed only after Send returns.
	/// </summary>
	private void MessageSend(CTaskInfo ti, MailMessage mm)
	{
		var mailClient = new SmtpClient();
		mailClient.Host = ti.strSmtpServer;
		mailClient.Port = ti.nSmtpPort;
		mailClient.Timeout = 1000000;
		var networkCredential = new NetworkCredential();
		mailClient.Credentials = networkCredential;
		mm.SubjectEncoding = Encoding.UTF8;
		mm.BodyEncoding = Encoding.UTF8;
		if(ti.strSmtpUser.Contains("@"))
			mm.From = new MailAddress(ti.strSmtpUser);
		else
			mm.From = new MailAddress(ti.strSmtpUser + "@" + ti.strDomainName);
		mailClient.Send(mm);
		mm.Dispose();
	}

	/// <summary>
	/// Returns true as soon as the recipient matches any mask and false when none match or the list
	/// is empty.
	/// </summary>
	private bool IsRecipientAllowed(string recepient, ArrayList prohibitedMask)
	{
		foreach (string regEx in prohibitedMask)
		{
			var str = regEx;
			str = str.Trim();
			// Backslashes are doubled before dots are escaped, so the backslashes added for dots
			// are not doubled again.
			str = str.Replace(@"\", @"\\");
			str = str.Replace(@".", @"\.");
			str = str.Replace(@"*", @"[^ ]*");
			// A blank mask matches any recipient without spaces.
			if (str.Length == 0)
				str = @"[^ ]*";
			// The pattern is anchored at both ends and ignores case, so the whole address must
			// match.
			if (Regex.IsMatch(recepient, @"^(" + str + @")$", RegexOptions.IgnoreCase))
				return true;
		}
		return false;
	}
	#endregion Provate\Public methods
	#endregion Methods
}
#endregion MailNotifier
#region -------------------------------------------- сlass ByteScrambler-----------------------------------
internal static class ByteScrambler
{
	// Methods
	public static byte[] Transform(byte[] key, byte[] data)
	{
		// The key must hold at least three bytes: bytes 0 and 2 form the seed and byte 1 is mixed
		// into every output byte.
		int offset = 11;
		uint seed = ((uint) key[0]) | (((uint) key[2]) << 8);
		byte keyByte = key[1];
		// Raises a small seed by steps of 3 until it reaches 11, e.g. 5 becomes 8 and then 11.
		while (seed < offset)
		{
			seed += 3;
		}
		// With key byte 1 this gives 22 ^ 8 = 30, and with seed 11 the starting state is 11 + 240
		// = 251.
		byte previous = (byte) ((offset + 11) ^ (keyByte + 7));
		uint state = seed + (((uint) previous) << 3);
		uint randomBits = 0xffff;
		int length = data.Length;
		for (int i = 0; i < length; i++)
		{
			// The state advances once every two bytes. The even byte uses bits 16 to 23 of the new
			// state and the odd byte uses bits 24 to 31.
			if ((i & 1) == 0)
			{
				// The multiply and add wrap around in uint arithmetic.
				state = (state * 0x343fdU) + 0x269ec3U;
				randomBits = state >> 0x10;
			}
			byte mask = (byte) randomBits;
			randomBits = randomBits >> 8;
			byte original = data[i];
			data[i] = (byte)( original ^ (keyByte ^ (previous + 3)) ^ mask);
			// The chain carries the unmodified input byte, not the output byte, into the next
			// position.
			previous = original;
		}
		// The input array is changed in place and the same array is returned.
		return data;
	}

}
#endregion ByteScrambler class
