using System;
using System.Collections.Generic;

using ELMLib;
using RepositoryLib;
using EventCollectorLib;

namespace EventManager
{
	
	public class FilterConverter
	{
		/// <summary>
		/// Computers from the profile
		/// </summary>
		private readonly List<string>	Computers;
		/// <summary>
		/// Organization's version flag
		/// </summary>
		private readonly bool			bFull;
		/// <summary>
		/// Task info for activation procedure
		/// </summary>
		private readonly ELMLib.TaskInfo	fTaskInfo;

		/// <summary>
		/// Path to alert last time stamps file
		/// </summary>
		private string strPathToLastTimesFile;

		/// <summary>
		/// Alert last time stamps
		/// E.g. gives time after than to start reading an event log for "notify on any stop" rule type
		/// </summary>
		private Dictionary<string, DateTime> LastTimeStamps;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bFullVersion"></param>
		/// <param name="computers"></param>
		/// <param name="taskInfo"></param>
		public FilterConverter(bool bFullVersion, List<string> computers, ELMLib.TaskInfo taskInfo)
		{
			bFull = bFullVersion;
			Computers = computers;
			fTaskInfo = taskInfo;
		}

		/// <summary>
		/// Converts filters of the specified rules into the native EC filterset
		/// </summary>
		/// <param name="source_rule_collection"></param>
		/// <param name="target_filters"></param>
		public void Convert_RuleFilters_To_Native(ICollection<ELMLib.Rule> source_rule_collection, EventCollectorLib.Filters target_filters)
		{
			// Path to alert last time stamps file
			strPathToLastTimesFile = elm_lib.GetPathToDataFolder(fTaskInfo.Profile);

			// Load from file
			LastTimeStamps = LastTimeAlertKeeper.Load(strPathToLastTimesFile);

			// All event logs
			List<string>	events_logs = new List<string>();

			// Iterating through all rules
			foreach (ELMLib.Rule ru in source_rule_collection)
			{
				if (!ru.Enabled)
					continue;

				// Plain converting default Filterset -> native filterset
				FilterCollectionType fct = FilterCollectionType.Default;

				// Always rules use Including filters, so they also read only from the last alert
				// time.
				if (ru.Type == RuleType.Always)
				{
					fct = FilterCollectionType.Including;
				}

				// Iterating through all INCLUDING filters
				foreach (ELMLib.Filter include_filter in ru.IncludingFilters)
				{
					if (!include_filter.Enabled)
						continue;

					// Each event log is collected once and added to the target only after all
					// filters, just before Commit.
					if (!events_logs.Contains(include_filter.EventLog))
						events_logs.Add(include_filter.EventLog);

					// For NotifyOnStart rules the collection type becomes NativeOnStart and stays
					// so for the rest of this rule's filters.
					if (ru.Type == RuleType.NotifyOnStart)
						fct = FilterCollectionType.NativeOnStart;

					// Iterating through all computers (include)
					foreach (string current_computer in Computers)
					{
						// ECAddFilter
						bool bRetVal = ECAddFilter(target_filters, include_filter, current_computer, fct);
						// This only stops the remaining computers for this filter; ECAddFilter as
						// shown always returns true.
						if (!bRetVal)
							// Return if an error occured
							break;

					}// -- ALL COMPUTER ENUM
				} // -- INCLUDING FILTERS ENUM

			}// -- ALL RULES



			// Adding an event log
			foreach (string atom_log in events_logs)
			{
				EventCollectorLib.EventLog new_log = target_filters.AddLog();
				new_log.Name = atom_log;
			}

			// Progress from EC filters
			target_filters.UseFilter = true;
			// Commit runs after the logs are added and UseFilter is set, so the collector gets the
			// whole set at once.
			target_filters.Commit();


			// Save the file
			LastTimeAlertKeeper.Save(LastTimeStamps, 
				LastTimeAlertKeeper.Load(elm_lib.GetPathToDataFolder(fTaskInfo.Profile)), strPathToLastTimesFile);
		}
		private bool ECAddFilter(EventCollectorLib.Filters in_fs, ELMLib.Filter atom_f, string strComputer, FilterCollectionType fct)
		{
			EventCollectorLib.Filter pNewFilter = null;
			// Only on start
			if (fct == FilterCollectionType.NativeOnStart)
				pNewFilter = in_fs.AddIncludingFilterEx(0);
			// Excluding
			else if (fct == FilterCollectionType.Excluding)
				pNewFilter = in_fs.AddExcludingFilterEx(0);
			// Including
			else if (fct == FilterCollectionType.Including)
				pNewFilter = in_fs.AddIncludingFilterEx(1);
			// Default: a plain including filter
			else
				pNewFilter = in_fs.AddIncludingFilter();

			// Setting the parameters

			// Computer
			pNewFilter.Computer			= atom_f.Computer;
			// Description
			pNewFilter.Description		= string.Format("{0}:{1}", atom_f.GUID, strComputer);
			// Display name
			pNewFilter.DisplayName		= atom_f.Name;
			

			pNewFilter.EventLog			= atom_f.EventLog;
			// Just convert the Filter.EventID list into a string for EC EventID combination
			
			string strIDBdwd = string.Empty;
			// EventIDs {4624, 4625} become "4624,4625"; an empty list leaves an empty string and
			// the resource value is used instead.
			foreach (int i in atom_f.EventID)
				strIDBdwd += (i.ToString() + ",");
			strIDBdwd = strIDBdwd.TrimEnd(new char[] { ',' });
			pNewFilter.EventID			= strIDBdwd.Length > 0 ? strIDBdwd : StringResources.LookupString(-151521692);

			pNewFilter.EventType		= Convert.ToUInt32(atom_f.EventType);
			pNewFilter.Flags			= (uint)atom_f.Flags;
			pNewFilter.Level			= atom_f.Level;
			pNewFilter.Keywords			= (long)atom_f.Keywords;

			// Start reading from the last alert time of the computer
			if (fct == FilterCollectionType.Including)
			{
				// Including filters read only events newer than DateFrom, which is set from this
				// computer's last alert time.
				pNewFilter.Flags |= 0x1;
				if (LastTimeStamps.ContainsKey(strComputer))
				{
					pNewFilter.DateFrom = Repository.TimeToDWORD(LastTimeStamps[strComputer]);
				}
				else
				{
					// A computer with no stamp yet gets the current UTC time, so later rules in
					// this run reuse that stamp, and it is written back by the Save call at the
					// end.
					LastTimeStamps.Add(strComputer, DateTime.Now.ToUniversalTime());
					pNewFilter.DateFrom = Repository.TimeToDWORD(DateTime.Now.ToUniversalTime());
				}
			}

			// Arrays which are used by the filter mask
			uint nFlags = (uint)atom_f.Flags;
			// Index n holds bit 1 << n, so arrChecker[8] is 0x100 (SearchInSubStrings).
			bool[] arrChecker = new bool[9]
			{
				funcs.IsFlag(nFlags, 0x1),		// 1 - ConvertAnyStringfields
				funcs.IsFlag(nFlags, 0x2),		// 2 - ExpandInsertStrings
				funcs.IsFlag(nFlags, 0x4),		// 4 - CaseSensitive
				funcs.IsFlag(nFlags, 0x8),		// 8 - WholePhrase
				funcs.IsFlag(nFlags, 0x10),		// 16 - RegularExpressions
				funcs.IsFlag(nFlags, 0x20),		// 32 - InversSearch
				funcs.IsFlag(nFlags, 0x40),		// 64 - FindStrings
				funcs.IsFlag(nFlags, 0x80),		// 128 - ExpandStrings
				funcs.IsFlag(nFlags, 0x100)		// 256 - SearchInSubStrings
			};

			if (!bFull)
				pNewFilter.Computer = StringResources.LookupString(-151550913);

			// The full version also sets category, source, user, GUID and insertion strings.
			// Otherwise Flags keeps only the bits 0x1, 0x2, 0x4, 0x8, 0x80 and 0x400 taken from
			// the source filter, which also drops the 0x1 set for Including filters unless the
			// source had it.
			if (bFull)
			{
				pNewFilter.EventCategory	= Convert.ToUInt32(atom_f.EventCategory);
				pNewFilter.EventSource		= atom_f.Source;

				// Converting the user name
				ConvertUserName(pNewFilter, atom_f);

				// GUID - FILTER GUID
				pNewFilter.Guid				= atom_f.GUID.ToString();

				// Clearing the strings
				pNewFilter.Strings = null;

				// Filling the strings
				if (arrChecker[8] && atom_f.InsertionStrings != null)
				{
					// Insertion strings are set only when the SearchInSubStrings bit (0x100) is
					// on, after Strings has been cleared.
					for (int i = 0; i < atom_f.InsertionStrings.Count; ++i)
					{
						pNewFilter.SetString(
							(uint)atom_f.InsertionStrings[i].Index,
							atom_f.InsertionStrings[i].String);
					}
				}
			}
			else
			{
				// clear the flags
				pNewFilter.Flags =
					(arrChecker[0] ? 0x1u	: 0x0u) |
					(arrChecker[1] ? 0x2u	: 0x0u) |
					(arrChecker[2] ? 0x4u	: 0x0u) |
					(arrChecker[3] ? 0x8u	: 0x0u) |
					(arrChecker[7] ? 0x80u	: 0x0u) |
					(funcs.IsFlag(nFlags, 0x400)	? 0x400u : 0x0u);
			}

			return true;
		}

		/// <summary>
		/// Converting user@domain to domain\user
		/// </summary>
		private void ConvertUserName(EventCollectorLib.Filter pFilter, ELMLib.Filter atom_f)
		{
			if (atom_f.User.Contains("@"))
			{
				try
				{
					// The part before '@' goes after the backslash and the part after '@' goes
					// before it; on failure the name is used as given.
					string[] strNounces = atom_f.User.Split('@');
					pFilter.User = string.Format(@"{1}\{0}", strNounces[0], strNounces[1]);
				}
				catch
				{
					pFilter.User = atom_f.User;
				}
			}
			else
				pFilter.User = atom_f.User;
		}
	}// --CONVERTER

}
