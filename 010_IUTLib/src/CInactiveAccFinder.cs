/*
 * Collects the user and computer accounts of one domain from all its domain controllers in
 * parallel and keeps, for each account name, the most recent logon time seen on any controller. It
 * then keeps the accounts that have been inactive for at least the task's day threshold and are
 * not excluded, and puts them into the caller's list. Worker threads pull controller names from a
 * locked queue, query each controller, and merge records into the shared htUsers table under a
 * lock. Failed controllers are collected separately. Separate methods act on single accounts: they
 * disable one, delete one, set a random password or move one to another OU. The TRACE symbol keeps
 * the Trace calls in this file compiled in.
 */
#define TRACE

using PrivaLio;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Data.Common;
using System.DirectoryServices;
using System.Collections.Generic;
using System.Collections;
using System.Security.Principal;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.DirectoryServices.Protocols;
using System.Runtime.InteropServices;

namespace IUTLib
{
	/// <summary>
	/// Holds the state of one collection run. The settings object, the caches, the exclusion lists,
	/// the shared account table and the failure list are all instance fields, so concurrent runs
	/// need separate instances. The static iUsers counter is the exception and is shared by every
	/// instance.
	/// </summary>
	public class CInactiveAccFinder
	{

		#region Private variables

		/// <summary>
		/// Controller names waiting to be queried; workers dequeue only inside lock(oQueueDC),
		/// because several threads drain it at once.
		/// </summary>
		private Queue<string> oQueueDC = new Queue<string>();

		public int DCThreadFinished;
		public int DCUsersCount;
		/// <summary>
		/// Task settings. They must be assigned through the longer CollectUsers overload before the
		/// two-argument overload runs, because that overload reads ti at once and may rewrite its
		/// domain name and OU list.
		/// </summary>
		private CTaskInfo ti;
		/// <summary>
		/// Subkey under HKEY_LOCAL_MACHINE read by ReadRegKeyParam; it is public, so a caller may
		/// point it elsewhere before collecting.
		/// </summary>
		public string DCPathRegKey = LocalizedMessages.GetMessageText01();
		/// <summary>
		/// Domain name exactly as the task gave it, kept before CollectUsers truncates
		/// ti.strDomainName; it becomes the single OU filter in that case.
		/// </summary>
		private string sDomain;
		private string sDomainFQDN = string.Empty;
		private string sDomainDefaultNamingContext = string.Empty;
		/// <summary>
		/// Running count of accepted records across every worker thread, and static, so across all
		/// instances too; CollectUsers resets it to zero and the progress display reads it.
		/// </summary>
		public static int iUsers = 0;
		/// <summary>
		/// Number of controllers left after exclusion, used as the divisor in the progress message.
		/// </summary>
		private int nForT = 0;
		public int DCCountsRegKey = 0;
		/// <summary>
		/// Set once cancellation is seen by CheckThreadIsStopped; a worker that finishes FindAll
		/// with a progress bar attached returns without processing results.
		/// </summary>
		public bool DownAllThreads;
		public bool StartFlag;
		/// <summary>
		/// When set by CheckOUList, the OU table stays empty and GetSingleRecordFromLDAP skips its
		/// OU test, so every found account passes that stage.
		/// </summary>
		public bool CheckingOUflg;
		public bool FullVersion;
		/// <summary>
		/// Mirrors the IncludeDeleted registry value (nonzero means true); for computer accounts it
		/// decides whether operatingSystem fills the manager slot.
		/// </summary>
		private bool bTombFlag = false;
		private bool bCanceled = false;
		/// <summary>
		/// Lets DeleteAccount fall back to removing the whole subtree when removing the single
		/// object fails.
		/// </summary>
		private bool bDeleteTree = false;
		public ProgressBarF pbar;
		public bool LogWrite = true;

		/// <summary>
		/// Lazily built caches for the attribute list, the OU lookup table and the LDAP filter;
		/// CollectUsers sets all three to null so they are rebuilt from the current settings.
		/// </summary>
		private string[] secondaryAttributes;
		private Hashtable ht_OU;
		private string strFilter;

		private string ReportTemplate = string.Empty;

		/// <summary>
		/// Wildcard patterns matched against sAMAccountName; a match drops the account. Full
		/// version loads them from a file, otherwise ten fixed patterns are appended.
		/// </summary>
		private List<string> lstPropToLoadStd = new List<string>();
		/// <summary>
		/// Upper-cased controller names to leave out of the search, loaded from
		/// ListOfExceptions_iut.ini and applied in CheckOUList.
		/// </summary>
		private List<string> lstFailedDC = new List<string>();
		/// <summary>
		/// Wildcard patterns matched against an account's distinguished name during the time
		/// filter, loaded from DesiredStdProperties_iut.ini in full version only.
		/// </summary>
		private List<string> ListOfExceptions = new List<string>();

		/// <summary>
		/// One entry per controller whose query threw; workers add under lock(failedDCInfos) and
		/// CollectUsers copies them to the caller afterwards.
		/// </summary>
		private List<IUTLib.ADInactUserTracker.SFailedDCInfo> failedDCInfos = new List<IUTLib.ADInactUserTracker.SFailedDCInfo>();


		#endregion

		/// <summary>
		/// Defaults to 1200 and is replaced by the SearchTimeout registry value when that value
		/// exists and is a 32-bit integer.
		/// </summary>
		public int nSearchTimeout = 1200;

		/// <summary>
		/// Defaults to 1000 and is replaced by the PageSize registry value when present and of
		/// integer type.
		/// </summary>
		public int pageSize = 1000;

		/// <summary>
		/// Message of the most recent failure, set by collection and by the account actions when
		/// they return false.
		/// </summary>
		public string sLastError = string.Empty;
		/// <summary>
		/// Merged accounts keyed by account name, one SUserInfo each; workers touch it only inside
		/// lock(htUsers), and the time filter reads it after all workers have joined.
		/// </summary>
		public Hashtable htUsers = new Hashtable();

		/// <summary>
		/// Polled by each worker before taking a controller and before each record, and by the time
		/// filter, which then throws.
		/// </summary>
		public bool isCanceled
		{
			get
			{
				return bCanceled;
			}
			set
			{
				bCanceled = value;
			}
		}

		public bool DeleteTree
		{
			get
			{
				return bDeleteTree;
			}
			set
			{
				bDeleteTree = value;
			}
		}

		/// <summary>
		/// Copies into outputList every entry that is non-empty and does not start with '#', in
		/// order; inputList is left unchanged and outputList is cleared first.
		/// </summary>
		private void RemoveDuplicates(List<string> inputList, List<string> outputList)
		{
			outputList.Clear();
			foreach (var item in inputList)
			{
				if (!item.StartsWith("#") && !String.IsNullOrEmpty(item))
				{
					Trace.WriteLine(item + EmbeddedResources.LoadString(-1758946047));
					outputList.Add(item);
				}
			}
		}

		/// <summary>
		/// Reads the named text file from the entry assembly's directory into lst, one entry per
		/// non-blank line whose first non-blank character is not '#'. A missing file is created
		/// empty, so the result is an empty list rather than an error.
		/// </summary>
		public void DownloadFileToList(List<string> lst, string fileName)
		{
			lst.Clear();

			// Get current assembly directory and we expect that the file should be there
			Assembly thisExe = Assembly.GetEntryAssembly();
			if (thisExe == null)
				thisExe = Assembly.GetCallingAssembly();

			string dir = String.Empty;
			// Strips the module's file name from the full location to leave the directory with its
			// trailing separator; for a location ending in "\App\Tool.exe" with module "Tool.exe"
			// this yields "...\App\". Otherwise dir stays empty and the file is looked up relative
			// to the current directory.
			if (thisExe.Location.EndsWith(thisExe.ManifestModule.Name))
				dir = thisExe.Location.Remove(thisExe.Location.LastIndexOf(thisExe.ManifestModule.Name), thisExe.ManifestModule.Name.Length);

			string filepath = dir + fileName;
			if (File.Exists(filepath) == false)
				File.CreateText(filepath).Close();

			var fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);
			Trace.TraceInformation(fileName + "::");

			//read file to the local list
			var sr = new StreamReader(fs);
			string s;
			// The loop runs once more after the last line, with s null; the null test keeps that
			// final pass from adding anything.
			do
			{
				s = sr.ReadLine();
				// Lines whose first non-blank character is '#' are comments; whitespace-only lines
				// are skipped.
				if (!String.IsNullOrEmpty(s) && s.Trim().Length > 0)
					if (s.TrimStart()[0] != '#')
					{
						lst.Add(s);
						Trace.TraceInformation(String.Format("\t\"{0}\"", s));
					}
			} while (s != null);
		}

