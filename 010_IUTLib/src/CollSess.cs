/*
 * Exposes the stored sessions of one managed object as IChangeReporterSession items and deletes
 * single sessions. Initialize loads the saved sessions from disk and builds new OneSession copies,
 * with times shown in local time, the given provider and a name made of the long date and time. It
 * then sorts them. Sessions reads this cached list, so Initialize must run first, while
 * DeleteSession reloads the file from disk itself.
 */
using System;
using System.Collections.Generic;
using sessioninterfaces;
using sessioninterfaces.Sessions;
using sessioninterfaces.Session;
using sessioninterfaces.Filter;

namespace IUTLib
{
	public class CollSess : IChangeReporterSessionProvider
	{
        private List<OneSession> _sessions;
		/// <summary>
		/// Static, so the most recent Initialize call sets it for every instance.
		/// </summary>
		internal static string managedObjectName = string.Empty;
        private readonly ProviderInitStatus _status;

		public ProviderInitStatus Status { get{return _status;}}


        public void DeleteSession(string repositoryPath, string managedObject, IChangeReporterSession session)
        {
            SessionManager<OneSession> es =
                new SessionManager<OneSession>(SharedFuncs.GetManagedObjectSessionsPath(managedObject, true));
            es.Load();

            SessionFilter<OneSession> sf = new SessionFilter<OneSession>();
            sf.AddFilter("Provider", eSessionProvider.PwdExpNotifier, FilterClause.AND, FilterOperand.EQUAL);
            sf.AddFilter("DateTimeGenerated", session.DateTimeGenerated, FilterClause.AND, FilterOperand.EQUAL);

            SessionCollection<OneSession> sqqq = es.Filter(sf);

            // Removes and saves only when exactly one session matches; zero or several matches
            // leave the file unchanged and are only traced.
            if(sqqq.Count == 1)
            {
                es.SessionCollection.Remove(sqqq[0]);
				es.Save();
            }
            else
            {
                System.Diagnostics.Trace.TraceWarning("Error sessions number:" + sqqq.Count);
            }
        }

        public void Initialize(string reposPath, string strManagedObject, eSessionProvider ptt)
        {
			try
			{
				managedObjectName = strManagedObject;
                _sessions = new List<OneSession>();            

				SessionManager<OneSession> m_collSessions =
					new SessionManager<OneSession>(SharedFuncs.GetManagedObjectSessionsPath(strManagedObject, true));

				m_collSessions.Load();

				foreach (OneSession inner in m_collSessions.SessionCollection)
				{
					OneSession s = new OneSession();
					s.DateTimeGenerated = inner.DateTimeGenerated.ToLocalTime();
					s.Provider = ptt;
					s.ErrorText = inner.ErrorText;
					s.Status = inner.Status;
					s.Description = Shared_Methods.GetProviderProductCode(eSessionProvider.PwdExpNotifier);
					s.Name = s.DateTimeGenerated.ToLongDateString() + " " + s.DateTimeGenerated.ToLongTimeString();
					_sessions.Add(s);
				}

                _sessions.Sort();
			}
			catch(Exception e)
			{
				// Load errors are traced and not rethrown, leaving whatever sessions were built
				// before the failure.
				System.Diagnostics.Trace.TraceInformation(e.Message);
			}
		}

		public System.Collections.Generic.List<IChangeReporterSession> Sessions
		{
			get
			{
				// Builds a new list on each read, so callers can change it without affecting the
				// cached sessions.
				List<IChangeReporterSession> res = new List<IChangeReporterSession>();
				foreach (OneSession sd in _sessions)
				{
					res.Add(sd);
				}

				return res;
			}
		}
	}
}
