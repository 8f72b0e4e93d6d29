/*
 * Emails inactive-user reports to every admin address, and to each manager a report listing that
 * manager's own users. Admin reports are split into batches whose size and empty-report behaviour
 * come from the registry. Each batch goes through one routine that either builds an HTML body or
 * sends a CSV attachment. HTML mail goes out through SmtpClient, or through System.Web.Mail when
 * implicit SSL is set; CSV mail uses a separate mail sender class. Send failures are caught per
 * recipient and written to StrLastError, so one bad address does not stop the others. Manager
 * addresses are resolved in Active Directory before sending.
 */
using System;
using System.Collections;
using System.Diagnostics;
using IUTLib;

namespace ADInactUserTracker
{
  class CMailer
  {
    /// <summary>
    /// Holds only the most recent failure text. Each send loop resets it before every recipient, so
    /// after a loop it reflects the last recipient tried.
    /// </summary>
    public string StrLastError = "";

    #region MembersToAdmins

    /// <summary>
    /// Sorts the users, drops those skipped by the rule below, and sends the rest in batches of at
    /// most n. Example with n = 2500 and 6000 kept users: batches of 2500 and 2500 go out inside
    /// the loop, and the remaining 1000 go out after it.
    /// </summary>
    public void SendMailToAdmins(CTaskInfo ti, ArrayList lstUsers, ArrayList lstFdc)
    {
      lstUsers.Sort(new ObjectComparer());
      // Stays true only while no batch has been sent. Together with the registry flag, it decides
      // whether an empty report goes out.
      bool isSendEmptyReport = true;
      int n = GetN();
      bool bIsSendEmptyReport = GetsendEmptyReport();
      ArrayList lstUserInfo = new ArrayList(n);
      for (int i = 0; i < lstUsers.Count; i++)
      {
        // A user is left out only when disabled and without out-report info. Enabled users, and
        // disabled users with such info, are always reported.
        if (!((IUTLib.ADInactUserTracker.SUserInfo)lstUsers[i]).Enabled && string.IsNullOrEmpty(((IUTLib.ADInactUserTracker.SUserInfo)lstUsers[i]).userOutReportInfo))
        {
          if (Program.TraceLevel > 0)
          {
            Trace.TraceInformation("user: " + ((IUTLib.ADInactUserTracker.SUserInfo)lstUsers[i]).sAMAccountName);
            Trace.TraceInformation("is skipped: Enabled - " + ((IUTLib.ADInactUserTracker.SUserInfo)lstUsers[i]).Enabled + ", reportInfo - " + ((IUTLib.ADInactUserTracker.SUserInfo)lstUsers[i]).userOutReportInfo);
          }
          continue;
        }
        lstUserInfo.Add(lstUsers[i]);
        // The count is checked right after each add, so a batch is sent the moment it reaches
        // exactly n entries. The list is cleared afterwards so the next batch starts fresh.
        if (lstUserInfo.Count % n == 0)
        {
          isSendEmptyReport = false;
          SendMailToAdmins_internal(ti, lstUserInfo, lstFdc);
          lstUserInfo.Clear();
        }
      }
      // Sends the partial last batch. Without this step, users beyond the last full multiple of n
      // would never be mailed.
      if (lstUserInfo.Count > 0)
      {
        isSendEmptyReport = false;
        SendMailToAdmins_internal(ti, lstUserInfo, lstFdc);
      }
      // Reached only when nothing was sent and the registry allows empty reports. lstUserInfo is
      // empty here, so admins get a report with no user rows.
      if (isSendEmptyReport && bIsSendEmptyReport)
      {
        SendMailToAdmins_internal(ti, lstUserInfo, lstFdc);
      }
    }