		/// <summary>
		/// Stores the progress bar, settings, template and edition flag, then runs the collection;
		/// a null progress bar disables every progress update.
		/// </summary>
		public bool CollectUsers(ProgressBarF pBar, CTaskInfo ti, ArrayList lstUsers, ArrayList lstFailedDC, bool lclFullVersion, string reportTemplate)
		{
			FullVersion = lclFullVersion;
			ReportTemplate = reportTemplate;
			pbar = pBar;
			this.ti = ti;
			return CollectUsers(lstUsers, lstFailedDC);
		}

		/// <summary>
		/// Dequeue Domain Controller names from the queue.
		/// Each Domain Controller uses an own thread.
		/// </summary>
		void DeQueueDC()
		{
			// Worker loop run by each thread; the count is read without the lock, so a thread can
			// find the queue empty inside ProccessADUsersOnDC and simply loop to exit.
			while (oQueueDC.Count > 0)
			{
				if (isCanceled)
					return;

				ProccessADUsersOnDC();
			}
		}

		/// <summary>
		/// Dequeue the next Domain Controller and process users in the domain controller.
		/// </summary>
		private void ProccessADUsersOnDC()
		{
			string dequeuedDC = null;

			lock (oQueueDC)
			{
				if (oQueueDC.Count > 0)
					dequeuedDC = oQueueDC.Dequeue();
			}

			// Another thread may have taken the last controller between the count check and the
			// lock.
			if (dequeuedDC != null)
				GetUsersFromSingleDC(dequeuedDC);
		}

