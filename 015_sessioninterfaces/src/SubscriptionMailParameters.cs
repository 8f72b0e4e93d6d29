/*
 * Mutable implementation of ISubscriptionMailParameters. It adds a setter to each read-only
 * interface property, so callers can fill it in and then pass it to
 * ISubscriptionMailer.SendSrsReports as the interface. Until they are set, the strings are null.
 */
namespace sessioninterfaces
{
	public class SubscriptionMailParameters : ISubscriptionMailParameters
	{
		string managedObjName;
		string subscriptionFilePath;
		/// <summary>
		/// Until it is set, this holds the enum's zero value.
		/// </summary>
		eSessionProvider provider;
		string productName;
		string sender;
		string header;
		string footer;
		public string ManagedObjectName
		{
			get { return this.managedObjName; }
			set { this.managedObjName = value; }
		}
		public string SubscriptionFilePath
		{
			get { return this.subscriptionFilePath; }
			set { this.subscriptionFilePath = value; }
		}
		public eSessionProvider Provider
		{
			get { return this.provider; }
			set { this.provider = value; }
		}
		public string ProductName
		{
			get { return this.productName; }
			set { this.productName = value; }
		}
		public string Sender
		{
			get { return this.sender; }
			set { this.sender = value; }
		}
		public string Header
		{
			get { return this.header; }
			set { this.header = value; }
		}
		public string Footer
		{
			get { return this.footer; }
			set { this.footer = value; }
		}
	}
}
