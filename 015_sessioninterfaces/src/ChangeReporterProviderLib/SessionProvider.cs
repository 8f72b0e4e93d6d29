using System;
using System.Collections.Generic;
using System.IO;
using sessioninterfaces;
using sessioninterfaces.Sessions;

namespace EllaVan.ChangeReporterProviderLib
{
    /// <summary>
    /// The session history of one managed object, kept by a session manager in the managed
    /// object's folder of the repository.
    /// </summary>
    public class SessionProvider : IChangeReporterSessionProvider
    {
        private SessionManager<Session> manager;
        private eSessionProvider provider;
        private ProviderInitStatus status = ProviderInitStatus.psError;

        public void Initialize(string strRepositaryPath, string strManagedObject, eSessionProvider pt)
        {
            provider = pt;
            string path = Path.Combine(strRepositaryPath, strManagedObject);
            Directory.CreateDirectory(path);
            manager = new SessionManager<Session>(path);
            manager.Load();
            status = ProviderInitStatus.psSuccess;
        }

        /// <summary>
        /// Every stored session of this provider, hidden ones included.
        /// </summary>
        public List<Session> AllSessions
        {
            get
            {
                List<Session> sessions = new List<Session>();
                foreach (Session s in manager.Collection)
                {
                    if (s.Provider == provider)
                        sessions.Add(s);
                }
                return sessions;
            }
        }

        /// <summary>
        /// The sessions shown to the user.
        /// </summary>
        public List<IChangeReporterSession> Sessions
        {
            get { return AllSessions.FindAll(s => !s.IsHiddenSession).ConvertAll(s => (IChangeReporterSession)s); }
        }

        public ProviderInitStatus Status
        {
            get { return status; }
        }

        public void AddSession(Session session)
        {
            session.Provider = provider;
            manager.Add(session);
            manager.Save();
        }

        public void DeleteSession(string repositoryPath, string managedObject, IChangeReporterSession session)
        {
            manager.Remove((Session)session);
            manager.Save();
        }
    }
}
