namespace sessioninterfaces
{
	public static class SubscriptionAssemblyInfo
	{
		public static string AssemblyName
		{
			get { return "NCMReports.exe"; }
		}
		public static string SubscriptionMailerType
		{
			get{ return string.Format("{0}.NCMReportsApp.NCMSubscriptionMailer,{1}", SubscriptionAssemblyInfo.AssemblyName, SubscriptionAssemblyInfo.AssemblyName) ; }
		}
	}
}
