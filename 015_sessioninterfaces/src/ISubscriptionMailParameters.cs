/*
 * Read-only inputs for mailing subscription reports: managed object, subscription file, provider,
 * product name, sender, header and footer.
 */
namespace sessioninterfaces
{
	public interface ISubscriptionMailParameters
	{
		string ManagedObjectName { get ; }
		string SubscriptionFilePath { get; }
		eSessionProvider Provider { get; }
		string ProductName { get; }
		string Sender { get; }
		string Header { get; }
		string Footer { get; }
	}
}
