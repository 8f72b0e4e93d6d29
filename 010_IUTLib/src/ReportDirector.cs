/*
 * Turns a list of account records into report rows through a ReportBuilder. The header is built
 * once. Each kept record then becomes one row, with one cell per body column in column order.
 * Disabled records are skipped unless they carry userOutReportInfo. Each column name loses its
 * first and last characters and is matched against four computed columns; any other name is looked
 * up in the record's Props.
 */
using System.Collections;
using System.Collections.Generic;
using PrivaLio;
 

namespace IUTLib
{
    public static class ReportDirector
    {
        public static void Construct(ReportBuilder builder, ArrayList users, ADInactUserTracker.CustomMailReportIUT columns)
        {
            // The initial copy of the columns is cleared before the first row. The same list
            // instance is then refilled and passed to BuildRow for every row.
            List<string> lst = new List<string>(columns.ParseColumnsBody);
            builder.BuildHeader(columns.ParseColumnsHeader);
            /* пользователи */
            foreach (ADInactUserTracker.SUserInfo x in users)
            {
                {
                    if (!x.Enabled && string.IsNullOrEmpty(x.userOutReportInfo))
                    {
                        continue;
                    }
                }

                lst.Clear();
                foreach (string column in columns.ParseColumnsBody)
                {
                    string head = column;
                    
                    int days = CInactiveAccFinder.GetDaysInActive(x.nlastLogon);
                    int days_creat = CInactiveAccFinder.GetDaysCreationTimeInt(x.whenCreated);
                    // One character is cut from each end, so for example "[Status]" is matched as
                    // Status. A name shorter than two characters makes Substring throw.
                    head = head.Substring(1, head.Length - 2);
                    switch (head)
                    {
                        case SUserPropNames.Status:
                            lst.Add(ReportDirector.IUTUserDesionePresent(x));
                            break;
                        case SUserPropNames.LogonAge:
                            lst.Add(ReportDirector.IUTUserLastLogonPresent(x));
                            break;
                        case SUserPropNames.DaysCreationTime:
                            lst.Add(ReportDirector.IUTDaysCreationTimePresent(x));
                            break;
                        case SUserPropNames.strManagerNotified:
                            lst.Add(ReportDirector.IUTUserOutReportInfo(x));
                            break;
                        default:
                            lst.Add(ReportDirector.IUTUserPropsPresent(x, head));
                            break;
                    }
                }
                builder.BuildRow(lst);
                

            }
        }


        private static string IUTUserLastLogonPresent(ADInactUserTracker.SUserInfo x)
        {
            ADInactUserTracker.SUserInfo x1 = x;
            // A zero nlastLogon prints as Never; otherwise the count from GetDaysInActive is
            // shown, for example "12 days ago".
            if (x1.nlastLogon == 0L)
            {
                return "Never";
            }
            int tmp = CInactiveAccFinder.GetDaysInActive(x1.nlastLogon);
            return tmp + " days ago";
        }
        private static string IUTDaysCreationTimePresent(ADInactUserTracker.SUserInfo x)
        {
            ADInactUserTracker.SUserInfo x1 = x;
            int tmp = CInactiveAccFinder.GetDaysCreationTimeInt(x1.whenCreated);
            return tmp + " days ago"; 
        }

        private static string IUTUserOutReportInfo(ADInactUserTracker.SUserInfo x)
        {
            ADInactUserTracker.SUserInfo x1 = x;
            // A null or empty value prints as a dash, so this cell is never blank.
            if (string.IsNullOrEmpty(x1.userOutReportInfo))
            {
                return "-";
            }
            return x.userOutReportInfo;
        }

        private static string IUTUserPropsPresent(ADInactUserTracker.SUserInfo x, string parameter)
        {
            ADInactUserTracker.SUserInfo x1 = x;
            // A missing key gives an empty cell; a present value is shown through ToString.
            if (x1.Props.ContainsKey(parameter))
            {
                return x.Props[parameter].ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        private static string IUTUserDesionePresent(ADInactUserTracker.SUserInfo x)
        {
            string result = string.Empty;
            if (x.Props.ContainsKey(SUserPropNames.Status))
                result = x.Props[SUserPropNames.Status].ToString();
            // A missing or empty Status entry prints as a dash.
            if (string.IsNullOrEmpty(result))
				result = "-";
            return result;

        }
       
    }
}
