/*
 * Reads a gzip-compressed file of event records line by line, adds operating-system tags and a
 * cached description to each line, and tests it against the task's enabled rules. Alert rules
 * decide, per matching filter, whether the line goes to a repository file that replaces the input
 * and to a database file. The database file is then imported at once or moved to a deferred import
 * folder. Real-time rules collect matching records per rule, which are turned into batched HTML
 * mails. The constructor must run before ProcessLogFile: it reads the import threshold, sets
 * static settings shared by every instance and parses the file name, and ProcessLogFile drives
 * everything else.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Net;
using ELMLib;
using ICSharpCode.SharpZipLib.GZip;
using Microsoft.Win32;
using PrivaLio;
using RepositoryLib;
using EventManager;
using CollectEngineLib;

/// <summary>
/// Each instance handles one event file whose name encodes repository, log name and record range;
/// per-file state lives in instance fields, while profile settings are static.
/// </summary>
internal sealed class EventLogFileProcessor
{
	private readonly string filePath;

	private readonly string repositoryName;

	private readonly string eventLogName;

	private readonly TaskInfo taskInfo;

	private DateTime parsedStartTime;

	private uint parsedStartRecord;

	private DateTime parsedEndTime;

	private uint parsedEndRecord;

	/// <summary>
	/// Static like the two fields below; every constructor overwrites it from its own task profile,
	/// so the most recently constructed instance's settings apply to all instances.
	/// </summary>
	private static string importToDbPath;

	/// <summary>
	/// Read by MoveToImportFolder to decide whether the matching .description file is copied next
	/// to a deferred database file.
	/// </summary>
	private static bool writeDescriptions = false;

	/// <summary>
	/// A value of 1 makes ImportOrDefer move the database file to the import folder instead of
	/// importing it now.
	/// </summary>
	private static int importToDbMode;

	private string repositoryTitle;

	private EventDescriptionCache descriptionCache;

	//События попадут в базу только если они новее этой переменной
	private DateTime importThreshold;

	private OSInfo osInfo;

	/// <summary>
	/// Cache filled by GetDomainShortName and shared across instances; it stays empty after a
	/// failed lookup, so the lookup is retried on the next call.
	/// </summary>
	private static string domainShortName = string.Empty;

	
	/// <summary>
	/// path is the file that is read and later replaced; fileName is only parsed for repository,
	/// log name, record numbers and times.
	/// </summary>
	public EventLogFileProcessor(string path, string fileName, TaskInfo task, string title, OSInfo info)
	{
		this.taskInfo = task;
		this.filePath = path;
		this.repositoryTitle = title;
		this.osInfo = info;
		this.importThreshold = GetImportThreshold();
		
		importToDbMode = elm_lib.GetImportToDbMode(this.taskInfo.Profile);
		importToDbPath = elm_lib.GetImportToDbPath();
		writeDescriptions = elm_lib.GetWriteDescriptionsState(this.taskInfo.Profile);
		// GetFileNameWithoutExtension strips only the last extension, so "C:\data\rep1\log.gz"
		// gives "log.description" in the same folder; MoveToImportFolder derives the same name by
		// replacing ".gz.db".
		string descriptionPath = Path.GetFileNameWithoutExtension(this.filePath) + ".description";
		descriptionPath = Path.Combine(Path.GetDirectoryName(this.filePath), descriptionPath);
		if (this.eventLogName == "Security")
		{
			descriptionPath = string.Empty;
		}
		this.descriptionCache = new EventDescriptionCache(descriptionPath);
		try
		{
			// A parse failure is only traced, so the out fields keep their defaults (null names,
			// zero records, DateTime.MinValue) and processing continues.
			Repository.ParseEventFileName(fileName, out this.repositoryName, out this.eventLogName, out this.parsedEndRecord, out this.parsedEndTime, out this.parsedStartRecord, out this.parsedStartTime);
		}
		catch
		{
			Trace.TraceError("[Collection Processor] Error parsing evt file name " + this.filePath);
		}
	}

	public string GetEventLogName()
	{
		string m = this.eventLogName;
		return m;
	}

	public string GetRepositoryName()
	{
		string m = this.repositoryName;
		return m;
	}

	public DateTime GetParsedEndTime()
	{
		DateTime m = this.parsedEndTime;
		return m;
	}

	public void SetParsedEndTime(DateTime m)
	{
		this.parsedEndTime = m;
	}

	public DateTime GetParsedStartTime()
	{
		DateTime m = this.parsedStartTime;
		return m;
	}

	public void SetParsedStartTime(DateTime m)
	{
		this.parsedStartTime = m;
	}

	/// <summary>
	/// Reads the whole file, then sends real-time alerts, then imports or defers the database file,
	/// then records statistics; exceptions from parsing or importing are logged and replaced by a
	/// generic exception, but the finally blocks still run first.
	/// </summary>
	public void ProcessLogFile()
	{
		Dictionary<Rule, List<EventLogRecord>> realTimeRecords = new Dictionary<Rule, List<EventLogRecord>>();
		// lastTimeAlert is the per-repository time after which events count for real-time rules;
		// with no stored entry the current UTC time is used, so only events generated after this
		// moment qualify.
		Dictionary<string, DateTime> lastAlertTimes = LastTimeAlertKeeper.Load(elm_lib.GetPathToDataFolder(this.taskInfo.Profile));
		DateTime lastTimeAlert = (!lastAlertTimes.ContainsKey(this.repositoryName)) ? DateTime.Now.ToUniversalTime() : lastAlertTimes[this.repositoryName];

		// Returning here happens before any output file is created.
		if (!File.Exists(filePath))
		{
			Trace.TraceWarning("Cannot open file " + filePath);
			return;
		}
		FileStream fileStream = new FileStream(this.filePath, FileMode.Open);
		GZipInputStream gZipInputStream = new GZipInputStream(fileStream);
		StreamReader streamReader = new StreamReader(gZipInputStream);

		// Collects the lines kept for the repository; in the finally block it is packed back under
		// the original file path.
		string repFilePath = this.filePath + ".new";
		StreamWriter repStreamWriter = new StreamWriter(repFilePath);
		// Collects lines for database import; false means an existing file is overwritten rather
		// than appended.
		string dbFilePath = this.filePath + ".db";
		StreamWriter dbStreamWriter = new StreamWriter(dbFilePath, false);

		string konfigurationKey = this.taskInfo.Profile + "\\" + Program.DefaultScriptName;
		// Database output requires both the stored flag for this profile and job and the full
		// version; otherwise no line reaches the .db file.
		bool isAREnabled = DB_Utils.GetAREnabled(konfigurationKey, Program.JobName) && Program.IsFullVersion;
		int repRecNum = 0;
		int dbRecNum = 0;
		int alertRecNum = 0;

		// Per-destination counts of lines not sent there, traced together with lineCount after
		// processing.
		long notInRepCount = 0L;
		long notInDbCount = 0L;
		long notSentInRTCount = 0L;
		long lineCount = 0L;
		try
		{
			string recordLine;
			bool multipleWritingInRep;
			bool multipleWritingInDb;
			bool notWrittenToDb = true;
			bool notWrittenToRep = true;
			bool notSentInRT = true;
			while ((recordLine = streamReader.ReadLine()) != null)
			{
				lineCount += 1L;

				// OS tags are inserted before parsing, so both output files receive the enriched
				// line, not the raw one.
				recordLine = this.InsertOsInfo(recordLine);

				NewEventLogRecord newEventLogRecord = NewEventLogRecord.Parse(recordLine);
				// Descriptions are looked up by event source and event ID; without an entry the
				// record keeps its description unchanged.
				ServerEntry descriptionEntry = this.descriptionCache.GetEntry(new KeyValuePair<string, uint>(newEventLogRecord.EventSource, newEventLogRecord.EventID));
				if (descriptionEntry != null)
				{
					newEventLogRecord.CreateFullDescription(descriptionEntry.Address);
				}
				Tracer.TraceInfo(100U, recordLine);
				// Rules are not exclusive: one line is checked against every enabled rule and may
				// be written, and queued for alerts, several times.
				foreach (Rule type in this.taskInfo.RuleCollection)
				{
					if (type.Enabled)
					{
						foreach (Filter filter in type.IncludingFilters)
						{
							if (filter.Enabled)
							{
								// This rewrites the shared filter object itself; after the first
								// pass the replacement finds nothing more to change.
								filter.EventLog = filter.EventLog.Replace("CAPL Saved", "Security");
							}
						}

						switch (type.Type)
						{
							case RuleType.EventLogAlert:
								{
									// The out flags are the union of SaveToRepository and
									// SaveToDataBase over all matching including filters.
									if (this.MatchesFilters(newEventLogRecord, type.IncludingFilters, out multipleWritingInRep, out multipleWritingInDb))
									{
										Tracer.TraceInfo(95U, "Message fits alert rule " + type.Name);

										bool multipleWritingInRep_simulationOfReportWrite;
										bool multipleWritingInDb_simulationOfReportWrite;
										// Excluding filters are evaluated the same way, and each
										// destination they flag is removed. Example: including
										// filters give repository and database; an excluding match
										// with only SaveToRepository leaves database writing alone
										// (if isAREnabled) and suppresses the repository copy.
										bool multipleWritingFilterExists = MatchesFilters(newEventLogRecord, type.ExcludingFilters, out multipleWritingInRep_simulationOfReportWrite,
																											  out multipleWritingInDb_simulationOfReportWrite);
										multipleWritingInRep   = multipleWritingInRep &&   (!multipleWritingFilterExists || !multipleWritingInRep_simulationOfReportWrite);
										multipleWritingInDb    = multipleWritingInDb  && isAREnabled && (!multipleWritingFilterExists || !multipleWritingInDb_simulationOfReportWrite);
										if (multipleWritingInRep)
										{
											repStreamWriter.WriteLine(recordLine);

											repRecNum++;
											notWrittenToRep = false;
										}
										if (multipleWritingInDb)
										{
											// Besides the rule flags, a database line must also be
											// newer than importThreshold, which is computed from
											// local time.
											if (newEventLogRecord.evtDate > this.importThreshold)
											{
												dbStreamWriter.WriteLine(recordLine);
												dbRecNum++;
												notWrittenToDb = false;
											}
										}
										Tracer.TraceInfo(95U, string.Format("Message written in repository:{0} Message written in DB alert:{1} Message writen in DB import:{2}", multipleWritingInRep, multipleWritingInDb, (newEventLogRecord.evtDate > this.importThreshold)));
									}
									break;
								}
							case RuleType.RealTime:
								{
									// The time check comes first, so filters are not evaluated for
									// events not strictly newer than lastTimeAlert in UTC; the
									// else branch also traces records that passed the time check
									// but failed the filters.
									if (lastTimeAlert < Repository.DWORDToTime(newEventLogRecord.TimeGenereted).ToUniversalTime() && this.MatchesFilters(newEventLogRecord, type.IncludingFilters, out multipleWritingInRep, out multipleWritingInDb))
									{
										Tracer.TraceInfo(95U, "Message fits real-time alert rule " + type.Name);
										if (!realTimeRecords.ContainsKey(type))
										{
											// The list for a rule is created on its first match,
											// so only rules with matches are sent later.
											realTimeRecords.Add(type, new List<EventLogRecord>());
										}
										realTimeRecords[type].Add(newEventLogRecord);
										alertRecNum++;
										notSentInRT = false;
									}
									else
									{
										Tracer.TraceInfo(110U, string.Format("Date Time event is older than last event in task list{0} {1} {2}", lastTimeAlert < Repository.DWORDToTime(newEventLogRecord.TimeGenereted).ToUniversalTime(), lastTimeAlert, Repository.DWORDToTime(newEventLogRecord.TimeGenereted).ToUniversalTime()));
									}
									break;
								}
							default:
								{
									// Unknown rule types are traced and skipped; the line
									// continues with the next rule.
									Tracer.TraceWarning(0U, "Не определён тип правила!" + type.Type);
									break;
								}
						}
					}
				}
				if (notWrittenToRep)
				{
					notInRepCount += 1L;
				}
				if (notWrittenToDb)
				{
					notInDbCount += 1L;
				}
				if (notSentInRT)
				{
					notSentInRTCount += 1L;
				}
			}
		}
		catch (Exception ex2)
		{
			Trace.TraceError("[Collection Processor.Run]{0}", ex2);
			// Only the trace keeps the original exception; the caller gets a generic message after
			// the finally block has run.
			throw new Exception("Ошибка разбора EVT-файла EventLogRecord");
		}
		finally
		{
			// Streams are closed first so both output files are flushed; then the input is deleted
			// and the repository file is packed under the original path, which happens even when
			// parsing failed part way.
			streamReader.Close();
			gZipInputStream.Close();
			fileStream.Close();
			repStreamWriter.Close();
			dbStreamWriter.Close();
			File.Delete(this.filePath);
			IFileCompress type = new FileCompress();
			type.PackFile(repFilePath, this.filePath);
			File.Delete(repFilePath);
		}

		int dbAlertsCount = 0;
		// Alerts are sent only after the input is closed and replaced, one RuleContext per rule
		// with at least one record.
		foreach (KeyValuePair<Rule, List<EventLogRecord>> keyValuePair in realTimeRecords)
		{
			if (keyValuePair.Value.Count > 0)
			{
				RuleContext realTimeAlerts = new RuleContext(keyValuePair.Key, this.repositoryName, this.eventLogName);
				realTimeAlerts.GetRecords().AddRange(keyValuePair.Value);
				dbAlertsCount += this.SendRealTimeAlerts(realTimeAlerts);
			}
		}

		int importResult = 0;
		try
		{
			// No import is attempted when database output is disabled or no line was written.
			if (isAREnabled && dbRecNum > 0)
			{
				importResult = this.ImportOrDefer(dbFilePath, dbRecNum);
			}
		}
		catch (Exception ex3)
		{
			Trace.TraceError("[Collection Processor.Run] {0}", ex3.Message);
			throw new Exception("Error importing EVT-file. " + "EventLogRecord");
		}
		finally
		{
			// ImportOrDefer returns -1 for a deferred file; then dbRecNum keeps the line count,
			// otherwise it takes the importer's result for the statistics.
			if (importResult != -1)
			{
				dbRecNum = importResult;
			}
			Trace.TraceInformation("Repository {0}. Event rules triggered {1}. Bytes written in DB {2}. Alerts sent in real time {3}", new object[]
			{
				this.repositoryTitle,
				repRecNum,
				importResult,
				dbAlertsCount,
				GetRepositoryName()
			});
			Tracer.TraceInfo(1U, string.Format("Repository stat:{0} DB stat:{1} RT stat:{2} Total number of rows in the file:{3}", new object[]
			{
				notInRepCount,
				notInDbCount,
				notSentInRTCount,
				lineCount
			}));

			//Сохраняем статистику для отчёта
			try
			{
				// Statistics failures are only warned about, so they never hide the import result
				// or an exception.
				EventsStatistic alertStats = new EventsStatistic(Path.Combine(elm_lib.GetELMWorkingDir(), Program.TraceTarget + "\\ELMStatistic.xml"));
				alertStats.AddInfoAboutAlerts(repositoryName, dbAlertsCount);
				alertStats.AddInfoAboutDatabase(repositoryName, dbRecNum);
				alertStats.AddInfoAboutRepository(repositoryName, repRecNum);
				alertStats.Save();
			}
			catch (Exception ex)
			{
				Trace.TraceWarning("Exception {0}", ex);
			}

			// удаляю stats-файл
			try
			{
				// Removes the .db file and its packed .new copy; after a deferral the copy has
				// already been moved, and File.Delete does not throw for a missing file.
				File.Delete(dbFilePath);
				File.Delete(dbFilePath + ".new");
			}
			catch (Exception ex4)
			{
				Trace.TraceError("[Collection Procesor] Cannot delete stats file:{0}", ex4.Message);
			}
		}
	}

	/// <summary>
	/// Inserts five OS tags just before the first "&lt;Computer&gt;", or at the end when it is
	/// absent. Example: "...&lt;Computer&gt;PC1&lt;/Computer&gt;" becomes
	/// "...&lt;Version&gt;..&lt;/Version&gt;...&lt;OSFullName&gt;..&lt;/OSFullName&gt;&lt;Computer&gt;PC1&lt;/Computer&gt;";
	/// values are inserted as they are.
	/// </summary>
	private string InsertOsInfo(string line)
	{		
		StringBuilder stringBuilder = new StringBuilder();
		int insertAt = line.IndexOf("<Computer>");
		if (insertAt == -1)
		{
			insertAt = line.Length;
		}
		stringBuilder.Append("<Version>" + this.osInfo.VersionMinor + "</Version>");
		stringBuilder.Append("<MajorVersion>" + this.osInfo.VersionMajor + "</MajorVersion>");
		stringBuilder.Append("<OSType>" + this.osInfo.Type + "</OSType>");
		stringBuilder.Append("<OSDomain>" + this.osInfo.Domain + "</OSDomain>");
		stringBuilder.Append("<OSFullName>" + this.osInfo.FullName + "</OSFullName>");
		string result = line.Insert(insertAt, stringBuilder.ToString());
		return result;
	}

	/// <summary>
	/// Reads the ImportToDatabase key of the profile, creating it if missing. With the defaults
	/// (ImportOldEvents 1, StoreDays 14) the result is now minus 14 days; with ImportOldEvents
	/// false it stays DateTime.MinValue, letting every event pass the date check.
	/// </summary>
	private DateTime GetImportThreshold()
	{
		DateTime value = DateTime.MinValue;
		RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(string.Concat(new string[]
		{
			"SOFTWARE\\",
			Program.ProductGuid,
			"\\",
			this.taskInfo.Profile,
			"\\ImportToDatabase"
		}), RegistryKeyPermissionCheck.ReadSubTree);
		RegistryKey registryKey2 = registryKey;
		DateTime result;
		try
		{
			if (registryKey2 != null)
			{
				if (Convert.ToBoolean(registryKey2.GetValue("ImportOldEvents", 1)))
				{
					value = DateTime.Now.AddDays((double)(-Convert.ToInt32(registryKey2.GetValue("StoreDays", 14))));
				}
			}
			result = value;
		}
		finally
		{
			if (registryKey2 != null)
			{
				registryKey2.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Packs the database file into a ".new" file, configures the importer from the profile's
	/// DBHelper settings, and makes sure the database structure exists before Run imports the
	/// packed file under the repository title.
	/// </summary>
	private int ImportToDatabase(string dbFile)
	{
		int result;
		int importResult = 0;
		try
		{
			Trace.TraceInformation("[Importer] Importing database... ");
			string packedPath = dbFile + ".new";
			new FileCompress().PackFile(dbFile, packedPath);
			string[] logPaths = new string[]
			{
				packedPath
			};
			List<string> list = new List<string>();
			list.Add(this.repositoryTitle);
			ElmDataBaseImporter elmDataBaseImporter = new ElmDataBaseImporter();
			DBHelper dBHelper = new DBHelper(this.taskInfo.Profile, Program.ProductGuid);
			elmDataBaseImporter.BatchSize = dBHelper.BatchSize;
			elmDataBaseImporter.BulkCopyTimeout = dBHelper.BulkCopyTimeout;
			elmDataBaseImporter.DeadLockErrorCount = dBHelper.DeadLockErrorCount;
			elmDataBaseImporter.StoreRecDays = dBHelper.StoreRecDays;
			elmDataBaseImporter.StoreRecBlockSize = dBHelper.StoreRecBlockSize;
			elmDataBaseImporter.DeleteOldRecs = dBHelper.DeleteOldRecs;
			elmDataBaseImporter.WriteDescriptions = elm_lib.GetWriteDescriptionsState(this.taskInfo.Profile);
			elmDataBaseImporter.AddLogPaths(new List<string>(logPaths));
			// The connection is opened only for the version check and structure creation and is
			// closed again before being handed to Run.
			SqlConnection sqlConnection = new SqlConnection(dBHelper.ConnectionString);
			sqlConnection.Open();
			Trace.TraceInformation("[Importer] Checking database...");
			bool dbVersionOk = DB_Utils.CheckDBVersionBeforeSaveProductChanges(Program.ScriptName, Program.JobName + "\\" + this.taskInfo.Profile, 0, Program.RetryCount);
			if (!dbVersionOk)
			{
				DB_Utils.CreateDBStructure(sqlConnection);
			}
			sqlConnection.Close();
			importResult = elmDataBaseImporter.Run(sqlConnection, list);
			Trace.TraceInformation("[Importer] Database imported. {0} bytes written", new object[]
			{
				elmDataBaseImporter.TotalRecordsImported
			});
		}
		catch (Exception ex2)
		{
			Trace.TraceError(string.Concat(new string[]
			{
				"[Importer] Database import ERROR!!! ",
				ex2.Message,
				". Additional info: ",
				ex2.StackTrace
			}));
			// The error is logged with its stack trace and rethrown unchanged, so ImportOrDefer
			// can move the file before the caller sees it.
			throw;
		}
		result = importResult;
		return result;
	}

	/// <summary>
	/// Returns -1 when the file is deferred and the importer's result otherwise; a failed import
	/// moves the file to the import folder and then rethrows, so its records can still be imported
	/// later.
	/// </summary>
	private int ImportOrDefer(string dbFile, int dbRecNum)
	{
		int result = 0;
		if (importToDbMode == 1)
		{
			this.MoveToImportFolder(dbFile);
			result = -1;
		}
		else
		{
			try
			{
				result = this.ImportToDatabase(dbFile);
			}
			catch
			{
				this.MoveToImportFolder(dbFile);
				throw;
			}
		}
		return result;
	}

	/// <summary>
	/// The target folder is importToDbPath\profile\name-of-the-file's-folder. Example:
	/// "D:\work\rep1\log.gz.db" is packed to "log.gz.db.new" and moved as "log.gz" into
	/// "...\profile\rep1"; File.Move throws if that target already exists.
	/// </summary>
	private void MoveToImportFolder(string dbFile)
	{
		string fileName = Path.GetFileName(dbFile);
		string folderName = Path.GetFileName(Path.GetDirectoryName(dbFile));
		string importFolder = importToDbPath + "\\" + this.taskInfo.Profile + "\\" + folderName;
		if (!Directory.Exists(importFolder))
		{
			Directory.CreateDirectory(importFolder);
		}
		if (File.Exists(dbFile))
		{
			string packedPath = dbFile + ".new";
			new FileCompress().PackFile(dbFile, packedPath);
			File.Move(packedPath, importFolder + "\\" + fileName.Replace(".db", string.Empty));
		}
		// The description file sits next to the input as "log.description"; it is copied, not
		// moved, and only when writeDescriptions is set.
		if (File.Exists(dbFile.Replace(".gz.db", ".description")) && writeDescriptions)
		{
			File.Copy(dbFile.Replace(".gz.db", ".description"), importFolder + "\\" + fileName.Replace(".gz.db", ".description"));
		}
	}

	/// <summary>
	/// A filter is considered when its EventLog is "*" or equals the log name ignoring case, except
	/// that "*" filters never apply to a log named exactly "Security". Flags are OR-ed over all
	/// matching filters; the result is true if any filter matched.
	/// </summary>
	private bool MatchesFilters(NewEventLogRecord record, IEnumerable<Filter> filters, out bool saveToRepository, out bool saveToDataBase)
	{
		bool result = false;
		saveToRepository = false;
		saveToDataBase = false;
		bool anyMatch = false;
		foreach (Filter filter in filters)
		{
			if ((filter.EventLog == "*" || this.eventLogName.Equals(filter.EventLog, StringComparison.OrdinalIgnoreCase)) && !(this.eventLogName.Equals("Security") && filter.EventLog == "*"))
			{
				if (this.MatchesFilter(record, filter))
				{
					saveToRepository |= filter.SaveToRepository;
					saveToDataBase |= filter.SaveToDataBase;
					anyMatch = true;
				}
			}
		}
		result = anyMatch;
		return result;
	}

	/// <summary>
	/// Every criterion whose flag is set must pass; criteria without a flag are ignored, so a
	/// filter with no flags matches any record if enabled. An empty computer, source or user
	/// pattern with its flag set rejects the record.
	/// </summary>
	private bool MatchesFilter(NewEventLogRecord record, Filter filter)
	{
		if (!filter.Enabled)
		{
			return false;
		}
		if (HasFlag(filter.Flags, FilterFlags.EventIDIncluding) && !ContainsEventId(record.EventID, filter.EventID))
		{
			return false;
		}
		if (HasFlag(filter.Flags, FilterFlags.Computer))
		{
			if (string.IsNullOrEmpty(filter.Computer))
			{
				return false;
			}
			if (!AD_Utils.IsInWildcards(record.Computer, filter.Computer))
			{
				Tracer.TraceInfo(102U, string.Format("Computer doesn't fit. {0}, {1}", record.Computer, filter.Computer));
				return false;
			}
			Tracer.TraceInfo(101U, string.Format("Computer OK. {0}, {1}", record.Computer, filter.Computer));
		}
		// Both sides are compared as 16-bit values, so the filter's category is truncated to
		// ushort.
		if (HasFlag(filter.Flags, FilterFlags.Category) && record.EventCategory != (ushort)filter.EventCategory)
		{
			return false;
		}
		if (HasFlag(filter.Flags, FilterFlags.EventTypes) || HasFlag(filter.Flags, FilterFlags.LevelIncluding))
		{
			// The record type matches when all its bits lie inside the filter mask and it is
			// non-zero. Example: mask 3 with type 2 gives 3 & 2 = 2, a match; type 4 gives 0, no
			// match.
			bool typeMatches = ((ushort)filter.EventType & record.EventType) == record.EventType && record.EventType != 0u;
			if (!typeMatches)
			{
				// Without a type match, a record whose level is not in the filter's levels is
				// still accepted when an audit type selected in the filter has its keyword bit set
				// in HKeywords; otherwise it is rejected.
				if (!filter.Level.Contains(record.Level.ToString()))
				{
					bool reject = true;
					if ((filter.EventType & EventType.FailureAudit) == EventType.FailureAudit && (record.HKeywords & 4503599627370496UL) == 4503599627370496UL)
					{
						reject = false;
					}
					if ((filter.EventType & EventType.SuccessAudit) == EventType.SuccessAudit && (record.HKeywords & 9007199254740992UL) == 9007199254740992UL)
					{
						reject = false;
					}
					if (reject)
					{
						return false;
					}
				}
				else if (!HasEventType(filter.FullEventType, this.GetEventType(record)))
				{
					return false;
				}
			}
		}
		if (HasFlag(filter.Flags, FilterFlags.SourceIncluding))
		{
			if (string.IsNullOrEmpty(filter.Source))
			{
				return false;
			}
			if (!AD_Utils.IsInWildcards(record.EventSource, filter.Source))
			{
				return false;
			}
		}
		if (HasFlag(filter.Flags, FilterFlags.UserIncluding))
		{
			if (string.IsNullOrEmpty(filter.User))
			{
				return false;
			}
			if (!filter.User.Equals("*"))
			{
				// A qualified pattern is split into exactly two parts. "CORP\j*" gives domain
				// "CORP" and name "j*", "j*@CORP" gives the same pair; any other part count
				// rejects the record, and both parts must match.
				if (filter.User.Contains("\\") || filter.User.Contains("@"))
				{
					string[] userParts = null;
					if (filter.User.Contains("\\"))
					{
						userParts = filter.User.Split(new char[]
						{
							'\\'
						});
					}
					else if (filter.User.Contains("@"))
					{
						userParts = filter.User.Split(new char[]
						{
							'@'
						});
					}
					if (userParts == null || userParts.Length != 2)
					{
						return false;
					}
					string namePattern = (!filter.User.Contains("\\")) ? userParts[0] : userParts[1];
					string domainPattern = (!filter.User.Contains("\\")) ? userParts[1] : userParts[0];
					bool domainMatches = AD_Utils.IsInWildcards(record.UserDomain, domainPattern);
					bool nameMatches = AD_Utils.IsInWildcards(record.UserName, namePattern);
					if (!nameMatches || !domainMatches)
					{
						return false;
					}
				}
				else if (!AD_Utils.IsInWildcards(record.UserName, filter.User))
				{
					return false;
				}
			}
		}
		if (HasFlag(filter.Flags, FilterFlags.StringsIncluding))
		{
			// Insertion-string indexes are 1-based; an index beyond the record's string count
			// rejects it, and "*" accepts any value at its position.
			if (filter.InsertionStrings.Count == 0 || record.Strings.Count == 0)
			{
				return false;
			}
			foreach (InsertionString insertionString in filter.InsertionStrings)
			{
				if (record.Strings.Count < insertionString.Index)
				{
					return false;
				}
				if (insertionString.String != "*")
				{
					// Tabs and line breaks are removed from the record's string in place, so later
					// alert text shows the cleaned value.
					record.Strings[insertionString.Index - 1] = this.RemoveControlChars(record.Strings[insertionString.Index - 1]);
					if (string.IsNullOrEmpty(record.Strings[insertionString.Index - 1]) && string.IsNullOrEmpty(insertionString.String))
					{
						// When both the cleaned value and the pattern are empty, the filter
						// matches at once and the remaining insertion strings are not checked.
						return true;
					}
					if (!AD_Utils.IsInWildcards(record.Strings[insertionString.Index - 1], insertionString.String))
					{
						return false;
					}
				}
			}
		}
		Tracer.TraceInfo(75U, "Message fits alert rule " + filter.Name);
		return true;
	}

	/// <summary>
	/// For EventType 0 the type comes from Level (0 and 4 Information, 1 Critical, 2 Error, 3
	/// Warning, 5 Unknown); otherwise 1 is Error, 2 Warning and 4, 8 or 16 Information. Other
	/// values give the enum's default.
	/// </summary>
	private NewEventLogRecord.EventTypeList GetEventType(NewEventLogRecord record)
	{
		NewEventLogRecord.EventTypeList result;
		if (record.EventType == 0u)
		{
			switch (record.Level)
			{
			case 0:
			case 4:
				result = NewEventLogRecord.EventTypeList.Information;
				break;
			case 1:
				result = NewEventLogRecord.EventTypeList.Critical;
				break;
			case 2:
				result = NewEventLogRecord.EventTypeList.Error;
				break;
			case 3:
				result = NewEventLogRecord.EventTypeList.Warning;
				break;
			case 5:
				result = NewEventLogRecord.EventTypeList.Unknown;
				break;
			default:
				result = default(NewEventLogRecord.EventTypeList);
				break;
			}
		}
		else
		{
			switch (record.EventType)
			{
			case 1u:
				result = NewEventLogRecord.EventTypeList.Error;
				break;
			case 2u:
				result = NewEventLogRecord.EventTypeList.Warning;
				break;
			case 4u:
			case 8u:
			case 16u:
				result = NewEventLogRecord.EventTypeList.Information;
				break;
			default:
				result = default(NewEventLogRecord.EventTypeList);
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Linear search; each int ID is cast to uint before comparing, so a negative ID compares as a
	/// large unsigned value.
	/// </summary>
	private bool ContainsEventId(uint eventId, List<int> eventIds)
	{
		bool result;
		using (List<int>.Enumerator enumerator = eventIds.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int id = enumerator.Current;
				if (eventId == (uint)id)
				{
					result = true;
					return result;
				}
			}
		}
		result = false;
		return result;
	}

	/// <summary>
	/// Only tab, line feed and carriage return are dropped; all other characters are kept in order.
	/// </summary>
	private string RemoveControlChars(string value)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			bool isControlChar = c == '\t' || c == '\n' || c == '\r';
			if (!isControlChar)
			{
				stringBuilder.Append(c);
			}
		}
		string result = stringBuilder.ToString();
		return result;
	}

	/// <summary>
	/// True only when every bit of flag is set in flags, so a zero flag is always reported as set.
	/// </summary>
	private bool HasFlag(FilterFlags flags, FilterFlags flag)
	{
		return flag == (flag & flags);
	}

	private bool HasEventType(NewEventLogRecord.EventTypeList types, NewEventLogRecord.EventTypeList type)
	{
		return type == (type & types);
	}

	/// <summary>
	/// Resolves recipients, builds one HTML message per record and mails them in batches of
	/// AlertsPerMassage, returning mails sent times messages per mail. Example: 5 messages with
	/// size 2 are mailed after the 2nd and 4th and the fifth alone, counted as result×2, result×2
	/// and result×1.
	/// </summary>
	private int SendRealTimeAlerts(RuleContext context)
	{
		string errorMessage = string.Empty;
		int alertsSent = 0;
		string domain = this.GetDomainShortName(ref errorMessage);
		if (!String.IsNullOrEmpty(errorMessage))
		{
			Trace.TraceError(errorMessage);
		}
		string adminEmails = String.Join(";", context.GetRule().AdminEmails.ToArray());
		// With UseDefaultAdmin and a non-empty default list, the rule's AdminEmails are replaced
		// by that list on the rule object itself; an empty default list keeps the rule's own
		// recipients and logs an error.
		if (context.GetRule().UseDefaultAdmin)
		{
			if (this.taskInfo.SmtpSettings.Emails != null && this.taskInfo.SmtpSettings.Emails.Count > 0)
			{
				context.GetRule().AdminEmails.Clear();
				foreach (object obj in this.taskInfo.SmtpSettings.Emails)
				{
					context.GetRule().AdminEmails.Add(obj.ToString());
				}
				adminEmails = String.Join(";", context.GetRule().AdminEmails.ToArray());
			}
			else
			{
				Trace.TraceError("[RealTimeAlertMessage.CreateTextMessage]" + "Не указана почтовая рассылка по умолчанию");
			}
		}
		//Если поле шаблона пустое заполним его шаблоном по умолчанию
		if (String.IsNullOrEmpty(context.GetRule().CustomTemplate.Body))
		{
			context.GetRule().CustomTemplate.Body = CustomAlertTemplate.DefaultBody;
		}

		//Получим пользователей учётной записи
		ADChangeSecure adService = new ADChangeSecure();
		Queue<string>  messages  = new Queue<string>();
		Queue<string>  subjects  = new Queue<string>();
		// BuildAlertMessage replaces placeholders on the shared subject, so the template is reset
		// before each record and restored after the loop; each record's resolved subject is queued
		// beside its message.
		string subjectTemplate = context.GetRule().CustomTemplate.Subject;
		foreach (EventLogRecord record in context.GetRecords())
		{
			NewEventLogRecord eventStruct = (NewEventLogRecord)record;
			context.GetRule().CustomTemplate.Subject = subjectTemplate;
			messages.Enqueue(BuildAlertMessage(context, eventStruct, adService, domain));
			subjects.Enqueue(context.GetRule().CustomTemplate.Subject);
			
		}
		context.GetRule().CustomTemplate.Subject = subjectTemplate;
		//собрали сообщения
		StringBuilder stringBuilder = new StringBuilder(512);
		int batchCount = 0;
		string batchSubject = subjectTemplate;

		while (messages.Count > 0)
		{
			stringBuilder.Append(messages.Dequeue());
			string messageSubject = subjects.Dequeue();
			// A batch uses the subject of its first message.
			if (batchCount == 0)
			{
				batchSubject = messageSubject;
			}
			batchCount++;
			if (batchCount % context.GetRule().AlertsPerMassage == 0)
			{
				CMailer cAlertMessage = new CMailer(this.taskInfo, stringBuilder.ToString());
				int batchMails = cAlertMessage.RealTimeMailing(adminEmails, batchSubject);
				alertsSent += batchMails * context.GetRule().AlertsPerMassage;
				batchCount = 0;
				stringBuilder = new StringBuilder(512);
			}
			else
			{
				// Separators go only between messages of the same batch, never after the last
				// message of a batch or of the queue.
				if (messages.Count > 0)
				{
					stringBuilder.Append("<br/>");
				}
			}
		}
		//собрали сообщения не отправленные все до конца если они остались
		if (stringBuilder.Length != 0)
		{
			CMailer cAlertMessage2 = new CMailer(this.taskInfo, stringBuilder.ToString());
			int lastBatchMails = cAlertMessage2.RealTimeMailing(adminEmails, batchSubject);
			// Here batchCount holds the size of the final partial batch.
			alertsSent += lastBatchMails * batchCount;
		}

		//Включит вызов GC.Collect после записи RealTime-лога в вакууме
		System.GC.Collect();
		Trace.TraceInformation("[Collection processor] Real time log for alert rule name « " + context.GetRule().Name + " » with type « " + context.GetRule().Type + " » has been written with recepients «" + adminEmails + "», count of messages in log " + context.GetRecords().Count);
		return alertsSent;
	}

	/// <summary>
	/// Fills the rule's body template for one record, HTML-encoding most values, and replaces the
	/// same placeholders, unencoded, in the rule's shared subject, which the caller resets per
	/// record; FULL_MESSAGE is removed from the subject.
	/// </summary>
	private string BuildAlertMessage(RuleContext context, NewEventLogRecord record, ADChangeSecure adService, string domain)
	{			
	    StringBuilder stringBuilder = new StringBuilder(context.GetRule().CustomTemplate.Body);
		string category = record.EventCategory.ToString();
		string logName = context.GetOwner();
		string computer = record.Computer;
		string insertionString = string.Empty;
		string name = string.Empty;
		DateTime dateTime = Repository.DWORDToTime(record.TimeWritten).ToLocalTime();
		NewEventLogRecord.EventTypeList eventTypeList = (NewEventLogRecord.EventTypeList)record.EventType;
		switch (eventTypeList)
		{
		case NewEventLogRecord.EventTypeList.Critical:
			insertionString = "Critical";
			break;
		case NewEventLogRecord.EventTypeList.Error:
			insertionString = "Error";
			break;
		case NewEventLogRecord.EventTypeList.Information:
			insertionString = "Information";
			break;
		case NewEventLogRecord.EventTypeList.SuccessAudit:
			insertionString = "Success Audit";
			break;
		case NewEventLogRecord.EventTypeList.FailureAudit:
			insertionString = "Failure Audit";
			break;
		case NewEventLogRecord.EventTypeList.Warning:
			insertionString = "Warning";
			break;
		case NewEventLogRecord.EventTypeList.Unknown:
			insertionString = "Unknown";
			break;
		}
		// Records whose EventType maps to no named type fall back to Level, using the same mapping
		// as GetEventType.
		if (string.IsNullOrEmpty(insertionString))
		{
			switch (record.Level)
			{
			case 0:
			case 4:
				insertionString = "Information";
				break;
			case 1:
				insertionString = "Critical";
				break;
			case 2:
				insertionString = "Error";
				break;
			case 3:
				insertionString = "Warning";
				break;
			case 5:
				insertionString = "Unknown";
				break;
			}
		}

		try
		{
			// SID lookup is used only when the record has no user name; lookup errors are
			// swallowed and then show as "N/A".
			if (string.IsNullOrEmpty(record.UserName))
			{
				name = adService.GetNameBySID(record.Sid, domain);
			}
			else
			{
				name = record.UserName;
			}
		}
		catch (Exception)
		{
		}

		if (String.IsNullOrEmpty(name))
		{
			name = "N/A";
		}
		else
		{
			if (name == "SYSTEM")
			{
				name = "NT AUTHORITY\\SYSTEM";
			}
		}

		// The description is encoded on the record itself, then tabs become two non-breaking
		// spaces and newlines become "<br />".
		record.FullDescription = WebUtility.HtmlEncode(record.FullDescription);
		record.FullDescription = record.FullDescription.Replace("\t", "&nbsp;&nbsp;");
		record.FullDescription = record.FullDescription.Replace("\n", "<br />");
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.COMPUTER_NAME + "#", WebUtility.HtmlEncode(computer));
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.DATE_TIME + "#", WebUtility.HtmlEncode(dateTime.ToString()));
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_CATEGORY + "#", WebUtility.HtmlEncode(category));
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_ID + "#", record.EventID.ToString());
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_LOG_NAME + "#", WebUtility.HtmlEncode(logName));
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_SOURCE + "#", WebUtility.HtmlEncode(record.EventSource));
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_TYPE + "#", insertionString);
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.USER_NAME + "#", WebUtility.HtmlEncode(name));
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.FULL_MESSAGE + "#", "&nbsp;&nbsp;" + record.FullDescription);
		stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.ELLAVAN_SERVER + "#", WebUtility.HtmlEncode(AD_Utils.GetServerWhereGeneratedString()));
		// The "#" delimiters make each numbered placeholder exact, so replacing string 1 leaves
		// the placeholder for string 10 intact.
		for (int i = 1; i <= record.Strings.Count; i++)
		{
			stringBuilder = stringBuilder.Replace("#" + CustomAlertTemplateAvalibleWords.STRING + i + "#", WebUtility.HtmlEncode(record.Strings[i - 1]));
		}
		// Subject placeholders are replaced on the shared rule template. The caller resets the
		// template before each record and restores it afterwards.
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.COMPUTER_NAME + "#", computer);
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.DATE_TIME + "#", dateTime.ToString());
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_CATEGORY + "#", category);
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_ID + "#", record.EventID.ToString());
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_LOG_NAME + "#", logName);
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_SOURCE + "#", record.EventSource);
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.EVENT_TYPE + "#", insertionString);
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.USER_NAME + "#", name);
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.FULL_MESSAGE + "#", string.Empty);
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.ELLAVAN_SERVER + "#", AD_Utils.GetServerWhereGeneratedString());
		context.GetRule().CustomTemplate.Subject = context.GetRule().CustomTemplate.Subject.Replace("#" + CustomAlertTemplateAvalibleWords.ALRET_RULE_NAME + "#", context.GetRule().Name);
		string result = stringBuilder.ToString();
		return result;
	}

	/// <summary>
	/// Looks up the current user's domain once and caches its lower-cased short name; a failure
	/// returns the text through errorMessage and an empty name.
	/// </summary>
	private string GetDomainShortName(ref string errorMessage)
	{
		string result;
		if (string.IsNullOrEmpty(domainShortName))
		{
			string empty = string.Empty;
			string text = string.Empty;
			try
			{
				AD_Utils.GetDomainParameters(Environment.UserDomainName, ref empty, ref text);
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
			}
			empty = empty.ToLower();
			domainShortName = empty;
			result = empty;
		}
		else
		{
			result = domainShortName;
		}
		return result;
	}
}
