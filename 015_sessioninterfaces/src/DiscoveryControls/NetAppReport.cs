/*
 * Collects report entries that pair a message text with a message box icon, appending them to a
 * replaceable list in the order added.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace sessioninterfaces.DiscoveryControls
{
	public class NetAppReport
	{
		private List<NetAppReportItem> problemList = new List<NetAppReportItem>();
		
		public NetAppReport() { }

		public List<NetAppReportItem> ProblemList
		{
			get { return problemList; }
			set { problemList = value; }
		}

		public void AddItem(NetAppReportItem item)
		{
			this.problemList.Add(item);
		}
	}

	/// <summary>
	/// Text and icon stay mutable after construction, so a caller may reword or regrade an item
	/// already in a report.
	/// </summary>
	public class NetAppReportItem
	{
		private string text;
		private MessageBoxIcon icon;
		public NetAppReportItem(string text, MessageBoxIcon icon)
		{
			this.text = text;
			this.icon = icon;
		}

		public string Text
		{
			get { return text; }
			set { this.text = value; }
		}

		public MessageBoxIcon Icon
		{
			get { return icon; }
			set { this.icon = value; }
		}
	}
}
