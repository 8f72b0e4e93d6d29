/*
 * Contract for a session source: Initialize takes a repository path, a managed object and a
 * provider kind; Sessions lists the sessions, Status gives the initialization outcome, and
 * DeleteSession removes one session.
 */
using System.Collections.Generic;
namespace sessioninterfaces
{
    public interface IChangeReporterSessionProvider
    {
        void Initialize(string strRepositaryPath,
                        string strManagedObject,
                        eSessionProvider pt);

		void DeleteSession(string repositoryPath,
						   string managedObject,
						   IChangeReporterSession session);

        List<IChangeReporterSession> Sessions { get; }
        ProviderInitStatus Status { get; }
    }
}