    /// <summary>
    /// Reads the SendEmptyReport DWORD and treats only the value 1 as true. If the key or value is
    /// missing, the result is true; if the value is not an Int32, the cast throws, the error is
    /// logged and the result is also true.
    /// </summary>
    private bool GetsendEmptyReport()
    {
      bool _SendEmptyReport = true;
      try
      {
        Microsoft.Win32.RegistryKey rKey;
        rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\EllaVan\Inactive Users Tracker");
        if (rKey == null)
          return _SendEmptyReport;
        object oRkValue = rKey.GetValue("SendEmptyReport");
        if (oRkValue != null)
          _SendEmptyReport = (((Int32)oRkValue) == 1);
      }
      catch (Exception ex)
      {
        Trace.TraceError("retrieving SendEmptyReport error: " + ex.ToString());
      }
      return _SendEmptyReport;
    }

    /// <summary>
    /// Reads MaxUsersPerReport as the batch size. It returns 2500 when the key or value is missing,
    /// or when the value cannot be cast to Int32.
    /// </summary>
    private int GetN()
    {
      int _n = 2500;
      try
      {
        Microsoft.Win32.RegistryKey rKey;
        rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\EllaVan\Inactive Users Tracker");
        if (rKey == null)
          return _n;
        object oRkValue = rKey.GetValue("MaxUsersPerReport");
        if (oRkValue != null)
          _n = ((Int32)oRkValue);
      }
      catch (Exception ex)
      {
        Trace.TraceError("retrieving MaxUsersPerReport error: " + ex.ToString());
      }
      return _n;
    }

    /// <summary>
    /// Picks the output format for one batch. CSV mode hands off completely; otherwise one HTML
    /// message is built once and sent separately to each admin address.
    /// </summary>
    private void SendMailToAdmins_internal(CTaskInfo ti, ArrayList lstUsers, ArrayList lstFdc)
    {
      if (ti.IsUseCSV)
      {
        SendCSVReport(ti, lstUsers, lstFdc);
        return;
      }

      var templatePath = SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion, SharedFuncs.GetManagedObjectName(ti), SharedFuncs.TemplateType.UserReport);
      var report = new IUTLib.ADInactUserTracker.CustomMailReportIUT(templatePath, Program.MbFullVersion);
      var messageToAdmin = new System.Net.Mail.MailMessage();
      var repBuilder = new CReport();

      messageToAdmin.IsBodyHtml = true;

      SetMailSubject(report, messageToAdmin);

      messageToAdmin.Body += repBuilder.CreateReportBody(ti, lstUsers, lstFdc, report.Header, report.Footer, report.ParseColumnsHeader, report.ParseColumnsBody, report.EndReport, SharedFuncs.TemplateType.UserReport);

      // The report body goes to the notifier only when no error or warning has been flagged there
      // yet.
      if (!(CNotifier.IsError || CNotifier.IsWarning))
        CNotifier.ErrorText(messageToAdmin.Body);

