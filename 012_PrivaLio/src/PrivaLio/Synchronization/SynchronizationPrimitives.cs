/*
 * Creates named Win32 synchronization objects and sets their access control to a single rule
 * giving the world SID full control. This lets processes running under other accounts open the
 * same object by name.
 */
namespace PrivaLio.Synchronization
{
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Lifetime;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Threading;

    public static class SynchronizationPrimitives
    {
        public static Mutex CreateMutex(string name)
        {
            // The mutex starts unowned; if a mutex of that name already exists, the constructor
            // opens it instead of creating a new one.
            Mutex mutex = new Mutex(false, name);
            MutexSecurity mutexSecurity = new MutexSecurity();
            MutexAccessRule allowEveryoneRule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                          MutexRights.FullControl, AccessControlType.Allow);
            mutexSecurity.AddAccessRule(allowEveryoneRule);
            mutex.SetAccessControl(mutexSecurity);
            return mutex;
        }

        public static Semaphore CreateSemaphore(int initialCount, int maximumCount, string name)
        {
            // initialCount must lie between 0 and maximumCount, and maximumCount must be at least
            // 1, or the constructor throws; for example, (1, 1, name) gives a cross-process
            // exclusive lock.
            Semaphore semaphore = new Semaphore(initialCount, maximumCount, name);
            SemaphoreSecurity securitySettings = new SemaphoreSecurity();
            securitySettings.AddAccessRule(new SemaphoreAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), SemaphoreRights.FullControl, AccessControlType.Allow));
            semaphore.SetAccessControl(securitySettings);

            return semaphore;
        }


    }
}
