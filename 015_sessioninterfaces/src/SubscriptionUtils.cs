using System;
using PrivaLio;

namespace sessioninterfaces
{
    /// <summary>
    /// Sends a managed object's report subscriptions through the mailer of the reports
    /// application, loaded by its type name.
    /// </summary>
    public static class SubscriptionUtils
    {
        public static void SendSubscription(ISMTPSettings serverParams, ISubscriptionMailParameters mailParameters, out string[] failedRecipients)
        {
            Type mailerType = Type.GetType(SubscriptionAssemblyInfo.SubscriptionMailerType, true);
            ISubscriptionMailer mailer = (ISubscriptionMailer)Activator.CreateInstance(mailerType);
            mailer.SendSrsReports(serverParams, mailParameters, out failedRecipients);
        }
    }
}