      foreach (string sTo in ti.lstAdminAddrs)
      {
        StrLastError = "";

        // The same message object is reused for every address. Clearing To first means each send
        // goes to exactly one admin.
        messageToAdmin.To.Clear();

        try
        {
          messageToAdmin.To.Add(sTo);
          SendMail(ti, messageToAdmin);
        }
        catch (System.Runtime.InteropServices.COMException ex)
        {
          StrLastError = string.Format("{0}{1}", ex.Message, ex.InnerException);
          if (Program.WriteEventLog)
            PrivaLio.CEventLog.GetInstance().LogEvent("WRN", string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN,
              sTo, StrLastError));
          CNotifier.ErrorText(string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN,
              sTo, StrLastError));
          Trace.WriteLine(string.Format("COMException in CMailer.SendMailsToAdmins: {0}", ex));
        }
        catch (Exception ex)
        {
          StrLastError = string.Format("{0}{1}", ex.Message, ex.InnerException);
          if (Program.WriteEventLog)
            PrivaLio.CEventLog.GetInstance().LogEvent("WRN", string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN,
              sTo, StrLastError));
          CNotifier.ErrorText(string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN,
            sTo, StrLastError));
          Trace.WriteLine(string.Format("Exception in CMailer.SendMailsToAdmins: {0}", ex));
        }
      }
    }

    /// <summary>
    /// The template is used in full only when both the full-version flag is set and the template
    /// file exists on disk.
    /// </summary>
    private IUTLib.ADInactUserTracker.CustomMailReportIUT GetMailRepoprt(string templatePath)
    {
      var report = new IUTLib.ADInactUserTracker.CustomMailReportIUT(templatePath,
        Program.MbFullVersion && System.IO.File.Exists(templatePath));

      return report;
    }

    /// <summary>
    /// Writes the users to a CSV file, mails it as an attachment to all admins, then deletes the
    /// file. Any exception, including one from writing the CSV, is caught here. That path sends an
    /// error mail instead, and the delete step is not reached.
    /// </summary>
    private void SendCSVReport(CTaskInfo ti, ArrayList lstUsers, ArrayList lstFdc)
    {
      string csvReportPath = Properties.Resources.CSVReportFileName;
      try
      {
        using (var csvFile = new CsvFile(csvReportPath))
        {
          var reportBuilder = new CSVReportBuilder(csvFile);
          var templatePath = SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion, SharedFuncs.GetManagedObjectName(ti), SharedFuncs.TemplateType.UserReport);
          var report = this.GetMailRepoprt(templatePath);
          ReportDirector.Construct(reportBuilder, lstUsers, report);
          System.Net.Mail.Attachment attachment = null;
          try
          {
            var message = GetMailMessage(ti, reportBuilder, lstFdc, out attachment);
            SendMails(message, ti);
          }
          finally
          {
            // The attachment is disposed inside the using block, so it is released before the CSV
            // file itself is disposed and later deleted.
            if (attachment != null)
              attachment.Dispose();
          }
        }

        // Runs after the using block has closed the file. A failed delete is only traced.
        DeleteCSVReport(csvReportPath);
      }
      catch (Exception ex)
      {
        Trace.TraceError(string.Format("[Send mails to admins [CSV]] Exception {0}", ex));
        SendErrorMail(ti, ex);
      }
    }

    private void SendErrorMail(CTaskInfo ti, Exception ex)
    {
      var message = GetErrorMailMessage(ti, ex);
      SendMails(message, ti);
    }

    private void DeleteCSVReport(string csvReportPath)
    {
      try
      {
        System.IO.File.Delete(csvReportPath);
      }
      catch (Exception ex)
      {
        Trace.TraceError(string.Format("[Deleting CSV report] Error occered while deletings temp report file ({0}): {1}", csvReportPath, ex));
      }
    }

    /// <summary>
    /// Sends one message to each admin address through the mail sender class. Its settings take
    /// both the login name and the From address from strSmtpUser, not from strUserName. A failure
    /// for one address is traced and always written to the event log, and the loop then moves on.
    /// </summary>
    private void SendMails(System.Net.Mail.MailMessage mail, CTaskInfo ti)
    {
      Trace.TraceInformation(string.Format("[Send Mails] starting sending mails, mails count: {0}", ti.lstAdminAddrs.Count));
      var settings = new PrivaLio.SMTPSettings()
      {
        SmtpAuth = ti.bUseAuth,
        SmtpPass = ti.strSmtpPass,
        SmtpPort = ti.nSmtpPort,
        SmtpServer = ti.strSmtpServer,
        SmtpUserName = ti.strSmtpUser,
        SmtpUserFrom = ti.strSmtpUser,
        SmtpUseSSL = ti.bUseSSL,
        UseSSLImplicit = ti.bUseSSLImplicit
      };
      foreach (string sTo in ti.lstAdminAddrs)
      {
        // To is replaced on each pass, so each send reaches a single admin.
        mail.To.Clear();
        mail.To.Add(sTo);
        try
        {
          var mailSender = new PrivaLio.MailSender(settings, mail, 100000);
          mailSender.SmartSendMail();
        }
        catch (Exception ex)
        {
          Trace.TraceError(string.Format("[Send Mails] Error occured: {0}", ex));
          PrivaLio.CEventLog.GetInstance().LogEvent("WRN", string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN_CSV,
              mail.To, ex.Message));
        }

      }
      Trace.TraceInformation("[Send Mails] end");
    }

    /// <summary>
    /// Builds the CSV mail. The attachment comes from the builder's report output and is returned
    /// through attch so the caller can dispose it after sending. The subject falls back to the
    /// resource string when the template subject is null or empty, and {target} is replaced with
    /// the domain name.
    /// </summary>
    private System.Net.Mail.MailMessage GetMailMessage(CTaskInfo ti, CSVReportBuilder reportBuilder, ArrayList lstFdc, out System.Net.Mail.Attachment attch)
    {
      var templatePath = SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion, SharedFuncs.GetManagedObjectName(ti), SharedFuncs.TemplateType.UserReport);
      var message = new System.Net.Mail.MailMessage();
      var report = new IUTLib.ADInactUserTracker.CustomMailReportIUT(templatePath, true);
      attch = new System.Net.Mail.Attachment(((ReportBuilder)reportBuilder).GetReport());
      message.Attachments.Add(attch);
      message.Body = GetMessageBody(ti, lstFdc);
      message.IsBodyHtml = true;
      message.Subject = string.IsNullOrEmpty(report.Subject) ? Properties.Resources.STR_MAIL_SUBJ_ADMIN : report.Subject;
      message.Subject = message.Subject.Replace("{target}", ti.strDomainName);

      return message;
    }

    private string GetMessageBody(CTaskInfo ti, ArrayList lstFdc)
    {
      return CReport.CreateReportBodyForCSVAdmin(ti, lstFdc);
    }

    /// <summary>
    /// Builds the same subject as the CSV mail, but the body describes the exception message
    /// instead of carrying an attachment.
    /// </summary>
    private System.Net.Mail.MailMessage GetErrorMailMessage(CTaskInfo ti, Exception ex)
    {
      var templatePath = SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion, SharedFuncs.GetManagedObjectName(ti), SharedFuncs.TemplateType.UserReport);
      var message = new System.Net.Mail.MailMessage();
      var report = new IUTLib.ADInactUserTracker.CustomMailReportIUT(templatePath, true);
      message.Body = GetErrorMessageBody(ti, ex.Message);
      message.IsBodyHtml = true;
      message.Subject = string.IsNullOrEmpty(report.Subject) ? Properties.Resources.STR_MAIL_SUBJ_ADMIN : report.Subject;
      message.Subject = message.Subject.Replace("{target}", ti.strDomainName);

      return message;
    }

    private string GetErrorMessageBody(CTaskInfo ti, string error)
    {
      return CReport.CreateErrorReportBodyForCSVAdmin(ti, error);
    }

    /// <summary>
    /// Sends an error report to every admin. A failure for an address is written to the event log
    /// only if WriteEventLog is set, and is never traced here.
    /// </summary>
    public void SendMailToAdmins(CTaskInfo ti, string sError)
    {
      var templatePath = SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion, SharedFuncs.GetManagedObjectName(ti), SharedFuncs.TemplateType.UserReport);
      var report = new IUTLib.ADInactUserTracker.CustomMailReportIUT(templatePath, Program.MbFullVersion);

      var messageAdmin = new System.Net.Mail.MailMessage();

      messageAdmin.IsBodyHtml = true;

      SetMailSubject(report, messageAdmin);
      messageAdmin.Body += CReport.CreateReportBody(ti, sError, report.Header, report.Footer);

      foreach (string sTo in ti.lstAdminAddrs)
      {
        StrLastError = "";

        messageAdmin.To.Clear();

        try
        {
          messageAdmin.To.Add(sTo);
          SendMail(ti, messageAdmin);
        }
        catch (System.Runtime.InteropServices.COMException ex)
        {
          StrLastError = string.Format("{0}{1}", ex.Message, ex.InnerException);
          if (Program.WriteEventLog)
            PrivaLio.CEventLog.GetInstance().LogEvent("WRN", string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN,
              sTo, StrLastError));
        }
        catch (Exception ex)
        {
          StrLastError = string.Format("{0}{1}", ex.Message, ex.InnerException);
          if (Program.WriteEventLog)
            PrivaLio.CEventLog.GetInstance().LogEvent("WRN", string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN,
              sTo, StrLastError));
        }
      }
    }

    /// <summary>
    /// Only an exact empty string falls back to the resource subject; a null template subject is
    /// kept as is. No {target} replacement is done here.
    /// </summary>
    private static void SetMailSubject(IUTLib.ADInactUserTracker.CustomMailReportIUT report,
      System.Net.Mail.MailMessage messageAdmin)
    {
      messageAdmin.Subject =
          report.Subject != string.Empty ? report.Subject : Properties.Resources.STR_MAIL_SUBJ_ADMIN;
    }

    /// <summary>
    /// Sends one message and turns any failure into an InvalidOperationException carrying the
    /// message and inner exception text, which callers catch per recipient. Implicit SSL is handed
    /// to the System.Web.Mail path because SmtpClient only supports explicit SSL.
    /// </summary>
    private void SendMail(CTaskInfo ti, System.Net.Mail.MailMessage message)
    {
      if (ti.bUseSSL && ti.bUseSSLImplicit)
      {
        SendMailImplicitSsl(ti, message);
        return;
      }
      var smtpClient = new System.Net.Mail.SmtpClient();
      smtpClient.Host = ti.strSmtpServer;
      smtpClient.Port = ti.nSmtpPort;
      smtpClient.EnableSsl = ti.bUseSSL;

      var auth = new System.Net.NetworkCredential();
      if (ti.bUseAuth)
      {
        string[] userParts = ti.strUserName.Split(new[] { '\\' });
        if (userParts.Length == 2)
        {
          auth.Domain = userParts[0];
          auth.UserName = userParts[1];
        }
        else
          auth.UserName = userParts[0];
        auth.Password = ti.strUserPassword;
        smtpClient.Credentials = auth;
      }

      // SmtpClient.Timeout is in milliseconds, so this allows 100 seconds.
      smtpClient.Timeout = 100000;
      message.SubjectEncoding = System.Text.Encoding.UTF8;
      message.BodyEncoding = System.Text.Encoding.UTF8;
      try
      {
        message.From = ti.strSmtpUser.Contains("@") ? new System.Net.Mail.MailAddress(ti.strSmtpUser) : new System.Net.Mail.MailAddress(string.Format("{0}@{1}", ti.strSmtpUser, ti.strDomainName));
        smtpClient.Send(message);
      }
      catch (System.Runtime.InteropServices.COMException e)
      {
        StrLastError = e.Message + e.InnerException;
        throw new System.InvalidOperationException(StrLastError);
      }
      catch (Exception e)
      {
        StrLastError = e.Message + e.InnerException;
        throw new System.InvalidOperationException(StrLastError);
      }
    }

    /// <summary>
    /// Sends through System.Web.Mail, which is configured through CDO field names. SMTP
    /// authentication is always switched on, while the user name and password fields are set only
    /// when auth is enabled. The connection timeout is 100 seconds.
    /// </summary>
    private void SendMailImplicitSsl(CTaskInfo ti, System.Net.Mail.MailMessage message)
    {
      var mail = new System.Web.Mail.MailMessage();
      mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserver", ti.strSmtpServer);
      mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserverport", ti.nSmtpPort);
      mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", 1);
      if (ti.bUseAuth)
      {
        mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", ti.strUserName);
        mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", ti.strUserPassword);
      }
      mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpusessl", ti.bUseSSLImplicit);
      mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpconnectiontimeout", 100);

      try
      {
        mail.From = ti.strSmtpUser.Contains("@") ? new System.Net.Mail.MailAddress(ti.strSmtpUser).ToString() : new System.Net.Mail.MailAddress(string.Format("{0}@{1}", ti.strSmtpUser, ti.strDomainName)).ToString();
        mail.Subject = message.Subject;
        mail.BodyEncoding = message.SubjectEncoding;
        mail.Body = message.Body;
        mail.BodyFormat = message.IsBodyHtml ? System.Web.Mail.MailFormat.Html : System.Web.Mail.MailFormat.Text;
        // One send per address in message.To, each time overwriting the single To string. Only
        // COMException is caught and wrapped; other exceptions propagate unchanged to SendMail's
        // caller.
        foreach (var t in message.To)
        {
          mail.To = t.Address;
          System.Web.Mail.SmtpMail.Send(mail);
        }
      }
      catch (System.Runtime.InteropServices.COMException e)
      {
        StrLastError = e.InnerException == null ? e.Message : e.InnerException.Message;
        Trace.TraceInformation(string.Format("{0}{1}", e.Message, e.InnerException));
        throw new System.InvalidOperationException(StrLastError);
      }
    }

    #endregion MembersToAdmins

    #region MembersToManagers

    /// <summary>
    /// Each key in ht is used as a manager's distinguished name, and each value is an ArrayList of
    /// that manager's users. For every entry, the manager's mail address is resolved, the list is
    /// sorted, and one HTML report is sent. Any exception inside one entry is logged, and the loop
    /// continues with the next manager.
    /// </summary>
    public void SendMailToManagers(CTaskInfo ti, Hashtable ht, ArrayList lstFdc)
    {
      Trace.WriteLine("SendMailToManagers");
      if (ht == null)
      {
        Trace.WriteLine("ht = null");
        return;
      }

      var templatePath = SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion, SharedFuncs.GetManagedObjectName(ti), SharedFuncs.TemplateType.AccountReport);
      var report = new IUTLib.ADInactUserTracker.CustomMailReportIUT(templatePath, Program.MbFullVersion);

      foreach (DictionaryEntry de in ht)
      {
        try
        {
          string mailTo = "";
          string managerPath = $"LDAP://{ti.strDomainName}";
          try
          {
            // First attempt: bind directly to the manager's DN and read its mail attribute. If
            // binding fails, this is only traced, and the search fallback below runs.
            var entryTmp = new System.DirectoryServices.DirectoryEntry($"LDAP://{de.Key}");
            if (entryTmp.Properties.Contains("mail"))
              mailTo = (String)entryTmp.Properties["mail"][0];
            if (string.IsNullOrEmpty(mailTo))
            {
              Trace.TraceError(string.Format("Cannot find mail: path into LDAP://{0} in SandMailToManager or not connect to AD", de.Key));
            }
          }
          catch
          {
            Trace.TraceError(string.Format("Cannot find path to LDAP://{0} in SandMailToManager or not connect to AD", de.Key));
          }


          // Fallback: derive the common name from the DN and search the whole domain for a user or
          // computer with that name. For example, "CN=Mgr One,OU=Staff,DC=example,DC=local" is
          // lowercased, cut at the first comma to "cn=mgr one", and then has "cn=" removed, giving
          // "mgr one".
          if (string.IsNullOrEmpty(mailTo))
          {
            string[] fields = { "userAccountControl", "name" };
            var root = new System.DirectoryServices.DirectoryEntry(managerPath);
            string managerName = de.Key.ToString();
            managerName = managerName.ToLower();
            int simbolS = managerName.IndexOf(",");
            if (simbolS >= 0)
              managerName = managerName.Remove(simbolS, managerName.Length - simbolS);
            simbolS = managerName.IndexOf("cn=");
            if (simbolS >= 0)
              managerName = managerName.Remove(simbolS, 3);
            // The name is escaped before it goes into the filter, so characters such as
            // parentheses or asterisks in it cannot change the filter's structure.
            var ds = new System.DirectoryServices.DirectorySearcher(root,
                $"(&(|(objectClass=computer)(objectClass=user))(name={EscapeLdapFilterValue(managerName)}))", fields,
                System.DirectoryServices.SearchScope.Subtree);
            // FindOne returns null when nothing matches, and the null-conditional call then leaves
            // employer null, so mailTo stays empty.
            var result = ds.FindOne();
            var employer = result?.GetDirectoryEntry();
            if (employer != null && employer.Properties.Contains("mail"))
            {
              mailTo = (String)employer.Properties["mail"][0];
            }
          }

          var al_de = (ArrayList)de.Value;
          // Managers with an empty user list are skipped silently; no mail goes out and no warning
          // is logged.
          if (al_de.Count > 0)
          {
            al_de.Sort(new ObjectComparer());
            if (!string.IsNullOrEmpty(mailTo))
            {
              var messageToManager = new System.Net.Mail.MailMessage();
              var repBuilder = new CReport();

              messageToManager.IsBodyHtml = true;

              SetMailSubject(report, messageToManager);
              messageToManager.Body += repBuilder.CreateReportBody(ti, al_de, lstFdc, report.Header, report.Footer, report.ParseColumnsHeader, report.ParseColumnsBody, report.EndReport, SharedFuncs.TemplateType.AccountReport);
              StrLastError = "";

              messageToManager.To.Clear();

              try
              {
                messageToManager.To.Add(mailTo);
                SendMail(ti, messageToManager);
              }
              catch (System.Runtime.InteropServices.COMException ex)
              {
                StrLastError = string.Format("{0}{1}", ex.Message, ex.InnerException);
                if (Program.WriteEventLog)
                  PrivaLio.CEventLog.GetInstance().LogEvent("WRN", string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN,
                    mailTo, StrLastError));
                Trace.WriteLine(string.Format("COMException in CMailer.SendMailsToManagers: {0}", ex));
              }
              catch (Exception ex)
              {
                StrLastError = string.Format("{0}{1}", ex.Message, ex.InnerException);
                if (Program.WriteEventLog)
                  PrivaLio.CEventLog.GetInstance().LogEvent("WRN", string.Format(Properties.Resources.STR_WRN_FAIL_NOTIF_ADMIN,
                    mailTo, StrLastError));
                Trace.WriteLine(string.Format("COMException in CMailer.SendMailsToManagers: {0}", ex));
              }
            }



            else
            {
              // No mail is sent for this manager. The failure is only recorded in StrLastError and
              // traced as a warning.
              StrLastError = "Manager mail is not found";

              Trace.TraceWarning(string.Format("Manager mail is not found -> {0}", de.Key));
            }

          }

        }
        catch (Exception ex)
        {
          StrLastError = string.Format("{0}{1}", ex.Message, ex.InnerException);
          if (Program.WriteEventLog)
            PrivaLio.CEventLog.GetInstance().LogEvent("ERROR", "Iteration finished with error: " + StrLastError);
          Trace.TraceError(string.Format("Iteration finished with error: {0}", StrLastError));
          continue;
        }
      }
    }

    /// <summary>
    /// Escapes the characters that are special in an LDAP search filter (backslash, asterisk, both
    /// parentheses and NUL) as a backslash plus two hex digits, and leaves all other characters as
    /// they are. For example, "a(b)*" becomes "a\28b\29\2a".
    /// </summary>
    private static string EscapeLdapFilterValue(string value)
    {
      var sb = new System.Text.StringBuilder();
      foreach (char ch in value)
      {
        switch (ch)
        {
          case '\\': sb.Append(@"\5c"); break;
          case '*': sb.Append(@"\2a"); break;
          case '(': sb.Append(@"\28"); break;
          case ')': sb.Append(@"\29"); break;
          case '\0': sb.Append(@"\00"); break;
          default: sb.Append(ch); break;
        }
      }
      return sb.ToString();
    }
    #endregion MembersToManagers

  }
}
