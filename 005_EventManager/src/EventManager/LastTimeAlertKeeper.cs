/*
 * Persists per-computer last alert times as an XML list of Item objects in LastTimeAlert.xml under
 * a given folder. Save merges the new and old times, and Load reads them back into a dictionary.
 * On failure each method only traces a warning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using PrivaLio;

namespace EventManager
{
	public static class LastTimeAlertKeeper
	{
		public static void Save(Dictionary<string, DateTime> data, Dictionary<string, DateTime> oldData, string path)
		{
			List<Item> items = new List<Item>(data.Count);
			// Old entries are kept only for computers absent from data, so new times win; for
			// example, old {A:1, B:2} and data {B:3} give A:1 and B:3.
			foreach (KeyValuePair<string, DateTime> pair in oldData)
			{
				if (!data.ContainsKey(pair.Key))
				{
					items.Add(new Item(pair.Key, pair.Value));
				}
			}
			foreach (KeyValuePair<string, DateTime> pair in data)
			{
				items.Add(new Item(pair.Key, pair.Value));
			}
			try
			{
				string str = XmlUtility.Obj2XmlStr(items);
				// The folder is created first so that writing into a new path succeeds.
				Directory.CreateDirectory(path);
				XmlUtility.WriteToFile(str, Path.Combine(path, "LastTimeAlert.xml"));
			}
			catch
			{
				Trace.TraceWarning(Path.Combine(path, "LastTimeAlert.xml") + " hasn't been saved!");
			}
		}
		public static Dictionary<string, DateTime> Load(string path)
		{
			Dictionary<string, DateTime> data = new Dictionary<string, DateTime>();
			try
			{
				string xml = File.ReadAllText(Path.Combine(path, "LastTimeAlert.xml"));
				List<Item> items = XmlUtility.XmlStr2Obj<List<Item>>(xml);
				data = new Dictionary<string, DateTime>(items.Count);
				foreach (Item item in items)
				{
					// A duplicate computer name makes Add throw, so only the entries read before
					// it are returned.
					data.Add(item.Computer, item.DateTime);
				}
			}
			catch
			{
				Trace.TraceWarning(Path.Combine(path, "LastTimeAlert.xml") + " hasn't been loaded!");
			}
			// A missing or unreadable file yields an empty dictionary.
			return data;
		}
	}
}