		/// <summary>
		/// Collect inactive users from all DCs in the domain
		/// </summary>
		/// <param name="lstUsers"></param>
		/// <param name="lstFailedDC"></param>
		/// <returns></returns>
		public bool CollectUsers(ArrayList lstUsers, ArrayList lstFailedDC)
		{
			// Runs the whole collection. It returns true with the inactive accounts added to
			// lstUsers and failed controllers added to lstFailedDC. It returns false with
			// sLastError set when any exception escapes, including cancellation and the case where
			// every controller is excluded.
			int nCount;
			DirectoryEntry usersContainer = null;

			// Clearing the caches makes the filter, attribute list and OU table follow this run's
			// settings and report template.
			strFilter = null;
			secondaryAttributes = null;
			ht_OU = null;

			if (pbar != null)
			{
				pbar.ShowTitle(EmbeddedResources.LoadString(-1758945808));
				pbar.ShowProgress(0, string.Empty);
			}

			//collect exclusion lists we're about to use
			GetLstPropToLoadFrmFile();

			try
			{
				sDomain = ti.strDomainName;
				// A domain name containing the separator string is cut at its first occurrence;
				// without an OU filter the full original name becomes the only OU to search.
				if (ti.strDomainName.Contains(EmbeddedResources.LoadString(-1758945834)))
				{
					ti.strDomainName = ti.strDomainName.Substring(0, ti.strDomainName.IndexOf(EmbeddedResources.LoadString(-1758945834)));
					if (!ti.bFilterByOU)
					{
						ti.bFilterByOU = true;
						ti.Ous = new List<string>();
						ti.Ous.Add(sDomain);
					}
				}

				//Get DC adn user container by default
				PrivaLio.AD_Utils.GetDomainParameters(ti.strDomainName, ref sDomainDefaultNamingContext, ref sDomainFQDN);

				//Get all domain controllers in the domain
				var lstDCs = new List<string>();
				Trace.TraceInformation("Getting domain controller using default naming context {0}",
				                       sDomainDefaultNamingContext);
				PrivaLio.AD_Utils.GetDCList_Reliable(sDomainDefaultNamingContext, sDomainFQDN, lstDCs);

				//Log the found domain controllers
				LogDCList(lstDCs);

				Trace.TraceInformation("Found {0} domain controllers. ", lstDCs.Count);

				//check specified OU's and excluded domain controllers
				CheckOUList(lstDCs);

				// Counted after CheckOUList, so excluded controllers do not enter the progress
				// divisor.
				nCount = lstDCs.Count;

				// Refreshes page size, timeout and the deleted-items flag from the registry; the
				// returned key is not used here.
				ReadRegKeyParam();

				try
				{
					usersContainer = new DirectoryEntry(@"LDAP://" + sDomainDefaultNamingContext);
				}
				catch (Exception ex1)
				{
					sLastError = ex1.Message + ex1.InnerException;
					System.Diagnostics.Trace.TraceError("ERROR: Could not connect to LDAP:// _DomainDefaultNamingContext. " +
														sDomainDefaultNamingContext + ". " + sLastError);
					usersContainer.Close();
					return false;
				}

				Trace.TraceInformation("includeUsers: {0},   includeComputers: {1}",
					ti.bIncludeUserAccts, ti.bIncludeCompAccts);

				//if there are users or computers to collect
				if (ti.bIncludeUserAccts || ti.bIncludeCompAccts)
				{
					Trace.TraceInformation("Starting ADUsers processing on each of the DC in the queue...");

					if (pbar != null)
					{
						pbar.min = 0;
						pbar.current = 0;
						pbar.ShowProgress(pbar.current, EmbeddedResources.LoadString(-1758946108));
					}


					if (pbar != null)
						pbar.max = Int32.MaxValue;

					//fill the queue
					foreach (var s in lstDCs)
						oQueueDC.Enqueue(s);

					iUsers = 0;
					nForT = nCount;
					Trace.TraceInformation("Searching user accounts using " + nCount);
					// One worker per logical processor, all draining the same queue; with 8
					// processors and 3 controllers, five workers find the queue empty and exit at
					// once.
					var lstThreads = new List<Thread>(Environment.ProcessorCount);

					//create N threads and start processing users
					for (int i = 0; i < Environment.ProcessorCount; i++)
					{
						lstThreads.Add(new Thread(DeQueueDC));
						lstThreads[i].Start();
					}

					//wait for threads to join
					foreach (var thr in lstThreads)
						thr.Join();

					StartFlag = false;
					if (failedDCInfos.Count != 0)
					{
						Trace.TraceInformation("Found " + failedDCInfos.Count);
						foreach (IUTLib.ADInactUserTracker.SFailedDCInfo info in failedDCInfos)
						{
							lstFailedDC.Add(info);
						}
					}

					//Now we have all users in the htUsers hash table. We need to process time filter here!
					Trace.TraceInformation("Found " + ti.nDayExpPreiodNotify);
					Trace.TraceInformation("Found " + htUsers.Count);

					// For each merged account, an account whose path matches ListOfExceptions is
					// dropped; otherwise it is kept when its days since last logon reach
					// ti.nDayExpPreiodNotify. An account that never logged on must also be at
					// least that many days old. Example with threshold 90: last logon 0 gives a
					// huge day count and passes, but creation 30 days ago rejects it.
					foreach (DictionaryEntry kvp in htUsers)
					{
						// Throws on cancellation; the outer catch turns that into a false return.
						CheckThreadIsStopped();

						//Add the user to the list of accounts to be reported
						IUTLib.ADInactUserTracker.SUserInfo userInfo = (IUTLib.ADInactUserTracker.SUserInfo) htUsers[kvp.Key];
						Trace.TraceInformation(userInfo.sAMAccountName + " credentials: LAΣΤLOGON=" + userInfo.nlastLogon + userInfo.whenCreated);
						// A last logon of 0 maps to the file-time origin in 1601, so such accounts
						// always exceed any realistic threshold here and are decided by their
						// creation age instead.
						int nDaysInAcc = GetDaysInActive(userInfo.nlastLogon);
						bool exceptionFlag = false;

						//Check whether user should not be reported because it is in the exclusion list
						foreach (string exludedPath in ListOfExceptions)
						{
							if (PrivaLio.AD_Utils.IsInWildcards(userInfo.Path, exludedPath))
							{
								Trace.WriteLine(String.Format("User {0} is excluded because its path ({1}) in exclusion list", userInfo.sUsername, exludedPath));
								exceptionFlag = true;
								break;
							}
						}

						if (!exceptionFlag)
						{
							//do not show accounts, which are inactive for less than N days
							if (nDaysInAcc >= ti.nDayExpPreiodNotify)
							{
								//if the user never logged in -> check the age of the account itself
								if (userInfo.nlastLogon == 0)
								{
									// check the age of the account
									int ageInDays = GetDaysInActive(userInfo.whenCreated);
									Trace.TraceInformation("{0} days since account was created", ageInDays);
									if (ageInDays >= ti.nDayExpPreiodNotify)
										lstUsers.Add((IUTLib.ADInactUserTracker.SUserInfo)htUsers[kvp.Key]);
								}
								else
								{
									lstUsers.Add((IUTLib.ADInactUserTracker.SUserInfo)htUsers[kvp.Key]);
									Trace.TraceInformation("Added user {0}", userInfo.sAMAccountName);
								}
							}
							else
							{
								Trace.TraceInformation("Skipping user {0}  lastlogon age {1} < {2} age expiration settings", userInfo.sAMAccountName, nDaysInAcc, ti.nDayExpPreiodNotify);
							}
						}
					}
					// Emptied so the next run on this instance starts with no merged accounts;
					// this happens only on the successful path.
					htUsers.Clear();
					//Now we have all inactive users in the lstUsers list. We have complete list of inactive users
					Trace.TraceInformation("Found {0} inactive users after time filter", lstUsers.Count);
					Trace.TraceInformation(String.Empty);
					return true;
				}
			}
			catch (Exception ex)
			{
				sLastError = ex.Message;
				System.Diagnostics.Trace.TraceError("Error occured: " + sLastError + " Stack Trace: " + ex.StackTrace);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Read parameters from registry key
		/// </summary>
		/// <returns></returns>
		private Microsoft.Win32.RegistryKey ReadRegKeyParam()
		{
			// Opens the configured subkey under HKEY_LOCAL_MACHINE for reading; a missing key
			// gives null and all three settings fall back to their defaults.
			var lm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(DCPathRegKey);


			//Page Size
			if (lm != null)
			{
				// Each value is read and cast separately, so a value stored as another registry
				// type throws InvalidCastException and only that setting reverts to its default.
				try { pageSize = (Int32) lm.GetValue("PageSize", 1000); }
				catch
				{
					pageSize = 1000;
				}

				//Search Timeout
				try { nSearchTimeout = (Int32) lm.GetValue("SearchTimeout", 1200); }
				catch
				{
					nSearchTimeout = 1200;
				}

				try
				{
					// Any nonzero IncludeDeleted value turns the flag on.
					bTombFlag = ((Int32) lm.GetValue("IncludeDeleted", 0) == 0 ? false : true);
				}
				catch
				{
					bTombFlag = false;
				}
			}
			else
			{
				pageSize = 1000;
				nSearchTimeout = 1200;
				bTombFlag = false;
			}

			System.Diagnostics.Trace.TraceInformation("--- Process Activity. Page Size=  " + pageSize);
			System.Diagnostics.Trace.TraceInformation("--- Process Activity. Search Timeout SpecifiedValue=  " + nSearchTimeout);
			System.Diagnostics.Trace.TraceInformation("--- Process Activity. Include deleted users=  " + bTombFlag);
			return lm;
		}

		/// <summary>
		/// If defined -> check the specified Organization Units and remove excluded domain controllers from the list
		/// </summary>
		/// <param name="lstDCs"></param>
		private void CheckOUList(List<string> lstDCs)
		{
			// Applies OU and controller exclusions to lstDCs in place, in full version only. It
			// returns at once otherwise, so in the limited edition no controller is excluded and
			// CheckingOUflg stays unchanged.
			String strLocalPath;
			int nIndex;
			var lstCheckedDCs = new ArrayList();
			if (!FullVersion)
				return;

			if (ti.bFilterByOU)
			{
				Trace.WriteLine("In CheckOUList()");
				if (ti.Ous.Count > 0)
				{
					string strPath;
					var nHeadDCSize = 0;

					//if this is a part of OU - determine the head container.
					if (!string.IsNullOrEmpty(sDomainDefaultNamingContext))
						nHeadDCSize = sDomainDefaultNamingContext.Length;

					// Any OU entry that differs from the naming context but is exactly one
					// character longer than it sets CheckingOUflg; both inner branches set it.
					// Example: a 14-character context with a 15-character entry.
					foreach (var strOu in ti.Ous)
					{
						strPath = strOu;
						if (strPath.ToUpper() != sDomainDefaultNamingContext.ToUpper())
							if (strPath.Length == nHeadDCSize + 1)
							{
								if (strPath.ToUpper() == String.Format("OU={0}", sDomainDefaultNamingContext.ToUpper()))
								{
									CheckingOUflg = true;
									continue;
								}
								CheckingOUflg = true;
							}
					}
				}
			}

			//Remove domain controllers, which are in the exclusion list
			if (lstFailedDC.Count > 0)
			{
				// A controller is kept when its upper-cased name is not excluded. If the name ends
				// with the naming context, the name with ",<context>" removed must not be excluded
				// either. Example: context "DC=CORP,DC=COM" and name "HOST,DC=CORP,DC=COM" are
				// also checked as "HOST".
				for (int i = 0; i < lstDCs.Count; i++)
				{
					string dcName = Convert.ToString(lstDCs[i]).ToUpper();
					if (!lstFailedDC.Contains(dcName))
					{
						Trace.WriteLine("Not found - " + lstDCs[i]);
						if (dcName.EndsWith(sDomainDefaultNamingContext.ToUpper()))
						{
							nIndex = dcName.IndexOf(sDomainDefaultNamingContext.ToUpper());
							if (nIndex != 0 || nIndex != -1)
							{
								strLocalPath = dcName.Remove(nIndex - 1, sDomainDefaultNamingContext.Length + 1);
								if (!lstFailedDC.Contains(strLocalPath.ToUpper()))
									lstCheckedDCs.Add(Convert.ToString(lstDCs[i]));
							}
						}
						else
						{
							lstCheckedDCs.Add(Convert.ToString(lstDCs[i]));
						}
					}
					else
					{
						Trace.WriteLine("Found - " + lstDCs[i]);
					}
				}

				lstDCs.Clear();
				foreach (string s in lstCheckedDCs)
					lstDCs.Add(s);

				// Throwing here aborts CollectUsers, whose catch returns false with this message
				// in sLastError.
				if (lstDCs.Count == 0)
					throw new Exception(LocalizedMessages.GetMessageText19());
			}
		}

		/// <summary>
		/// Load the account exclusions, the excluded domain controllers and the path exclusions
		/// </summary>
		private void GetLstPropToLoadFrmFile()
		{
			// Any exception is logged and swallowed, so collection continues with whatever the
			// lists hold at that point.
			try
			{
				if (FullVersion)
				{
					DownloadFileToList(lstPropToLoadStd, "AttributesToLoadFullVersion_iut.ini");
					DownloadFileToList(lstFailedDC, "ListOfExceptions_iut.ini");
					DownloadFileToList(ListOfExceptions, "DesiredStdProperties_iut.ini");

					var tmpLstExceptions = new List<string>();
					//Make sure, that the list has no comments and empty lines and is in upper case
					RemoveDuplicates(lstFailedDC, tmpLstExceptions);
					if (lstFailedDC.Count != tmpLstExceptions.Count)
					{
						lstFailedDC.Clear();
						foreach (string s in tmpLstExceptions)
							lstFailedDC.Add(s.ToUpper());
					}
					else
					{
						for (int i = 0; i < lstFailedDC.Count; i++)
							lstFailedDC[i] = lstFailedDC[i].ToString().ToUpper();
					}
				}
				else
				{
					// These ten patterns are appended without clearing, so each run on the same
					// instance adds them again.
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758947037));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758947017));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758947069));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758947042));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758946835));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758946824));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758946825));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758946877));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758946861));
					lstPropToLoadStd.Add(EmbeddedResources.LoadString(-1758946906));
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(String.Format(EmbeddedResources.LoadString(-1758946890), ex.Message, ex.StackTrace));
			}
		}

		/// <summary>
		/// Write the found domain controllers to the log
		/// </summary>
		/// <param name="lstDCs"></param>
		private void LogDCList(IEnumerable lstDCs)
		{
			foreach (string dc in lstDCs)
				Trace.WriteLine(EmbeddedResources.LoadString(-1758947218) + dc);
		}

		/// <summary>
		/// Stop all threads and break the processing if the operation was canceled
		/// </summary>
		private void CheckThreadIsStopped()
		{
			// Raises the shared stop flag, then throws, so cancellation unwinds the current loop
			// and also tells workers to stop.
			if (isCanceled)
				DownAllThreads = true;

			if (isCanceled)
				throw new ApplicationException(EmbeddedResources.LoadString(-1758947215));
		}

		/// <summary>
		/// Collect users from a single domain controller
		/// </summary>
		/// <param name="dcName">Domain controller</param>
		private void GetUsersFromSingleDC(string dcName)
		{
			// Queries one controller and merges its accounts into htUsers. Counts the records
			// accepted from this controller for the closing log line. A failure before or during
			// the search records the controller in failedDCInfos, while a failure on one record
			// only logs a warning and moves to the next.
			int queryCounter = 0;

			try
			{
				//Decontruct DC naming context 
				var directoryContext = ConvertDomainControllerToDirectoryContext(dcName);

				using (var oSearcher = new LightweightDirectorySearcher(dcName, directoryContext))
				{
					oSearcher.PageSize = 1000;
					// The filter and attribute list are cached after first use, so all controllers
					// get the same query.
					oSearcher.Filter = BuildUserQueryString();
					Trace.TraceInformation(EmbeddedResources.LoadString(-1758947259));
					oSearcher.PropertiesToLoad = GetCustomProperties();

					Trace.TraceInformation("About to call FindAll()");

					SearchResults oResults = oSearcher.FindAll();

					if (pbar != null && DownAllThreads)
						return;

					// Building the OU table here, before any record is read, fills the cache for
					// the per-record OU test.
					Hashtable htOUs = ti_OU_Hashtable();

					Trace.TraceInformation("Retrieved " + htOUs.Keys.Count);

					foreach (SearchResultEntry item in oResults)
					{
						try
						{
							if (isCanceled)
								return;

							if (LogWrite)
								Trace.TraceInformation("Starting function GetSingleRecordFromLDAP()");

							IUTLib.ADInactUserTracker.SUserInfo userInfo = GetSingleRecordFromLDAP(item, dcName);

							if (LogWrite)
								Trace.TraceInformation("Retrieved user");

							// Null means the record was rejected, excluded, failed to parse, or
							// was folded into an existing entry.
							if (userInfo == null)
								continue;
							iUsers += 1;
							queryCounter += 1;

							// Progress is redrawn every 27 accepted records under lock(pbar); the
							// message shows users divided by controllers in integer division, so
							// 270 users over 4 controllers shows 67.
							if (pbar != null && iUsers % 27 == 0)
							{
								lock (pbar)
								{
									pbar.current = iUsers;
									if (ti.bFilterByOU)
										pbar.ShowProgress(pbar.current, string.Format(EmbeddedResources.LoadString(-1758947142), pbar.current/nForT));
									else
										pbar.ShowProgress(pbar.current, string.Format(EmbeddedResources.LoadString(-1758947142), pbar.current/nForT));
								}
							}
							// Filtreating through htUsers Hashtable
							if (userInfo.sAMAccountName.Length > 0)
							{
								DateTime fileTime = DateTime.FromFileTime(userInfo.nlastLogon);
								string shortFileTimeString = fileTime.ToShortDateString();
								int nDaysInAcc = GetDaysInActive(userInfo.nlastLogon);
								string nDaysInAccString = nDaysInAcc.ToString();
								// A never-used account shows a fixed text in place of a date and
								// an empty day count in the log.
								if (userInfo.nlastLogon == 0)
								{
									shortFileTimeString = EmbeddedResources.LoadString(-1758947194);
									nDaysInAccString = string.Empty;
								}
								// The first record for a name is stored; later ones replace it
								// only when their last logon is newer, so with one controller
								// reporting 100 and another 200 the latter's record remains.
								lock (htUsers)
								{
									if (!htUsers.Contains(userInfo.sAMAccountName))
									{
										htUsers[userInfo.sAMAccountName] = userInfo;
										if (LogWrite)
											Trace.TraceInformation(String.Format("{0} last logon on {1}, {2} days ago", userInfo.sAMAccountName,
																				shortFileTimeString, nDaysInAccString));
									}
									else
									{
										var existedUser = htUsers[userInfo.sAMAccountName] as ADInactUserTracker.SUserInfo;
										if (existedUser != null && existedUser.nlastLogon < userInfo.nlastLogon)
										{
											htUsers[userInfo.sAMAccountName] = userInfo;
											if (LogWrite)
											{
												var log = String.Format("Replaced {0} record {1} last logon to {2}", dcName, userInfo.sAMAccountName, shortFileTimeString);
												Trace.TraceInformation(log);
											}
										}
									}
								}
							}
						}
						catch (Exception ex)
						{
							Trace.TraceWarning("Warning: " + ex);
						}
					}
				}

				Trace.TraceInformation(EmbeddedResources.LoadString(-1758947375), queryCounter);
			}

			catch (Exception ex1)
			{
				IUTLib.ADInactUserTracker.SFailedDCInfo failedDC = new IUTLib.ADInactUserTracker.SFailedDCInfo();

				failedDC.sDCName = dcName;

				failedDC.sError = ex1.Message;

				Trace.TraceError(EmbeddedResources.LoadString(-1758947398), dcName, ex1);

				lock (failedDCInfos)
				{
					failedDCInfos.Add(failedDC);
				}
			}
		}

		/// <summary>
		/// Builds an SUserInfo from one search entry. Failures and the deliberate throws used for
		/// rejection are caught at the end and give null, as do exclusion by name and a name
		/// already present in htUsers.
		/// </summary>
		private IUTLib.ADInactUserTracker.SUserInfo GetSingleRecordFromLDAP(SearchResultEntry singleSearchResult,string dcName)
		{
			try
			{
				var userInfo = new IUTLib.ADInactUserTracker.SUserInfo();
				userInfo.nlastLogon = 0;
				userInfo.Props = new Hashtable();

				var listOfColumnsToLoad = new List<string>(GetCustomProperties());

				if(LogWrite)
					Trace.TraceInformation("Converting  name ");

				string strName;
				try
				{
					// The name is lower-cased, and three characters starting at the first '#' are
					// removed. "abc#1x" becomes "abc", while fewer than three characters from '#'
					// makes Remove throw, which ends in a null result.
					strName = singleSearchResult.Attributes["sAMAccountName"][0].ToString().ToLower();
					if (strName.Contains("#"))
					{
						int nStart = strName.IndexOf("#");
						if (nStart >= 0)
						{
							strName = strName.Remove(nStart, 3);
						}
					}
				}
				catch(COMException comEx)
				{
					// This one error code is rethrown as a plain Exception with the same message;
					// other COM errors are logged and rethrown unchanged.
					if (comEx.ErrorCode == unchecked((int)0x8007203A))
					{
						throw new Exception(comEx.Message);
					}
					else
					{
						Trace.TraceWarning(String.Format("Problem occured during reading name attribute for the search result: '{0}'. Inner Exception {1}", comEx.Message, comEx.InnerException));
						throw;
					}
				}
				catch (Exception comEx)
				{
					Trace.TraceWarning(String.Format("Problem occured during reading name attribute for the search result: '{0}'. Inner Exception {1}", comEx.Message, comEx.InnerException));
					throw;
				}

				if (LogWrite)
					Trace.TraceInformation("Checking lastLogons");

				// The entry is rejected when the attribute named by this resource string is
				// present and holds neither "builtinDomain" nor "container" among its values.
				if (singleSearchResult.Attributes.Contains(EmbeddedResources.LoadString(-1758945565)) && !AttributeContains(singleSearchResult.Attributes[EmbeddedResources.LoadString(-1758945565)], "builtinDomain") && !AttributeContains(singleSearchResult.Attributes[EmbeddedResources.LoadString(-1758945565)], "container"))
				{
					throw new Exception("Not a built-in domain");
				}

				if(LogWrite)
					Trace.TraceInformation("Checking lastlogons AD");

				//find largest lastLogon
				if (singleSearchResult.Attributes.Contains("lastLogon"))
				{
					long lastLogOn = Int64.Parse(singleSearchResult.Attributes["lastLogon"][0].ToString());
					if (userInfo.nlastLogon < lastLogOn)
					{
						userInfo.nlastLogon = lastLogOn;
						DateTime fileTime = DateTime.FromFileTime(lastLogOn);
						string shortFileTimeString = fileTime.ToShortDateString();
						if (LogWrite)
							Trace.TraceInformation("DC: {0}, {1} last login on attribute lastLogon: {2}", dcName, strName, shortFileTimeString);
					}
				}
				if (singleSearchResult.Attributes.Contains("lastLogonTimestamp"))
				{
					long lastLogOn = Int64.Parse(singleSearchResult.Attributes["lastLogonTimestamp"][0].ToString());
					if (userInfo.nlastLogon < lastLogOn)
					{
						userInfo.nlastLogon = lastLogOn;
						DateTime fileTime = DateTime.FromFileTime(lastLogOn);
						string shortFileTimeString = fileTime.ToShortDateString();
						if (LogWrite)
							Trace.TraceInformation("DC: {0}, {1} last login on attribute lastLogonTimestamp: {2}", dcName, strName, shortFileTimeString);
					}
				}

				// When the lower-cased name is already stored, only its logon time is raised if
				// this one is newer; null is returned so the caller does not store this record a
				// second time.
				lock (htUsers)
				{
					if (htUsers.Contains(strName))
					{
						//Now replace user only if logon time is more recent
						if (((ADInactUserTracker.SUserInfo)htUsers[strName]).nlastLogon < userInfo.nlastLogon)
						{
							(htUsers[strName] as ADInactUserTracker.SUserInfo).nlastLogon = userInfo.nlastLogon;
							var shortFileTimeString = DateTime.FromFileTime(userInfo.nlastLogon).ToShortDateString();

							if (LogWrite)
								Trace.TraceInformation("DC: {0}, {1} last login is {2}, starting new filetering", dcName, strName,shortFileTimeString);
						}
						return null;

					}
				}

				if (LogWrite)
					Trace.TraceInformation(EmbeddedResources.LoadString(-1758948225));

				userInfo.sUsername = strName;

				userInfo.Path = singleSearchResult.DistinguishedName;
				if (LogWrite)
					Trace.TraceInformation("Path OUName");

				//if we are using the particular OU
				if (ti.bFilterByOU && !CheckingOUflg)
				{
					var dnPath = userInfo.Path;
					if (dnPath.StartsWith(@"LDAP://", StringComparison.CurrentCultureIgnoreCase))
						dnPath = dnPath.Remove(0, @"LDAP://".Length);

					if (dnPath.StartsWith(String.Format("OU={0}", dcName), StringComparison.CurrentCultureIgnoreCase))
						dnPath = dnPath.Remove(0, dcName.Length + 1);

					if (dnPath.StartsWith(dcName, StringComparison.CurrentCultureIgnoreCase))
						dnPath = dnPath.Remove(0, dcName.Length);

					dnPath = dnPath.Replace(@"/", EmbeddedResources.LoadString(-1758945834));
					dnPath = dnPath.Replace("ÎÁ", EmbeddedResources.LoadString(-1758945834));
					dnPath = dnPath.Replace("âÜ", EmbeddedResources.LoadString(-1758945834));
					dnPath = dnPath.Replace("Γü", string.Empty);
					dnPath = dnPath.Replace("áô", string.Empty);
					dnPath = dnPath.Replace(EmbeddedResources.LoadString(-1758948332), string.Empty);
					dnPath = dnPath.ToLower();

					if (!ti_OU_Hashtable().Contains(dnPath))
					{
						bool tmpFlag = false;
						foreach (DictionaryEntry item in ht_OU)
							if (dnPath.EndsWith(item.Key.ToString()))
							{
								tmpFlag = true;
								break;
							}

						if (!tmpFlag)
							throw new Exception("Exception: not the choosen OU");
					}
				}

				// Starting values for the fields later filled by the account actions and the
				// report.
				userInfo.AccType = ADInactUserTracker.sAMAccountType.None;
				userInfo.bNDisable = false;
				userInfo.sError = string.Empty;
				userInfo.sDCName = dcName;
				userInfo.bNDeleteAccts = false;
				userInfo.bNPasswAccts = false;
				userInfo.bNSendNotifyToManags = false;
				userInfo.bNMoveToOU = false;
				userInfo.sErrorPassw = string.Empty;
				userInfo.sErrorDel = string.Empty;
				userInfo.sErrorMoveToOU = string.Empty;
				userInfo.newPassword = string.Empty;
				userInfo.sManagerName = EmbeddedResources.LoadString(-1758948147);
				userInfo.userOutReportInfo = string.Empty;
				userInfo.PasswordLastSet = 0;
				userInfo.Enabled = false;
				userInfo.Sid = String.Empty;

				userInfo.Props = userInfo.Props ?? new Hashtable();

				if (LogWrite)
					Trace.TraceInformation("{0} User recognizing {1}", dcName, userInfo.sUsername);

				// The type is taken from the first objectClass value compared with two resource
				// strings; any other value leaves it None.
				if (singleSearchResult.Attributes.Contains("objectClass"))
				{
					string shortv = singleSearchResult.Attributes["objectClass"][0].ToString();
					if (EmbeddedResources.LoadString(-1758948214) == shortv)
					{
						userInfo.AccType = ADInactUserTracker.sAMAccountType.User;
						if (listOfColumnsToLoad.Contains("objectClass"))
							userInfo.Props.Add("objectClass", ADInactUserTracker.sAMAccountType.User.ToString());
					}
					else
						if (EmbeddedResources.LoadString(-1758948198) == shortv)
						{
							userInfo.AccType = ADInactUserTracker.sAMAccountType.Computer;
							if (listOfColumnsToLoad.Contains("objectClass"))
								userInfo.Props.Add("objectClass", ADInactUserTracker.sAMAccountType.Computer.ToString());
						}
				}
				else
				{
					userInfo.AccType = ADInactUserTracker.sAMAccountType.None;
					if (listOfColumnsToLoad.Contains("objectClass"))
						userInfo.Props.Add("objectClass", ADInactUserTracker.sAMAccountType.None.ToString());
				}

				if (singleSearchResult.Attributes.Contains("sAMAccountName"))
				{
					userInfo.sAMAccountName = singleSearchResult.Attributes["sAMAccountName"][0].ToString();
					if (listOfColumnsToLoad.Contains("sAMAccountName"))
						userInfo.Props.Add("sAMAccountName", singleSearchResult.Attributes["sAMAccountName"][0].ToString());
				}
				else
				{
					userInfo.sAMAccountName = string.Empty;
					if (listOfColumnsToLoad.Contains("sAMAccountName"))
						userInfo.Props.Add("sAMAccountName", string.Empty);
				}

				//check whether user should not be reported because it is in the exclusion list
				bool exceptionFlag = false;
				// The account is dropped when its sAMAccountName matches any pattern in
				// lstPropToLoadStd; an empty name is still tested.
				foreach (string accountExclusion in lstPropToLoadStd)
				{
					exceptionFlag = AD_Utils.IsInWildcards(userInfo.sAMAccountName, accountExclusion);
					if (exceptionFlag)
						break;
				}

				if (exceptionFlag)
				{
					Trace.TraceInformation(String.Format("User {0} is excluded because its name is in default exclusion list", userInfo.sUsername));
					return null;
				}

				if (LogWrite)
					Trace.TraceInformation(String.Format("user {0}. DC: {1}", userInfo.sAMAccountName, dcName));

				if (singleSearchResult.Attributes.Contains("mail"))
				{
					userInfo.sEmail = singleSearchResult.Attributes["mail"][0].ToString();
					if (listOfColumnsToLoad.Contains("mail"))
						userInfo.Props.Add("mail", singleSearchResult.Attributes["mail"][0].ToString());
				}
				else
				{
					userInfo.sEmail = string.Empty;
					if (listOfColumnsToLoad.Contains("mail"))
						userInfo.Props.Add("mail", string.Empty);
				}

				if (singleSearchResult.Attributes.Contains("userAccountControl"))
				{
					userInfo.nFlags = Int32.Parse(singleSearchResult.Attributes["userAccountControl"][0].ToString());
					if (listOfColumnsToLoad.Contains("userAccountControl"))
						userInfo.Props.Add("userAccountControl", Int32.Parse(singleSearchResult.Attributes["userAccountControl"][0].ToString()));
				}
				else
				{
					userInfo.nFlags = 0;
					if (listOfColumnsToLoad.Contains("userAccountControl"))
						userInfo.Props.Add("userAccountControl", 0);
				}

				if (singleSearchResult.Attributes.Contains("whenCreated"))
				{
					// The first fourteen characters are read as yyyyMMddHHmmss and any zone suffix
					// is ignored. Without the attribute the current time is used, giving an age of
					// 0 days, so a never-used account then fails the creation-age test.
					var tmpStr = singleSearchResult.Attributes["whenCreated"][0].ToString();
					int nYear = Int32.Parse(tmpStr.Substring(0, 4));
					int nMonth = Int32.Parse(tmpStr.Substring(4, 2));
					int nDay = Int32.Parse(tmpStr.Substring(6, 2));
					int nHour = Int32.Parse(tmpStr.Substring(8, 2));
					int nMin = Int32.Parse(tmpStr.Substring(10, 2));
					int nSec = Int32.Parse(tmpStr.Substring(12, 2));
					DateTime dt = new DateTime(nYear, nMonth, nDay, nHour, nMin, nSec);
					if (LogWrite)
						Trace.TraceInformation("DC: {0}, {1} Created when {2}", dcName, strName, dt);
					userInfo.whenCreated = dt;
					if (listOfColumnsToLoad.Contains(EmbeddedResources.LoadString(-1758948420)))
						userInfo.Props.Add(EmbeddedResources.LoadString(-1758948420), dt);
				}
				else
				{
					Trace.TraceWarning(String.Format("Date attribute whenCreated is not available for user {0} name:{1}  DC:{2}", userInfo.sUsername, userInfo.sAMAccountName, userInfo.sDCName));
					userInfo.whenCreated = DateTime.Now;
					if (listOfColumnsToLoad.Contains(EmbeddedResources.LoadString(-1758948420)))
						userInfo.Props.Add(EmbeddedResources.LoadString(-1758948420), DateTime.Now);
				}


				// Users take their manager attribute. For computers, the operating system fills
				// the manager slot only when deleted items are included; every other case gets the
				// resource default.
				if (singleSearchResult.Attributes.Contains("objectClass"))
				{
					var shortv = singleSearchResult.Attributes["objectClass"][0].ToString();
					if (EmbeddedResources.LoadString(-1758948214) == shortv)
					{
						if (singleSearchResult.Attributes.Contains("manager"))
						{
							userInfo.sManagerName = singleSearchResult.Attributes["manager"][0].ToString();
							if (listOfColumnsToLoad.Contains("manager"))
								userInfo.Props.Add("manager", singleSearchResult.Attributes["manager"][0]);
						}
						else
						{
							userInfo.sManagerName = EmbeddedResources.LoadString(-1758948147);
							if (listOfColumnsToLoad.Contains("manager"))
								userInfo.Props.Add("manager", EmbeddedResources.LoadString(-1758948147));
						}
					}
					else
						if (EmbeddedResources.LoadString(-1758948198) == shortv)
						{
							if (bTombFlag)
							{
								if (singleSearchResult.Attributes.Contains("operatingSystem"))
								{
									userInfo.sManagerName = singleSearchResult.Attributes["operatingSystem"][0].ToString();
									if (listOfColumnsToLoad.Contains("manager"))
										userInfo.Props.Add("manager", singleSearchResult.Attributes["operatingSystem"][0]);
								}
								else
								{
									userInfo.sManagerName = EmbeddedResources.LoadString(-1758948147);
									if (listOfColumnsToLoad.Contains("manager"))
										userInfo.Props.Add("manager", EmbeddedResources.LoadString(-1758948147));
								}
							}
							else
							{
								userInfo.sManagerName = EmbeddedResources.LoadString(-1758948147);
								if (listOfColumnsToLoad.Contains("manager"))
									userInfo.Props.Add("manager", EmbeddedResources.LoadString(-1758948147));
							}
						}
				}

				if (singleSearchResult.Attributes.Contains("pwdLastSet"))
				{
					userInfo.PasswordLastSet = (long.Parse(singleSearchResult.Attributes["pwdLastSet"][0].ToString()));
					if (listOfColumnsToLoad.Contains("pwdLastSet"))
						userInfo.Props.Add("pwdLastSet", (long.Parse(singleSearchResult.Attributes["pwdLastSet"][0].ToString())));
				}

				if (singleSearchResult.Attributes.Contains("objectSID"))
				{
					// The binary SID is converted to its string form such as "S-1-5-21-..."; an
					// empty value leaves Sid empty.
					var valSid = singleSearchResult.Attributes["objectSID"][0] as byte[];
					if (valSid.Length > 0)
					{
						var sid = new SecurityIdentifier(valSid, 0);
						userInfo.Sid = sid.Value;
						if (listOfColumnsToLoad.Contains("objectSID"))
							userInfo.Props.Add("objectSID", sid.Value);
					}
				}

				// Check whether we need to query additional attributes
				if (FullVersion)
				{
					foreach (var value in listOfColumnsToLoad)
					{
						if (!userInfo.Props.Contains(value) && singleSearchResult.Attributes.Contains(value))
						{
							if (value.Equals("lastLogoff", StringComparison.OrdinalIgnoreCase) || value.Equals("accountExpires", StringComparison.OrdinalIgnoreCase))
							{
								var dateString = singleSearchResult.Attributes[value][0] as string;
								try
								{
									// A value that cannot be parsed as a file time is stored
									// as the raw string instead of failing the record.
									userInfo.Props[value] = DateTime.FromFileTime(Int64.Parse(dateString));
								}
								catch (Exception ex)
								{
									userInfo.Props[value] = dateString;
									Trace.TraceError(EmbeddedResources.LoadString(-1758948659) + userInfo.sAMAccountName + EmbeddedResources.LoadString(-1758948700) + ex);
									Trace.TraceError(EmbeddedResources.LoadString(-1758948673) + dateString);
								}
							}
							else
								userInfo.Props[value] = singleSearchResult.Attributes[value][0];
						}
					}
				}

				// Bit 2 of userAccountControl marks a disabled account, so 512 gives Enabled true
				// and 514 leaves it false.
				if (!Convert.ToBoolean(userInfo.nFlags & 2))
				{ 
					Trace.WriteLine(String.Format("Login for user {0} enabled", userInfo.sUsername));
					userInfo.Enabled = true;
				}

				return userInfo;
			}
			catch (Exception ex)
			{
				Trace.TraceWarning("Warning" + ex);
				return null;
			}
		}

		/// <summary>
		/// Parser for Active Directory generalized time strings (yyyymmddhhmmss followed by the time zone).
		/// </summary>
		/// <param name="dateString"></param>
		/// <returns></returns>
		public static DateTime GetDateTimeFromADAttribute(String dateString)
		{
			String year = dateString.Substring(0, 4);
			String month = dateString.Substring(4, 2);
			String day = dateString.Substring(6, 2);
			String hour = dateString.Substring(8, 2);
			String minute = dateString.Substring(10, 2);
			String second = dateString.Substring(12, 2);
			String formattedDateString = String.Format("{0}/{1}/{2} {3}:{4}:{5}", year, month, day, hour, minute, second);
			DateTime ts = DateTime.Parse(formattedDateString);

			String timezone = dateString.Substring(14);
			if (timezone.EndsWith("Z", StringComparison.OrdinalIgnoreCase))
			{
				// Date time is already in the UTC time zone.
				ts = new DateTime(ts.Ticks, DateTimeKind.Utc);
			}
			else
			{
				// timeZone has to be converted to integer
				int minutesAdduptoUTC = int.Parse(timezone.Substring(1));
				int multiplyer = (timezone.StartsWith("+")) ? 1 : -1;
				if (minutesAdduptoUTC > 100)
				{
					ts = ts.AddHours(multiplyer * (minutesAdduptoUTC / 100));
					ts = ts.AddMinutes(multiplyer * (minutesAdduptoUTC % 100));
				}
				else
				{
					ts = ts.AddHours(multiplyer * minutesAdduptoUTC);
				}

				ts = new DateTime(ts.Ticks, DateTimeKind.Local);
			}

			return ts;
		}

		/// <summary>
		/// Check whether multi-valuated attribute contains specified object
		/// </summary>
		/// <param name="attribute"></param>
		/// <param name="objClass"></param>
		/// <returns></returns>
		private bool AttributeContains(DirectoryAttribute attribute, string objClass)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			foreach (byte[] value in attribute)
			{
				if (encoding.GetString(value) == objClass)
					return true;
			}
			return false;
		}
		/// <summary>
		/// This function reads all Secondary properties of remote users and gives resulting list
		/// </summary>
		/// <returns></returns>
		public string[] GetCustomProperties()
		{
			if (secondaryAttributes != null)
			{
				return secondaryAttributes;
			}
			else
			{
				var rr = new IUTLib.ADInactUserTracker.CustomMailReportIUT(ReportTemplate, FullVersion);
				if (rr.PropNames != null)
				{
					return secondaryAttributes = AttributesToLoad(rr.PropNames);
				}
				else
				{
					return secondaryAttributes = AttributesToLoad(null);
				}
			}
		}

		/// <summary>
		/// Builds the OU lookup table once and caches it until CollectUsers resets it. Each
		/// "domain.tld/OU1/OU2" entry becomes a lower-case key with the innermost OU first. With
		/// separator S, "a.b/x/y" becomes S y S x S a S b. Entries without '/' yield an empty key
		/// and are skipped, and the table stays empty outside full version or when CheckingOUflg is
		/// set.
		/// </summary>
		Hashtable ti_OU_Hashtable()
		{
			if (this.ht_OU == null)
			{
				var tmpht_OU = new Hashtable();
				if (FullVersion && !CheckingOUflg)
				{
					int nIdx;
					string l_BoundStr;
					string l_RightSide;

					foreach (var path in ti.Ous)
					{
						string l_tmp2 = string.Empty;

						//search for '/' in the path
						nIdx = path.IndexOf('/');
						if (nIdx != -1)
						{
							l_BoundStr = path.Substring(0, nIdx);
							foreach (var tmp in l_BoundStr.Split('.'))
							{
								l_tmp2 = l_tmp2 + EmbeddedResources.LoadString(-1758945834) + tmp;
							}
							l_RightSide = path.Substring(nIdx + 1);
							foreach (var tmp in l_RightSide.Split('/'))
							{
								l_tmp2 = EmbeddedResources.LoadString(-1758945834) + tmp + l_tmp2;
							}
						}
						l_tmp2 = l_tmp2.ToLower();
						if (!string.IsNullOrEmpty(l_tmp2) && !tmpht_OU.Contains(l_tmp2))
						{
							tmpht_OU[l_tmp2] = 1;
							Trace.TraceInformation("ERROR: " + l_tmp2);
						}
					}
				}
				ht_OU = tmpht_OU;
			}
			return ht_OU;
		}

		/// <summary>
		/// This function builds the LDAP filter for the user and/or computer accounts to search
		/// </summary>
		/// <returns></returns>
		private string BuildUserQueryString()
		{
			// Built once per run. With both types requested and account filtering on patterns "a*"
			// and "b" it yields
			// "(&(|(objectClass=User)(objectClass=Computer))(|(sAMAccountName=a*)(sAMAccountName=b)))";
			// patterns are inserted unescaped so '*' works as an LDAP wildcard.
			if (strFilter == null)
			{
				var strQuery = string.Empty;
				bool CompFlag = ti.bIncludeCompAccts;
				bool UserFlag = ti.bIncludeUserAccts;
				var userListFilter = ti.bFilterByAccountName;
				var lstUsersWildcards_Count = ti.lstUsersWildcards.Count;
				if (CompFlag && UserFlag)
					strQuery = "(&(|(objectClass=User)(objectClass=Computer))";
				else
					if (UserFlag)
						strQuery = "(&(objectClass=User)";
					else
						if (CompFlag)
							strQuery = "(&(objectClass=Computer)";

				if (lstUsersWildcards_Count > 0)
					if (userListFilter)
					{
						strQuery += "(|";
						foreach (var user in ti.lstUsersWildcards) strQuery +=
						string.Format("(sAMAccountName={0})", user);
						strQuery += ")";
					}

				strQuery += ")";
				strFilter = strQuery;
				if (LogWrite)
					System.Diagnostics.Trace.TraceInformation(String.Format("Filter query is: {0}", strQuery));
			}
			return strFilter;
		}

		/// <summary>
		/// This function takes in the name of the domain controller and builds the directory context of its domain
		/// </summary>
		/// <param name="sPath"></param>
		/// <returns></returns>
		string ConvertDomainControllerToDirectoryContext(string sPath)
		{
			StringBuilder sbPath = new StringBuilder();
			string[] sContainers = sPath.Split(EmbeddedResources.LoadString(-1758949366).ToCharArray());
			for (int i = 1; i < sContainers.Length; i++)
			{
				sbPath.Append(EmbeddedResources.LoadString(-1758948332) + sContainers[i] + EmbeddedResources.LoadString(-1758949374));
			}
			sbPath.Remove(sbPath.Length - 1, 1);
			return sbPath.ToString();
		}

		/// <summary>
		/// Escape the special characters of a value used in an LDAP filter
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string EscapeLdapFilterValue(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			var sb = new StringBuilder();
			foreach (char ch in value)
			{
				switch (ch)
				{
					case '\\': sb.Append(@"\5c"); break;
					case '*': sb.Append(@"\2a"); break;
					case '(': sb.Append(@"\28"); break;
					case ')': sb.Append(@"\29"); break;
					case '\0': sb.Append(@"\00"); break;
					default: sb.Append(ch); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// This function reads all Secondary properties of remote users and gives resulting list
		/// </summary>
		/// <param name="desiredStdProperties"></param>
		/// <returns>List of all properties to read from active directory</returns>
		private string[] AttributesToLoad(IEnumerable<string> desiredStdProperties)
		{
			string tmpProp;
			var lstProps = new List<string>();

			//Add secondary attributes
			if (desiredStdProperties != null)
			{
				foreach (var property in desiredStdProperties)
				{
					tmpProp = property;
					if (!string.IsNullOrEmpty(tmpProp) && !lstProps.Contains(tmpProp))
						lstProps.Add(tmpProp);
				}
			}

			//Add mandatory attributes
			String[] mandartoryAttributes = new String[]
			                    {
			                    	"sAMAccountName", // username
			                    	EmbeddedResources.LoadString(-1758949163),
			                    	EmbeddedResources.LoadString(-1758945565),
			                    	EmbeddedResources.LoadString(-1758945765),
			                    	"objectClass", // type of object - User, computer, etc. 
			                    	"mail",   // mailbox
			                    	"userAccountControl", // Flags
			                    	"lastLogon",
			                    	EmbeddedResources.LoadString(-1758949192),
			                    	"lastLogonTimestamp",
			                    	"whenCreated", // Date when created
			                    	EmbeddedResources.LoadString(-1758948420),
			                    	"manager", // Manager of the user
			                    	"pwdLastSet",
			                    	"objectSID",
			                    	"operatingSystem"
			                    };

			foreach (var attribute in mandartoryAttributes)
			{
				if (!lstProps.Contains(attribute))
					lstProps.Add(attribute);
			}

			return lstProps.ToArray();
		}

		/// <summary>
		/// This function is given a username as a string and disables the matched account
		/// </summary>
		/// <returns></returns>
		public bool DisableAccount(string DCName, string accName, string CNName)
		{
			DirectoryEntry oUser = null;

			LightweightDirectorySearcher searcher = null;
			try
			{
				var strDirectoryContext = ConvertDomainControllerToDirectoryContext(DCName);
				SearchResultEntry singleResult = null;
				var stPropToLoad = new[] {
											 "userAccountControl",
											 "sAMAccountName"
			                             };

				searcher = new LightweightDirectorySearcher(DCName, strDirectoryContext)
				           	{
				           		Filter = String.Format("(sAMAccountName={0})", EscapeLdapFilterValue(accName)),
				           		PropertiesToLoad = stPropToLoad
				           	};


				singleResult = searcher.FindOne();
				if (singleResult == null)
				{
					throw new Exception(String.Format(EmbeddedResources.LoadString(-1758949562), DCName, accName, CNName));
				}

				oUser = new DirectoryEntry("LDAP://" + singleResult.DistinguishedName);

				if (oUser.Properties.Contains("userAccountControl"))
				{
					int iFlags = (int)oUser.Properties["userAccountControl"][0];
					iFlags = iFlags | 2;

					oUser.Properties["userAccountControl"][0] = iFlags;
					oUser.CommitChanges();
					return true;
				}
				else
				{
					sLastError = EmbeddedResources.LoadString(-1758949628);
					return false;
				}
			}
			catch (Exception ex)
			{
				sLastError = ex.Message + (ex.InnerException == null ? string.Empty : ex.InnerException.ToString());
				System.Diagnostics.Trace.TraceError(sLastError);
				return false;
			}
			finally
			{
				if (oUser != null)
					oUser.Dispose();

				if (searcher != null)
					searcher.Dispose();
			}
		}

		/// <summary>
		/// This function deletes the account with the given name found on the given domain controller
		/// </summary>
		/// <returns></returns>
		public bool DeleteAccount(string sDCName, string sAccName, string sCNName)
		{
			LightweightDirectorySearcher searcher = null;
			DirectoryEntry oUser = null;

			DirectoryEntry containerEntry = null;

			try
			{
				string[] stPropToLoad = { "userAccountControl", "sAMAccountName" };
				var strDirectoryContext = ConvertDomainControllerToDirectoryContext(sDCName);
				searcher = new LightweightDirectorySearcher(sDCName, strDirectoryContext)
				           	{
				           		Filter = String.Format("(sAMAccountName={0})", EscapeLdapFilterValue(sAccName)),
				           		PropertiesToLoad = stPropToLoad
				           	};

				SearchResultEntry singleResult = searcher.FindOne();
				if (singleResult == null)
					throw new Exception(String.Format(EmbeddedResources.LoadString(-1758949562), sDCName, sAccName, sCNName));
				oUser = new DirectoryEntry("LDAP://" + singleResult.DistinguishedName);
				containerEntry = oUser.Parent;

				//Remove the child from its container
				try
				{
					// When plain removal fails (for example because the object has children) and
					// DeleteTree is set, the whole subtree is removed instead; otherwise the error
					// is logged and the method reports failure.
					containerEntry.Children.Remove(oUser);
				}
				catch (Exception ex1)
				{
					Trace.WriteLine(ex1.ToString());

					//Remove All of its subtree
					if (bDeleteTree == true)
						oUser.DeleteTree();
					else
						throw;
				}

				containerEntry.CommitChanges();
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(EmbeddedResources.LoadString(-1758949395) + ex.ToString());
				sLastError = ex.Message + ex.InnerException;
				return false;
			}
			finally
			{
				if (oUser != null)
					oUser.Dispose();

				if (containerEntry != null)
					containerEntry.Dispose();

				if (searcher != null)
					searcher.Dispose();
			}
		}

		/// <summary>
		/// This function sets a newly generated random password for the account and returns it in newPassw.
		/// If the function fails, newPassw is not set or is an empty string
		/// </summary>
		/// <param name="newPassw"></param>
		/// <returns></returns>
		public bool SetRandomPasswAccount(string sDCName, string sAccName, string sCNName, ref string newPassw)
		{
			LightweightDirectorySearcher searcher = null;
			DirectoryEntry oUser = null;

			try
			{
				string[] stPropToLoad = { "userAccountControl", "sAMAccountName" };
				var strDirectoryContext = ConvertDomainControllerToDirectoryContext(sDCName);
				searcher = new LightweightDirectorySearcher(sDCName, strDirectoryContext)
				           	{
				           		Filter = String.Format("(sAMAccountName={0})", EscapeLdapFilterValue(sAccName)),
				           		PropertiesToLoad = stPropToLoad
				           	};

				SearchResultEntry singleResult = searcher.FindOne();
				if (singleResult == null)
					throw new Exception(String.Format(EmbeddedResources.LoadString(-1758949562), sDCName, sAccName, sCNName));

				oUser = new DirectoryEntry("LDAP://" + singleResult.DistinguishedName);
				string strPsw = PrivaLio.AD_Utils.GeneratePassword(15);

				if (strPsw != string.Empty)
				{
					object[] oPass = { strPsw };
					oUser.Invoke("SetPassword", oPass);
					oUser.CommitChanges();
					oUser.Close();

					newPassw = strPsw;
					return true;
				}
				else
				{
					newPassw = string.Empty;
					return false;
				}
			}
			catch (Exception ex)
			{
				Trace.TraceInformation("After exception");

				string l_InnerEx = string.Empty;
				if (ex.InnerException != null)
				{
					if (!string.IsNullOrEmpty(ex.InnerException.Message))
					{
						sLastError = ex.InnerException.Message;
						l_InnerEx = ex.InnerException.Message;
					}
					else
					{
						Trace.TraceInformation("Before exception");
					}
				}
				else
				{
					sLastError = ex.Message;
				}

				Trace.TraceError(string.Format("{0}  {1}", ex.Message, ex.InnerException != null ? l_InnerEx : string.Empty));
				return false;
			}
			finally
			{
				if (oUser != null)
				{
					oUser.Dispose();
				}

				if (searcher != null)
				{
					searcher.Dispose();
				}
			}
		}

		/// <summary>
		/// Calculate number of days when user has not logged in to domain
		/// </summary>
		/// <param name="lastLogon"></param>
		/// <returns></returns>
		public static int GetDaysInActive(DateTime lastLogon)
		{
			DateTime dtLastLogon = lastLogon;
			DateTime dtCurrent = DateTime.Now;
			long dtElapsedTicks = dtCurrent.Ticks - dtLastLogon.Ticks;
			TimeSpan dtElapse = TimeSpan.FromTicks(dtElapsedTicks);
			return (dtElapse.Days < 0) ? 0 : (int)dtElapse.Days;
		}

		/// <summary>
		/// Converts a file time to local time first; a value of 0 means 1601, about 150,000 days
		/// ago.
		/// </summary>
		public static int GetDaysInActive(long lastLogon)
		{
			DateTime dtLastLogon = DateTime.FromFileTime(lastLogon);
			return GetDaysInActive(dtLastLogon);
		}

		/// <summary>
		/// This function gets the number of days since the account was created as a string
		/// </summary>
		/// <param name="whenCreated"></param>
		/// <returns></returns>
		public static string GetDaysCreationTime(DateTime whenCreated)
		{
			// DateTime.MinValue stands for an unknown creation time and prints as "N/A".
			if (whenCreated == DateTime.MinValue)
				return "N/A";
			return GetDaysCreationTimeInt(whenCreated).ToString();
		}

		/// <summary>
		/// This function gets the number of days since the account was created
		/// </summary>
		/// <param name="whenCreated"></param>
		/// <returns></returns>
		public static Int32 GetDaysCreationTimeInt(DateTime whenCreated)
		{
			// Returns -1 for DateTime.MinValue, otherwise whole days since creation, never below
			// 0.
			if (whenCreated == DateTime.MinValue)
				return -1;

			DateTime dtCurrent = DateTime.Now;

			long dtElapsedTicks = dtCurrent.Ticks - whenCreated.Ticks;
			var dtElapse = TimeSpan.FromTicks(dtElapsedTicks);

			return (dtElapse.Days >= 0) ? dtElapse.Days : 0;
		}

		/// <summary>
		/// This function is given a username as a string and a destination OU in AD and moves the matched user into the destination OU
		/// </summary>
		/// <returns></returns>
		public bool MoveToOU(string sDCName, string sAccName, string sCNName, string distName, ref bool flg)
		{
			LightweightDirectorySearcher searcherFrom = null;
			LightweightDirectorySearcher searcherTo = null;

			DirectoryEntry oUserFrom = null;
			DirectoryEntry oUserTo = null;

			try
			{
				sLastError = string.Empty;

				if (string.IsNullOrEmpty(distName))
				{
					System.Diagnostics.Trace.TraceError(string.Format(EmbeddedResources.LoadString(-1758949801), sAccName));
					return false;
				}

				string[] stPropToLoad = { "userAccountControl", "sAMAccountName", EmbeddedResources.LoadString(-1758945765), EmbeddedResources.LoadString(-1758945737) };
				var strDirectoryContext = ConvertDomainControllerToDirectoryContext(sDCName);
				searcherFrom = new LightweightDirectorySearcher(sDCName, strDirectoryContext)
				               	{
				               		Filter = String.Format("(sAMAccountName={0})", EscapeLdapFilterValue(sAccName)),
				               		PropertiesToLoad = stPropToLoad
				               	};


				SearchResultEntry singleResultFrom = searcherFrom.FindOne();
				if (singleResultFrom == null)
					throw new Exception(String.Format(EmbeddedResources.LoadString(-1758949562), sDCName, sAccName, sCNName));

				System.Diagnostics.Trace.TraceError(string.Format(EmbeddedResources.LoadString(-1758949668) + singleResultFrom.DistinguishedName));
				oUserFrom = new DirectoryEntry("LDAP://" + singleResultFrom.DistinguishedName);

				// The current parent path is read before the move so it can be compared with the
				// target's path below.
				string oUserFromPath = oUserFrom.Parent.Path;
				string[] stPropToLoadTo = { EmbeddedResources.LoadString(-1758945737), EmbeddedResources.LoadString(-1758945765), EmbeddedResources.LoadString(-1758945565), EmbeddedResources.LoadString(-1758945547) };


				searcherTo = new LightweightDirectorySearcher(sDCName, distName) {Filter = string.Format(EmbeddedResources.LoadString(-1758949697), "(objectClass=organizationalUnit)",
				                                                                        "(distinguishedName=", EmbeddedResources.LoadString(-1758949904), distName),
				                                                  PropertiesToLoad = stPropToLoadTo};


				singleResultFrom = searcherTo.FindOne();

				System.Diagnostics.Trace.TraceError(string.Format(EmbeddedResources.LoadString(-1758949958) + singleResultFrom.DistinguishedName));
				oUserTo = new DirectoryEntry("LDAP://" + singleResultFrom.DistinguishedName);

				// Moving only when the paths differ avoids committing a move into the container
				// that already holds the account.
				if (oUserFromPath != "LDAP://" + singleResultFrom.DistinguishedName)
				{
					oUserFrom.MoveTo(oUserTo);
					oUserFrom.CommitChanges();
					System.Diagnostics.Trace.TraceError(string.Format(EmbeddedResources.LoadString(-1758949987), oUserTo.Name));
					flg = false;
				}
				else
				{
					flg = true;
				}
				return true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(String.Format(EmbeddedResources.LoadString(-1758950288), ex.Message, ex.StackTrace));
				sLastError = ex.Message + ex.InnerException;
				return false;
			}
			finally
			{
				if (oUserTo != null)
					oUserTo.Dispose();

				if (oUserFrom != null)
					oUserFrom.Dispose();

				if (searcherTo != null)
					searcherTo.Dispose();

				if (searcherFrom != null)
					searcherFrom.Dispose();
			}
		}
	}
}
