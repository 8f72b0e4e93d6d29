/*
 * Sends an HTML report by e-mail, either to every address group in the task's SMTP settings or to
 * one given list of addresses. Each address in a list is sent separately through MailSender, with
 * the task info as the SMTP settings, so one failing address does not stop the rest. Failures are
 * traced, written to the event log and kept in strLastError. The two static collections gather one
 * message per distinct failing key across all instances. Set the subject and attachment before
 * calling SendMailToAdmins, since the message is built from them at that point.
 */
using System.Collections.Generic;
using System.Net.Mail;
using System.Diagnostics;
using PrivaLio;
using System;
using ELMLib;

namespace EventManager
{
    public class CMailer
    {
        private readonly string report;
        private string rp;
        private string addsubj=string.Empty;
        public string strLastError="";
        private readonly TaskInfo m_TaskInfo;
        private string m_attach=string.Empty;
        /// <summary>
        /// Shared by all instances and never cleared here. An entry is added only when
        /// sendMailErrorsMap does not yet hold its key.
        /// </summary>
        public static List<string> sendMailErrors = new List<string>();
        public static Dictionary<string, bool> sendMailErrorsMap = new Dictionary<string, bool>();
		
        public CMailer(TaskInfo ti, string report)
        {
            m_TaskInfo = ti;
            this.report = report;
        }
        public string attach
        {
            get { return m_attach; }
            set { m_attach = value; }
        }

        public string reportPolicy
        {
            get { return rp; }
            set { rp = value; }
        }

        public string addSubject
        {
            get { return addsubj; }
            set { addsubj = value; }
        }

   
        public void SendMailToAdmins()
        {
            // One message is built and reused for every entry in Emails. SendMail replaces its To
            // list each time, and the sent counts are discarded.
            MailMessage mailMsg=CreateMessage(); 
			strLastError = string.Empty;
            foreach (var emailRecipient in m_TaskInfo.SmtpSettings.Emails ) 
            {
                SendMail(mailMsg, emailRecipient, StringResources.LookupString(-151529239));
            }
        }
		
        private int SendMail(MailMessage madMsg, string recipints, string errPrefix)
        {
            int iSent = 0;
            try
            {
                // Semicolons are turned into commas before the split, and empty pieces are
                // dropped.
                string[] mails = recipints.Replace(';', ',').Split(StringResources.LookupString(-151521684).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in mails)
                {
                    try
                    {
                        // The recipient list is cleared first so each send goes to exactly one
                        // address.
                        madMsg.To.Clear();
                        Trace.TraceInformation(StringResources.LookupString(-151529228), s);
                        madMsg.To.Add(s);
                        CreateMailSender(m_TaskInfo, madMsg);
                        // Counted only after the send returns without throwing, so the result is
                        // the number of successful sends.
                        iSent++;
                        Trace.TraceInformation(StringResources.LookupString(-151529319), s);
                    }
                    catch (Exception e)
                    {
                        strLastError = string.Format(Messages.ErrorToSendReportTo(), errPrefix, s, e.Message + (e.InnerException != null ? (","  + e.InnerException.Message) : string.Empty));
                        Trace.TraceInformation(strLastError);
                        CEventLog.GetInstance().LogEvent(StringResources.LookupString(-151529288), strLastError);

                        //this part of code filters similar email errors:
                        if (!sendMailErrorsMap.ContainsKey(errPrefix + s))
                        {
                            sendMailErrorsMap.Add(errPrefix + s, true);
                            sendMailErrors.Add(strLastError);
                        }
                        //end filter
                        continue;

                    }
                }
            }
            catch (Exception e)
            {
                strLastError = e.Message + (e.InnerException != null ? (","  + e.InnerException.Message) : string.Empty);
                string msg = string.Format(Messages.ErrorToSendReportTo(), errPrefix, recipints, strLastError);

                Trace.TraceInformation(msg, StringResources.LookupString(-151529288));
                CEventLog.GetInstance().LogEvent(StringResources.LookupString(-151529288), msg);

                //this part of code filters similar email errors:
                if (!sendMailErrorsMap.ContainsKey(errPrefix))
                {
                    sendMailErrorsMap.Add(errPrefix, true);
                    sendMailErrors.Add(strLastError);
                }
                //end filter
            }
            return iSent;
        }

        private MailMessage CreateMessage()
        {
            MailMessage mailMsg = new MailMessage();
            mailMsg.Subject = addSubject;


            mailMsg.IsBodyHtml = true;

            // An empty report is replaced by a body built from message texts plus the name of the
            // server where it was generated.
            if (report.Length > 0)
            {
                mailMsg.Body = report;
            }
            else
            {
                mailMsg.Body = Messages.DataWasCreated();
                mailMsg.Body += StringResources.LookupString(-151529294) + Messages.MessageNoEvents() + StringResources.LookupString(-151527077);
                mailMsg.Body += string.Format(Messages.ReportForServer(), AD_Utils.GetServerWhereGeneratedString());
                mailMsg.Body += Messages.Signature();
            }

            if (!string.IsNullOrEmpty(attach))
            {
                System.Net.Mail.Attachment f=new System.Net.Mail.Attachment(attach);
                mailMsg.Attachments.Add(f);
            }
            return mailMsg;
        }

        /// <summary>
        /// Unlike SendMailToAdmins, the body is the report as given, with no fallback text and no
        /// attachment. Returns how many addresses were sent to.
        /// </summary>
        public int RealTimeMailing(string admin_mail, string mail_subject, string errPrefix)
        {
            MailMessage mailMsg = new MailMessage();
            mailMsg.Subject = mail_subject;
            mailMsg.IsBodyHtml = true;
            mailMsg.Body = report;
            int iCount = SendMail(mailMsg, admin_mail, errPrefix);

            return iCount;
        }

        public int RealTimeMailing(string admin_mail, string mail_subject)
        {
            int iCount = RealTimeMailing(admin_mail, mail_subject, StringResources.LookupString(-151529392));

            return iCount;
        }

		
		void CreateMailSender(ISMTPSettings settings, MailMessage mailMsg)
        {
            var sender = new MailSender(settings, mailMsg);
            sender.SmartSendMail();
        }



    }
}
