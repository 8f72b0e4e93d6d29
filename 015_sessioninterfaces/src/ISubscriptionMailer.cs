/*
 * Sends reports using SMTP settings and mail parameters, and passes back any warnings through an
 * out array.
 */
using PrivaLio;

namespace sessioninterfaces
{
	public interface ISubscriptionMailer
	{
		void SendSrsReports(ISMTPSettings serverParams, ISubscriptionMailParameters mailParameters, out string[] warnings);
	}
}
