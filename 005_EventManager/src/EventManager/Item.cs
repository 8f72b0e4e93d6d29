/*
 * Pairs a computer name with a time, the record stored by LastTimeAlertKeeper.
 */
using System;

namespace EventManager
{
	public class Item
	{
		public string Computer;
		public DateTime DateTime;

		public Item()
		{
		}

		public Item(string computer, DateTime dateTime)
		{
			Computer = computer;
			DateTime = dateTime;
		}
	}
}
