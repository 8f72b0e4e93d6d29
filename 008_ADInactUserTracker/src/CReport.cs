/*
 * Builds the HTML bodies of the inactive-user report mails. The instance CreateReportBody wraps
 * the header, evaluation and support notices, failed domain controller list, a user table and the
 * footer. Each table row is made in two steps: FillDicProp refills the shared dicProp map from one
 * SUserInfo and the template's property names, then FormatString turns the template's "{name}"
 * body tokens into cells from that map. The static overloads build shorter bodies for an error,
 * for a CSV attachment, or for a failed CSV delivery. Every body starts with SetReportHeader and
 * ends with SetReportFooter, so each body is a complete html document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using IUTLib;
using System.Security.Authentication;
using System.Security.Principal;

using IUTLib.ADInactUserTracker;
using Microsoft.Win32;
using PrivaLio;
using System.Text;
using ADInactUserTracker.Properties;
using System.DirectoryServices;

namespace ADInactUserTracker
{
	/// <summary>
	/// Turns a task's results into report HTML. The one instance method keeps per-row state in
	/// dicProp and the last finished report in mStrReportString.
	/// </summary>
	class CReport
	{
		/// <summary>
		/// Property values for the row being built, keyed by property name. FillDicProp clears and
		/// refills it for each user before that user's row is formatted.
		/// </summary>
		private readonly Dictionary<string, string> dicProp = new Dictionary<string, string>();
		/// <summary>
		/// Static flag read by CreateReportBody. In its unfiltered branch for users who have logged
		/// in, true makes performedAction show "None" instead of the recorded action.
		/// </summary>
		static public bool BShowReportButtonClick = false;
		/// <summary>
		/// Holds the last report that CreateReportBody built successfully. The catch path leaves it
		/// unchanged.
		/// </summary>
		string mStrReportString = "";

        

		
		/// <summary>
		///   Checks string matches one of the wildcard templates.
		///   e.g. string contains wildcard '*							you can use '?', '.', '*'
		///   method returns True on success or False on failure
		/// </summary>
		static private bool IsInWildcards(string searchedStr, List<string> wildcards)
		{
			// Returns true at the first template that matches and false if none match, so an empty
			// list always gives false.
			foreach( var wildcard in wildcards )
			{
				// Each template is trimmed and turned into a regular expression anchored at both
				// ends. For example, " adm* " becomes "^adm.*$", which matches "Admin" because the
				// match ignores case.
				string tmpWildcard = wildcard;
				tmpWildcard = tmpWildcard.Trim();

				//process  wildcards [* and ?]
				tmpWildcard=tmpWildcard.Replace(".","\\.");
				// Dots are escaped first so that the ".*" and ".?" inserted here are not escaped
				// again. The order of these three replacements matters.
				tmpWildcard=tmpWildcard.Replace("*",".*");
				// '?' becomes ".?", so it matches zero or one character. For example, "user?"
				// matches both "user" and "user1".
				tmpWildcard=tmpWildcard.Replace("?",".?");
				// A template that is blank after trimming becomes ".*" and matches any account
				// name.
				if(tmpWildcard.Length==0)
					tmpWildcard = ".*";
				
				if (System.Text.RegularExpressions.Regex.IsMatch(searchedStr, "^" + tmpWildcard + "$", RegexOptions.IgnoreCase))
					return true;
			}

			return false;
		}
		/// <summary>
		/// Opens the html document with the style resource and a title holding the current local
		/// time. A non-empty custom header follows, ended by a line break.
		/// </summary>
		static private string SetReportHeader(string strReportHeader)
		{
			string reportHeader = "";

            reportHeader += string.Format("<html><head>{0}<title>Inactive Users Report for {1}</title></head><body>", Resources.STR_REPORT_STYLES_HEADER, DateTime.Now);
			// Only an exactly empty header is left out. A null header passes this check, and
			// concatenating it adds just "<br>".
			if(strReportHeader!=string.Empty)
				reportHeader+=(strReportHeader+"<br>");

			return reportHeader;
		}

		/// <summary>
		/// Closes the html document. The custom footer replaces the default admin footer text, but
		/// the style footer and closing tags are always added.
		/// </summary>
		static private string SetReportFooter(string strReportFooter)
		{
			string reportFooter="";
			
			if(strReportFooter!=string.Empty)
				reportFooter+=strReportFooter;
			else
				reportFooter+=Resources.STR_MAIL_BODY_ADMIN_FOOTER;

            reportFooter += Resources.STR_REPORT_STYLE_FOOTER;
			reportFooter+="</body></html>";

			return reportFooter;
		}

		/// <summary>
		/// Builds one table row. Each entry of parseColumnsBody that equals "{key}" for some key in
		/// the given map becomes a cell with that key's value. Entries that match no key produce no
		/// cell at all. The dicProp parameter hides the field of the same name.
		/// </summary>
		static string FormatString(int nRow,
                                   IEnumerable<KeyValuePair<string, string>> dicProp,
                                   IEnumerable<string> parseColumnsBody)
		{
			StringBuilder res = new StringBuilder();
			// Alternates row classes for striping: an even nRow gets dt1 and an odd nRow gets dt2.
			// For example, rows 0, 1, 2 get dt1, dt2, dt1.
			res.Append(nRow % 2 == 0?"<tr class=dt1>":"<tr class=dt2>");

			foreach (string sColumnProp in parseColumnsBody)
			{
                bool columnFound = false;
                String columnValue = sColumnProp;

                foreach (var pair in dicProp)
                {
	                // The match is exact and case-sensitive on the braced name. For example, the
	                // token "{mail}" matches the key "mail" but not "Mail", and a plain token such
	                // as "mail" matches nothing.
	                if (sColumnProp.Equals($"{{{pair.Key}}}"))
                    {
                        columnValue = pair.Value;
                        columnFound = true;
                    }
                }
                if( columnFound )
                {
                    res.Append("<td valign=top>" + columnValue + "</td>");
                }
			}
			res.Append("</tr>");

			return res.ToString();
		}

        /// <summary>
        /// Resets dicProp for one user in three steps. First it copies the user's directory
        /// properties, then it adds every template property name still missing as an empty string,
        /// then it adds the template's literal (unbraced) body entries mapped to themselves.
        /// Because of the second step, the later ContainsKey checks in CreateReportBody succeed for
        /// every property the template names.
        /// </summary>
        static private void FillDicProp(IDictionary<string, string> dicProp, SUserInfo ui,
                                        IEnumerable<string> lst, CustomMailReportIUT report )
		{
			if (dicProp == null)
				throw new ArgumentNullException("dicProp");

			// Clearing is needed because the map is reused for every row. Without it, values from
			// the previous user would remain and Add would throw on duplicate keys.
			dicProp.Clear();

            // fill objectprops
            if( ui.Props != null )
            {
                // Values are HTML-encoded here, once, before they are placed into table cells.
                // Values set later in CreateReportBody are not passed through this encoding.
                foreach (DictionaryEntry pair in ui.Props)
                    dicProp.Add(pair.Key.ToString(), WebUtility.HtmlEncode(pair.Value.ToString()));
            }


            // fill the rest
		    if( lst!=null )
		    {
                // Template names that the user's properties already supplied keep their values.
                // Only absent names get an empty placeholder.
                foreach (string propName in lst)
                {
                    if (!dicProp.ContainsKey(propName))
                    {
                        dicProp.Add(propName, "");
                    }
                }
		    }

			// Without header columns there are no literal body entries to add, so the map is
			// complete here.
			if (report.ParseColumnsHeader == null)
				return;

			// Walks only as far as the shorter of the header and body arrays. Braced entries and
			// names already present are skipped.
			for (int i = 0; i < report.ParseColumnsHeader.Length && i < report.ParseColumnsBody.Length; i++)
				if (report.ParseColumnsBody[i].Contains("{"))
				{
					continue;
				}
				else
					if (dicProp.ContainsKey(report.ParseColumnsBody[i]))
						continue;
					else
						if (report.ParseColumnsHeader.Length == report.ParseColumnsBody.Length)
						{
							// This branch and the one below add the same entry. Together they add
							// the literal text when there are at least as many header columns as
							// body columns. For example, with 3 headers and 2 body entries, both
							// body entries are checked.
							dicProp.Add(report.ParseColumnsBody[i], report.ParseColumnsBody[i]);
						}
						else
						{
							if (report.ParseColumnsHeader.Length > report.ParseColumnsBody.Length)
							{
								dicProp.Add(report.ParseColumnsBody[i], report.ParseColumnsBody[i]);
							}
						}
		}


		/// <summary>
		///   Creates report text body
		/// </summary>
		/// <param name="lstUsers">ArrayList of IUTLib.ADInactUserTracker.SUserInfo objects
		///   for report rows filling.</param>
		///	<param name="lstFdc">ArrayList of IUTLib.ADInactUserTracker.SFailedDCInfo objects
		///   for report rows filling.
		///   List contain all domain controlles that failed.</param>
		/// <param name="endReport">
		///   This parameter will not be included into the report, it must not be null.
		/// </param>
		public string CreateReportBody(CTaskInfo ti, ArrayList lstUsers, ArrayList lstFdc,
									   string strReportHeader, string strReportFooter,
									   string[] parseColumnsHeader,
		                               IEnumerable<string> parseColumnsBody,
		                               string endReport,
		                               SharedFuncs.TemplateType templateType)
		{
			// endReport must not be null, as the parameter docs say. The check runs before the
			// try, so this exception reaches the caller instead of becoming the generic error
			// text.
			if (endReport == null)
				throw new ArgumentNullException("endReport");

			// Any exception inside is logged, reported through CNotifier, and replaced by the
			// generic error text as the return value.
			try
			{
				Trace.WriteLine("found users count: " + lstUsers.Count);
				// Sorts the caller's list in place, so the caller sees the new order after the
				// call.
				lstUsers.Sort(new IUTUserComparer());

				//Total report lines = lstUsers.Count + 1, where '1' check is for old Enable/Disable users.
				var strRep = new StringBuilder(50*(lstUsers.Count + 1));

				strRep.Append(SetReportHeader(strReportHeader));

                // The evaluation notice, with the days left, is added only for a full version that
                // is still in evaluation. The support expiry info is always added.
                string str_Eval = string.Format(Resources.STR_EVAL, Program.MLh.GetDaysLeft());
                if (Program.MbFullVersion && Program.MLh.IsEval())
                {
                    strRep.Append(str_Eval);
                }
                strRep.Append(Program.MLh.GenSupportExpireInfo(About.title)); 

                // add info about fail of all or part DCs in the log

                strRep.Append("<font color='red'>");
                // The red font block is always opened and closed. It has content only when at
                // least one domain controller failed.
                if (lstFdc.Count != 0)
				{					
                    // The failure message depends on whether the task performs any action (manager
                    // notification, disabling, deleting or password changes) or only reports.
                    if (ti.bSendNotifyManags || ti.bDisableAccount || ti.bDeleteAccts || ti.bPasswAccts)
                        strRep.Append(Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL);
                    else
                        strRep.Append(Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL_NOTDISACC);

					strRep.Append("<br><br>");
					foreach (SFailedDCInfo fdc in lstFdc)
					{
						// Both CR and LF become line breaks. For example, "timeout\r\nretry"
						// becomes "timeout<br><br>retry".
						string dcError = fdc.sError.Replace("\r", "<br>");
						dcError = dcError.Replace("\n", "<br>");
						strRep.Append(string.Format(Resources.STR_MAIL_BODY_ADMIN_UINFO_DC, fdc.sDCName, dcError));
						strRep.Append("<br>");						
					}
					strRep.Append("<br>");
				}
                strRep.Append("</font>");

				// get properties names from report format file:
				string[] columns = null;
				// Collects the property names the template declares. FillDicProp uses them as the
				// set of keys each row must have.
				var lstPropNames = new List<string>();
				// The template file is chosen by product version, managed object name and template
				// type, then loaded into CustomMailReportIUT.
				string reportTemplateName = SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion, SharedFuncs.GetManagedObjectName(ti),
                                                                                      templateType);
				var report = new CustomMailReportIUT(reportTemplateName, Program.MbFullVersion);

				if (report.PropNames != null)
				{
					columns = report.PropNames;
				}

				if (columns != null)
				{
                    foreach (string propName in columns)
                    {
                        lstPropNames.Add(propName);
                    }
				}

				// Check flg that template file without body or has errors,
				// therefore replace report body with warning.
                if( !report.flgEmptyReportFile)
				{
					//Fill report data.
					if (ti.IsOu)
					{
					    // For an organizational unit task, only the first entry of ti.Ous is named
					    // in the intro line.
					    strRep.Append(
					        string.Format(Resources.STR_MAIL_BODY_DOMAIN_ADMIN, "Organizational unit",
					                      string.Format("<b>{0}</b>", ti.Ous[0])));
					}
					else
					{
					    // A local-machine task is labelled "Computer" and any other task "Domain",
					    // followed by the bold domain name.
					    strRep.Append(
					        string.Format(Resources.STR_MAIL_BODY_DOMAIN_ADMIN, ti.bIsLocalMachine ? "Computer" : "Domain",
					                      string.Format("<b>{0}</b>", ti.strDomainName)));
					}
					strRep.Append("<br><br>");
					strRep.Append(Resources.STR_MAIL_BODY_ADMIN);
				}
				else
				{
				    // When the template has no body or failed to load, a warning replaces the
				    // intro. The caller's user list is then cleared, so the table code below sees
				    // no users and the no-users message is suppressed.
				    strRep.Append(Resources.STR_WRN_TEMPLATE_REPORT);

					// Clear lst, to skip user data filling.
					lstUsers.Clear();
				}
				strRep.Append("<br><br>");

				// Counts the users who will be reported. Only this first pass sets the count, and
				// the total line at the end prints it.
				var numIUsers = 0;
				// The table is built only when the template loaded and users remain. Otherwise the
				// else branch at the end may add the no-users message.
				if (lstUsers.Count > 0)
				{
					if (!report.flgEmptyReportFile)
					{
						// Check: is there any users with deattr && flgOutReport.
						var emptyReport = false;

						// First pass: a user counts unless the account is disabled and has no
						// out-report info. Such disabled accounts with no recorded info are left
						// out of both the count and the table.
						foreach (SUserInfo ui in lstUsers)
						{
							if (!ui.Enabled && string.IsNullOrEmpty(ui.userOutReportInfo))
							{
								if (Program.TraceLevel > 0 ) {
									Trace.TraceInformation("user: " + ui.sAMAccountName);
									Trace.TraceInformation("is skipped: Enabled - " + ui.Enabled + ", reportInfo - " + ui.userOutReportInfo);																
								}
								continue;
							}
							// Despite its name, emptyReport becomes true when at least one user
							// will be reported. It decides whether the header row and table rows
							// are written.
							emptyReport = true;
							numIUsers++;
						}

						// Fill report header.
						if (emptyReport)
						{
							// The header row has one bold cell per header column, written in the
							// given order. It must line up with the cells FormatString produces
							// from parseColumnsBody.
							if (parseColumnsHeader.Length > 0)
							{
								string str1 = "<table border=0 cellspacing=1 cellpadding=2 width='100%'><tr>";
								foreach (string s in parseColumnsHeader)
								{
									str1 += string.Format("<td class=dt valign=top><b>{0}</b></td>", s);
								}
								str1 += "</tr>";
								strRep.Append(str1);
							}

                            // Row index used only for the dt1/dt2 striping in FormatString.
                            int nRow = 0;
                            // Fill report columns.
                            foreach (SUserInfo uio in lstUsers)
                            {   // skip collected accounts to disable (don't have disable attr and flgOutReportInfo)
                                // Applies the same skip rule as the counting pass, so rows and
                                // numIUsers cover the same users.
                                if (!uio.Enabled && string.IsNullOrEmpty(uio.userOutReportInfo))
                                {
                                    continue;
                                }

                                uio.sError.Replace("\r", "<br>");
                                uio.sError.Replace("\n", "<br>");
                                // Inactivity days are derived from the last logon value and
                                // account age from the creation time. Both are used only in the
                                // branches below that set inactivityTime and accountAge.
                                int daysInActive = CInactiveAccFinder.GetDaysInActive(uio.nlastLogon);
                                string age = CInactiveAccFinder.GetDaysCreationTime(uio.whenCreated);
                                // Must run before the overrides below. It clears the map, and the
                                // overrides only replace keys that FillDicProp created from the
                                // template.
                                FillDicProp(dicProp, uio, lstPropNames, report);
                                // An empty mail value is shown as "None", but only when the
                                // template asks for mail.
                                if (dicProp.ContainsKey("mail"))
                                {
                                    if (String.IsNullOrEmpty(dicProp["mail"]))
                                        dicProp["mail"] = "None";
                                }

                                // With account-name filtering on, only accounts matching one of
                                // the task's wildcards go through the branch that writes a row. A
                                // non-matching account gets no row from this branch.
                                if (ti.bFilterByAccountName)
                                {
                                    if (IsInWildcards(uio.sAMAccountName, ti.lstUsersWildcards))
                                    {
                                        // A last logon value of 0 is shown as "never logged in".
                                        // In that case the action is the out-report info if
                                        // present, otherwise "None". The DC-failure suffix is not
                                        // added here.
                                        if (uio.nlastLogon == 0)
                                        {
                                            if (dicProp.ContainsKey("accountAge"))
                                            {
                                                dicProp["accountAge"] = age + " day(s)";

                                            }
                                            if (dicProp.ContainsKey("inactivityTime"))
                                            {
                                                dicProp["inactivityTime"] = "never logged in";
                                            }
                                            if (dicProp.ContainsKey("performedAction"))
                                            {
                                                if (!string.IsNullOrEmpty(uio.userOutReportInfo))
                                                {
                                                    dicProp["performedAction"] = uio.userOutReportInfo;
                                                }
                                                else
                                                {
                                                    dicProp["performedAction"] = "None";
                                                }
                                            }
                                            string str2 = FormatString(nRow, dicProp, parseColumnsBody);
                                            strRep.Append(str2);
                                        }

                                        else
                                        {
                                            // For users who have logged in, inactivity is shown in
                                            // days. For example, a GetDaysInActive result of 120
                                            // shows as "120 day(s)".
                                            if (dicProp.ContainsKey("inactivityTime"))
                                            {
                                                dicProp["inactivityTime"] = daysInActive + " day(s)";
                                            }
                                            if (dicProp.ContainsKey("accountAge"))
                                            {
                                                dicProp["accountAge"] = age + " day(s)";
                                            }

                                            // When no domain controller failed, performedAction is
                                            // the recorded out-report info, or "None" when that is
                                            // empty.
                                            if (lstFdc.Count == 0)
                                            {
                                                if (uio.userOutReportInfo == "")
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = "None";
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                                else
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = uio.userOutReportInfo;
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                            }
                                            else
                                            {

                                                // When some domain controllers failed, a recorded
                                                // action gets the STR_FAIL_DC note in parentheses,
                                                // because the data may be incomplete.
                                                if (uio.userOutReportInfo == "")
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = "none";
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                                else
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = uio.userOutReportInfo
                                                                                     + " (" + Resources.STR_FAIL_DC + ")";
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }

                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Unfiltered path: it uses the same never-logged-in handling
                                    // as the filtered path, and BShowReportButtonClick is not
                                    // consulted here.
                                    if (uio.nlastLogon == 0)
                                    {
                                        if (dicProp.ContainsKey("accountAge"))
                                        {
                                            dicProp["accountAge"] = age + " day(s)";
                                        }
                                        if (dicProp.ContainsKey("inactivityTime"))
                                        {
                                            dicProp["inactivityTime"] = "never logged in";
                                        }
                                        if (dicProp.ContainsKey("performedAction"))
                                        {
                                            if (!string.IsNullOrEmpty(uio.userOutReportInfo))
                                            {
                                                dicProp["performedAction"] = uio.userOutReportInfo;
                                            }
                                            else
                                            {
                                                dicProp["performedAction"] = "None";
                                            }
                                        }
                                        string str2 = FormatString(nRow, dicProp, parseColumnsBody);
                                        strRep.Append(str2);
                                    }
                                    else
                                    {
                                        // Unfiltered users who have logged in. Here
                                        // BShowReportButtonClick also decides whether recorded
                                        // actions are shown.
                                        if (dicProp.ContainsKey("inactivityTime"))
                                        {
                                            dicProp["inactivityTime"] = daysInActive + " day(s)";
                                        }
                                        if (dicProp.ContainsKey("accountAge"))
                                        {
                                            dicProp["accountAge"] = age + " day(s)";
                                        }


                                        // With no DC failures, an empty out-report info gives
                                        // "None". A recorded action is shown only when
                                        // BShowReportButtonClick is false.
                                        if (lstFdc.Count == 0)
                                        {
                                            if (uio.userOutReportInfo == "")
                                            {
                                                if (dicProp.ContainsKey("performedAction"))
                                                {
                                                    dicProp["performedAction"] = "None";
                                                }
                                                strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                            }
                                            else
                                            {
                                                // With BShowReportButtonClick set, "None" replaces
                                                // the recorded action.
                                                if (!BShowReportButtonClick)
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = uio.userOutReportInfo;
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                                else
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = "None";
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With DC failures and empty out-report info, both
                                            // flag states give "None".
                                            if (uio.userOutReportInfo == "")
                                            {
                                                if (!BShowReportButtonClick)
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = "None";
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                                else
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = "None";
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                            }
                                            else
                                            {
                                                // With DC failures, a recorded action gets the
                                                // STR_FAIL_DC note unless BShowReportButtonClick is
                                                // set, which gives "None".
                                                if (!BShowReportButtonClick)
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = string.Format("{0} ({1})",
                                                                                                   uio.userOutReportInfo,
                                                                                                   Resources.STR_FAIL_DC);
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                                else
                                                {
                                                    if (dicProp.ContainsKey("performedAction"))
                                                    {
                                                        dicProp["performedAction"] = "None";
                                                    }
                                                    strRep.Append(FormatString(nRow, dicProp, parseColumnsBody));
                                                }
                                            }
                                        }

                                    }
                                }
                                // Appended after each processed user, whichever branch ran above.
                                strRep.Append("</tr>");
                                nRow++;

                            } // end ui
                        } // end if emptyReport
                        else
                        {					
							// Reached when users remain but every one was skipped. Because the
							// outer check already requires a loaded template, the no-users message
							// is added here.
							if (!report.flgEmptyReportFile)
							{
							    strRep.Append(Resources.STR_NO_USERS_FOUND);
								strRep.Append("<br>");
							}							
                        }

                        // Closes the table. It is written whenever the user section ran, even when
                        // no users were reported.
                        strRep.Append("</table>");

                        // Prints numIUsers from the first pass. That count does not depend on the
                        // account-name wildcard filter.
                        strRep.AppendFormat("<br><b>Total inactive user accounts: {0}</b>", numIUsers);
					}

				}
				else
				{
					// The no-users message is shown only when the template loaded. After the
					// warning path cleared the list, nothing is added here.
					if (!report.flgEmptyReportFile)
					{
					    strRep.Append(Resources.STR_NO_USERS_FOUND);
						strRep.Append("<br>");
					}
                }

				strRep.Append("<br>");

                // Update information is added only when the updater returns text, followed by two
                // line breaks.
                string updateInfo = Updater.GenerateUpdateInfo(About.title, About.productCode, About.version, "Inactive Users Tracker");

                if (!string.IsNullOrEmpty(updateInfo))
                {
                    updateInfo = updateInfo + "<br><br>";
                    strRep.Append(updateInfo);
                }

				// The footer comes last so that the document ends with the closing body and html
				// tags.
				strRep.Append(SetReportFooter(strReportFooter));

				// fill main object member
				mStrReportString = strRep.ToString();

				// Stores the finished report in mStrReportString before returning it.
				return mStrReportString;
			}
			catch (Exception ex)
			{
			    // The returned text combines the generic error and the log-details resources. The
			    // full exception is written only to the trace log.
			    string retErr = string.Format("{0} {1}", Resources.STR_ERR_GENERATING_REPORT,
			                                  Resources.STR_DETAILS_LOG);

				Trace.TraceWarning(ex.ToString());
				CNotifier.ErrorText(retErr);
				return retErr;
			}

		}

		/// <summary>
		/// Creates report text body with error
		/// </summary>
		/// <param name="ti">Information about searching task.</param>
		/// <param name="sError">String with error message.</param>
		/// <returns>String containing HTML body for report.</returns>
		static public string CreateReportBody(CTaskInfo ti, string sError, string strReportHeader, string strReportFooter)
		{
			// Builds a complete html body reporting that the task itself failed. It uses the same
			// header, notices, update info and footer as the normal report, but no table. It has
			// no try/catch, so exceptions reach the caller.
			StringBuilder strRep = new StringBuilder(1000);

			strRep.Append(SetReportHeader(strReportHeader));
            string str_Eval = string.Format(Resources.STR_EVAL, Program.MLh.GetDaysLeft());
            if (Program.MbFullVersion && Program.MLh.IsEval())
            {
                strRep.Append(str_Eval);
            }
            strRep.Append(Program.MLh.GenSupportExpireInfo(About.title)); 

			// Line endings in the error become line breaks. For example, "a\nb" becomes "a<br>b".
			sError = sError.Replace("\r","<br>");
			sError = sError.Replace("\n","<br>");

			// Both the intro line and the error text are wrapped in red.
			strRep.Append("<font color='red'>");
            if (ti.IsOu)
			{
				// Uses the failure variant of the intro resource and names the first OU, the
				// computer or the domain, as CreateReportBody does.
				strRep.Append(string.Format(Resources.STR_MAIL_BODY_DOMAIN_ADMIN_FAIL, "Organizational unit", string.Format("<b>{0}</b>", ti.Ous[0])));
			}
			else
			{
				strRep.Append(string.Format(Resources.STR_MAIL_BODY_DOMAIN_ADMIN_FAIL, (ti.bIsLocalMachine ? "Computer" : "Domain"), string.Format("<b>{0}</b>", ti.strDomainName)));
			}
			strRep.Append("<br><br>");
			// The error text goes into the admin failure resource, which has a placeholder for it.
			strRep.Append(string.Format(Resources.STR_MAIL_BODY_ADMIN_FAIL, sError));
			strRep.Append("</font>");
			strRep.Append("<br><br>");

            // Update info is added the same way as in the instance CreateReportBody.
            string updateInfo = Updater.GenerateUpdateInfo(About.title, About.productCode, About.version, "Inactive Users Tracker");

            if (!string.IsNullOrEmpty(updateInfo))
            {
                updateInfo = updateInfo + "<br><br>";
                strRep.Append(updateInfo);
            }

            // Footer from the caller's argument, with the same fallback to the default footer when
            // empty.
            strRep.Append(SetReportFooter(strReportFooter));

			return strRep.ToString();
        }

        //Creates report large text body for CSV.
        /// <summary>
        /// Creates large report text body if Long Output Format is activated
        /// </summary>
        internal static string CreateReportBodyForCSVAdmin( CTaskInfo ti, ArrayList lstFdc)
        {
            // Builds the short mail body used when the report is sent as a CSV attachment.
            // Exceptions are turned into the same generic error text as CreateReportBody.
            try
            {
                // The template is always the Mail type and is loaded only for its Header and
                // Footer text.
                string strReportFile =
                    SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion, SharedFuncs.GetManagedObjectName(ti), SharedFuncs.TemplateType.Mail);
                var report = new CustomMailReportIUT(strReportFile, Program.MbFullVersion);

                var strRep = new StringBuilder(128);

                // add info about fail of all or part DCs in the log				
                strRep.Append(SetReportHeader(report.Header));
                string str_Eval = string.Format(Resources.STR_EVAL, Program.MLh.GetDaysLeft());
                if (Program.MbFullVersion && Program.MLh.IsEval())
                {
                    strRep.Append(str_Eval);
                }
                strRep.Append(Program.MLh.GenSupportExpireInfo(About.title)); 

                strRep.Append("<font color='red'>");
                // Lists failed domain controllers with the same message choice as
                // CreateReportBody. Here each error text is inserted without converting line
                // endings.
                if (lstFdc.Count != 0)
                {                   
                    if (ti.bSendNotifyManags || ti.bDisableAccount || ti.bDeleteAccts || ti.bPasswAccts)
                        strRep.Append(Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL);
                    else
                        strRep.Append(Resources.STR_MAIL_BODY_ADMIN_UINFO_DC_FAIL_NOTDISACC);
                   
                    strRep.Append("<br><br>");
                    foreach (SFailedDCInfo fdc in lstFdc)
                    {
                        strRep.Append(string.Format( Resources.STR_MAIL_BODY_ADMIN_UINFO_DC, fdc.sDCName, fdc.sError));
                        strRep.Append("<br>");
                    }
                    strRep.Append("<br>");
                }
                strRep.Append("</font>");

                strRep.Append("<br>");
                // Fixed note pointing the reader to the attached report in place of a table.
                strRep.Append("The report is attached to this email.");
                strRep.Append("<br>");

                string updateInfo = Updater.GenerateUpdateInfo(About.title, About.productCode, About.version, "Inactive Users Tracker");

                if (!string.IsNullOrEmpty(updateInfo))
                {
                    updateInfo = updateInfo + "<br><br>";
                    strRep.Append(updateInfo);
                }

                // Uses the template's footer, falling back to the default admin footer when it is
                // empty.
                strRep.Append(SetReportFooter(report.Footer));

                return strRep.ToString();
            }
            catch (Exception ex)
            {
                string retErr = string.Format("{0} {1}", Resources.STR_ERR_GENERATING_REPORT,
                                              Resources.STR_DETAILS_LOG);

                Trace.TraceWarning(ex.ToString());
                CNotifier.ErrorText(retErr);
                return retErr;
            }
            
        }

        /// <summary>
        /// Creates error text for the report body if Long Output Format is activated
        /// </summary>
        internal static string CreateErrorReportBodyForCSVAdmin(CTaskInfo ti, string error)
        {
            // Builds the mail body used when delivery of the CSV report failed. It uses the same
            // template header, notices and footer as CreateReportBodyForCSVAdmin.
            try
            {
                string strReportFile = SharedFuncs.GetReportTemplateVersionBased(Program.MbFullVersion,
                                                                                 SharedFuncs.GetManagedObjectName(ti), SharedFuncs.TemplateType.Mail);
                var report = new CustomMailReportIUT(strReportFile, Program.MbFullVersion);

                var strRep = new StringBuilder(128);

                strRep.Append(SetReportHeader(report.Header));
                string str_Eval = string.Format(Resources.STR_EVAL, Program.MLh.GetDaysLeft());
                if (Program.MbFullVersion && Program.MLh.IsEval())
                {
                    strRep.Append(str_Eval);
                }
                strRep.Append(Program.MLh.GenSupportExpireInfo(About.title)); 

                strRep.Append("<br>");
                strRep.Append("<font color='red'>");
                // The error text is inserted as given, in red, with no HTML encoding or line-break
                // conversion.
                strRep.Append(string.Format("Report delivery failed due to the following error: {0}", error));               
                strRep.Append("</font>");

                strRep.Append("<br>");

                // Update info follows the error, as in the other bodies.
                string updateInfo = Updater.GenerateUpdateInfo(About.title, About.productCode, About.version, "Inactive Users Tracker");

                if (!string.IsNullOrEmpty(updateInfo))
                {
                    updateInfo = updateInfo + "<br><br>";
                    strRep.Append(updateInfo);
                }

                strRep.Append(SetReportFooter(report.Footer));

                return strRep.ToString();
            }
            catch (Exception ex)
            {
                // A failure while building this body returns the generic error text as well.
                string retErr = string.Format("{0} {1}", Resources.STR_ERR_GENERATING_REPORT,
                                              Resources.STR_DETAILS_LOG);

                Trace.TraceWarning(ex.ToString());
                CNotifier.ErrorText(retErr);
                return retErr;
            }
        }
    }
}
