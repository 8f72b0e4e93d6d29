using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;

namespace PrivaLio.Synchronization
{
    /// <summary>
    /// A cross-process lock built from two named semaphores: the read one admits up to MaxReaders
    /// holders, the write one admits one. Lock flags live per instance, so each thread or process
    /// needs its own instance, and it is not reentrant.
    /// </summary>
    public class ReaderWriterResourceLock: IDisposable
    {
        #region private vars
        bool disposed;

        #region Lock States
        private bool m_readLock;
        private bool m_writeLock;
        #endregion

        // Our counting and exclusive synchronization primitives.
        private Semaphore m_readSemaphore;
        private Semaphore m_writeSemaphore;


        // Unique names to create our sempahores with.
        private Guid m_semaphorePrefix = new Guid("21139CD1-3415-43d4-8524-FE4246CED608");
        private Guid m_writeSemaphorePrefix = new Guid("3F8FFB21-8744-4e4f-9294-E8ADA8151135");
        private string real_name = "ReaderWriterResourceLock";

        private int _maxReaders = int.MaxValue;//this value determine the number of readers that can simultaneously access the same resource
        private readonly int _maxWriters = 1; //this value determine the number of writers that can simultaneously access the same resource

        #region async delegates
        private delegate bool WaitHandler();

        // Delegate declaration for an invoker function to allow
        // me to asynchrnously call methods which manipulate our sempahore objects.
        private delegate bool TimedWaitHandler(Semaphore s, int timeout);
        #endregion

        #endregion
        #region Creators
        /// <summary>
        /// Create readerWriter lock for resource with default name
        /// </summary>
        public ReaderWriterResourceLock()
        {
            InitializeReaderWriterLock();
        }
        /// <summary>
        /// Create readerWriter lock for resource specified
        /// </summary>
        /// <param name="resourceName">Resource name to make lock</param>
        public ReaderWriterResourceLock(string resourceName)
        {
            // Backslashes are removed so that "Global\" stays the only namespace prefix in the
            // kernel object name.
            real_name = resourceName.Replace(@"\", string.Empty);
            InitializeReaderWriterLock();
        }
        /// <summary>
        /// Create readerWriter lock with default resource name
        /// </summary>
        /// <param name="maxReaders">Number of readers that be able to operate with the same resource simultaneously</param>
        public ReaderWriterResourceLock(int maxReaders)
        {
            // maxReaders must be positive or the Semaphore constructor throws. It only takes
            // effect in the process that creates the semaphore; one that opens an existing
            // semaphore inherits the creator's count.
            _maxReaders = maxReaders;
            InitializeReaderWriterLock();
        }
        /// <summary>
        /// Create readerWriter lock for resource specified
        /// </summary>
        /// <param name="resourceName">Resource name to make lock</param>
        /// <param name="maxReaders">Number of readers that be able to operate with the same resource simultaneously</param>
        public ReaderWriterResourceLock(string resourceName, int maxReaders)
        {
            _maxReaders = maxReaders;
            real_name = resourceName.Replace(@"\", string.Empty);
            InitializeReaderWriterLock();
        }
        #endregion
        #region Common functions
        /// <summary>
        /// Create readerWriter lock
        /// </summary>
        private void InitializeReaderWriterLock()
        {
            // 1. We need to see if the semaphores that we neew to control our locking
            // already exist.  When programming with names in win32, if you need a unique
            // resource that spans more than one process, you can create in in the "global namespace"
            // - i.e. on a computer wide level.  Since its possible for me to make multiple instantiations
            // of this class to lock over multiple resources, I need a way to give each sempahore what
            // will essentially be a "global name"
            string readSemaporeName = GetReadSemoaphoreName();
            try
            {
                // test to see if a sempahore by this name exists.
                // We expect an exception to be thrown if this semaphore doesn't exist.  The reason for using
                // SemaphoreOpen instead of SemaphoreCreate is to prevent a race condition where
                // two processess simutanously determine that a semaphore has to be created, when not just
                // one of them but both of them would create one, which wouldn't really be desirable
                m_readSemaphore = Semaphore.OpenExisting(readSemaporeName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                m_readSemaphore = new Semaphore(_maxReaders, _maxReaders, readSemaporeName);
                // Everyone gets full control so processes running under other accounts can open
                // the same semaphore.
                m_readSemaphore.SetAccessControl(GetSemaphoreAccess());
            }

            string writeSemaporeName = GetWriteSemaphoreName();
            try
            {
                // test to see if a sempahore by this name exists.
                // We expect an exception to be thrown if this semaphore doesn't exist.  The reason for using
                // SemaphoreOpen instead of SemaphoreCreate is to prevent a race condition where
                // two processess simutanously determine that a semaphore has to be created, when not just
                // one of them but both of them would create one, which wouldn't really be desirable
                m_writeSemaphore = Semaphore.OpenExisting(writeSemaporeName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                m_writeSemaphore = new Semaphore(_maxWriters, _maxWriters, writeSemaporeName);
                m_writeSemaphore.SetAccessControl(GetSemaphoreAccess());
            }

        }
        public bool IsReadLock
        {
            get { return m_readLock; }
        }
        public bool IsWriteLock
        {
            get { return m_writeLock; }
        }
        #region Common Handling Methods
        /// <summary>
        /// Returns read semaphore's name
        /// </summary>
        /// <returns></returns>
        private string GetReadSemoaphoreName()
        {
            // Names take the form Global\ReadSemaphore_for_<resource>_<guid>; the read and write
            // names differ only by GUID, which keeps them apart.
            string fff = "Global\\{0}_{1}_{2}";
            string namePrefix = @"ReadSemaphore_for";
            return string.Format(fff, namePrefix, real_name, m_semaphorePrefix);
        }
        /// <summary>
        /// Returns write semaphore name
        /// </summary>
        /// <returns></returns>
        private string GetWriteSemaphoreName()
        {
            string fff = "Global\\{0}_{1}_{2}";
            string namePrefix = @"ReadSemaphore_for";
            return string.Format(fff, namePrefix, real_name, m_writeSemaphorePrefix);
        }
        /// <summary>
        /// Returns userrights to access read write semaphore
        /// </summary>
        /// <returns></returns>
        private SemaphoreAccessRule GetSemaphoreRule()
        {
            return new SemaphoreAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), SemaphoreRights.FullControl, AccessControlType.Allow);
        }
        /// <summary>
        /// Returns the security settings to access read write semaphore
        /// </summary>
        /// <returns></returns>
        private SemaphoreSecurity GetSemaphoreAccess()
        {
            SemaphoreSecurity semaphoreSecurity = new SemaphoreSecurity();
            semaphoreSecurity.AddAccessRule(GetSemaphoreRule());
            return semaphoreSecurity;
        }
        #endregion
        #region lock functions 
        //------------------------------------------
        private int ReleaseDespiteEx(Semaphore s, int timeout)
        {
            int returnVal = -1;
            // Returns the count before release after a successful wait and release, or -1 on
            // timeout.
            bool bRet = s.WaitOne(timeout, false);
            if (bRet == false) 
                return returnVal;
            returnVal = s.Release();
            return returnVal;
        }
        private bool WaitDespiteEx(Semaphore s, int timeout)
        {
            // Passing false for exitContext keeps the wait inside the current synchronization
            // context.
            return s.WaitOne(timeout, false);
        }
        #endregion
        #endregion
        #region LockFunctions

        #region Entering locks

        /// <summary>
        /// This function will block until a read lock has been entered.
        /// </summary>
        public void EnterReadLock()
        {
            // The flag is set before waiting, so a second entry on this instance throws instead of
            // taking a second slot.
            if (m_readLock == true)
                throw new Exception("Attenpt to enter read lock twice");
            if (m_writeLock == true)
                throw new Exception("Attenpt to enter read lock in write-lock mode");

            m_readLock = true;

            // Requesting a reader lock is as simple as waiting 
            // on a semaphore.  However, because
            // the exclusion mechanism works by default by which
            // p() operations queue in write queue ( I think I need to double check this!) this
            // by asyncronously waiting on the semaphores and waiting until the all readering operations
            // are complete.
            WaitHandler dni = new WaitHandler(m_readSemaphore.WaitOne);
            // The read slot is waited for on a pool thread while this thread takes the write
            // semaphore, so a reader cannot finish entering while a writer holds it. The write
            // semaphore is handed straight back and acts only as a gate.
            IAsyncResult ar = dni.BeginInvoke(null, null);

            // Wait until there are no write locks.  If none have
            // been requested, I can usually aquire the sempahore.
            // If there is a write lock, the acquiring of the actual read lock
            // blocks until the writer thread is finished.
            m_writeSemaphore.WaitOne();

            // Wait til all readersendReader locks have been released.  Without
            // this, I could allow read access before all
            // previous write engaged operations complete and cause
            // all sorts of bad stuff.
            dni.EndInvoke(ar);
            m_writeSemaphore.Release();
        }

        /// <summary>
        /// This function will attempt to obtain a read lock on our semaphore within the period
        /// indicated by timeout
        /// </summary>
        /// <param name="millisecondsTimeout">Milliseconds to block while attempting to obtain
        /// a read lock.</param>
        /// <returns>True if the lock was obtained, false otherwise</returns>
        public bool TryEnterReadLock(int millisecondsTimeout)
        {
            if (m_readLock == true)
                throw new Exception("Attenpt to enter read lock twice");
            if (m_writeLock == true)
                throw new Exception("Attenpt to enter read lock in write-lock mode");

            // The flag is set early to block reentry and is then overwritten with the real
            // outcome.
            m_readLock = true;

            bool bSemaAcquired = false;

            // Requesting a reader lock is as simple as waiting on a semaphore.  The call to dsi will return true 
            // if the semaphore was reached before the timeout, else it will return false
            TimedWaitHandler dsi = new TimedWaitHandler(WaitDespiteEx);
            IAsyncResult ar = dsi.BeginInvoke(m_readSemaphore, millisecondsTimeout , null, null);

            // Wait until there are no write locks.  If none have been requested, I can usually aquire 
            // the sempahore.  If there is a write lock, the acquiring of the actual read lock
            // blocks until the writer thread is finished.
            if (m_writeSemaphore.WaitOne(millisecondsTimeout, false))
            {
                Trace.TraceInformation("We know that write semaphore is free");//temp string
                try
                {
                    bSemaAcquired = dsi.EndInvoke(ar);
                    Trace.TraceInformation("Ending invosation returned {0}", bSemaAcquired);
                }
                finally
                {
                    m_writeSemaphore.Release();

                }
            }
            else
            {
                Trace.TraceInformation("We know that write semaphore is busy");//temp string
                // We didn't get the write lock before the timeout expired, so we are going to leave
                // this method now.  But before we go, we have to acknowledge that we have an outstanding
                // invocation to dsi so that we can make a call to EndInvoke.  Otherwise the dsi object
                // will not realize it can release itself.
                if (dsi.EndInvoke(ar) == true)
                    m_readSemaphore.Release();
            }

            m_readLock = bSemaAcquired;

            return bSemaAcquired;
        }

        /// <summary>
        /// Attempts to get a read lock within the period of time given.  Same function as above, 
        /// but overloaded to accept a timespan object instead of an int
        /// </summary>
        /// <param name="timeout">A time span representing how long to wait for the lock</param>
        /// <returns></returns>
        public bool TryEnterReadLock(TimeSpan timeout)
        {
            // The cast truncates to whole milliseconds; Timeout.InfiniteTimeSpan gives -1, an
            // infinite wait.
            return TryEnterReadLock((int)timeout.TotalMilliseconds);
        }
        /// <summary>
        /// Attempts to get a write lock within the period of time given.
        /// </summary>
        /// <param name="millisecondsTimeout">Millseconds to wait until we time out</param>
        /// <returns></returns>
        public bool TryEnterWriteLock(int millisecondsTimeout)
        {
            // The same reentry checks apply as for reading, but a write entry is refused while
            // either flag is set.
            if (m_readLock == true)
                throw new Exception("Attenpt to enter read lock twice");
            if (m_writeLock == true)
                throw new Exception("Attenpt to enter read lock in write-lock mode");
            m_writeLock = true;

            bool bSemaAcquired = false;

            /* Aquiring a read moderated write lock is a bit trickier.  Both the read and write 
             * sempahores have to be non-signaled in order for to aquire what is essentially an 
             * "exclusive" read lock.  This asynchronous call will internally use the semaphore 
             * specified in order to do that.  The call will, after making an asynchronous call to 
             * wait on it, will return that internally in an IAsyncResult object throught the
             * BeginInvoke method*/
            TimedWaitHandler dsi = new TimedWaitHandler(WaitDespiteEx);
            IAsyncResult ar = dsi.BeginInvoke(m_writeSemaphore, millisecondsTimeout, null, null);

            /* This method waits on the readSemaphore.  When the semaphore is signaled, or
             * when we time out, this method will return, so I know that at exit from the if loop,
             * I have a lock on both my read and write semaphores, or I tried to but couldn't*/

            if (m_readSemaphore.WaitOne(millisecondsTimeout, false))
            {
                try
                {
                    // If I acquired the ready lock in the previous step, bSemaphoreAcquired will be true
                    // if I didn't, the timeout has been exceeded, so I exit this loop with bSemaphoreAcquired = false
                    bSemaAcquired = dsi.EndInvoke(ar);
                }
                finally
                {
                    /* If we made it here, we were able to see attain the write lock
                     * (see above method for details on how we get the write lock),
                     * so we need to release it.  However, before we release we have
                     * to acknowledge that the function call to SemaphoreOp (which ar contains which contains
                     * the result of which)
                     * is complete.  We call EndInvoke to do it.  dni will return true if the readSemaphore was
                     * obtained, but we don't care because we already known it was obtained*/
                    bool bReleasedReadSema = m_readSemaphore.Release() == MaxReaders - 1;

                    /* There is a small possibility that we didn't acquire the write lock above so we need to make sure
                     * that this function really did successfully aquire the write lock, which would be indicated by the
                     * readReleased lock being true.  This should never happen, but just in an abundance of caution,
                     * I do it here*/
                    if (!bReleasedReadSema)
                        if (bSemaAcquired)
                            m_writeSemaphore.Release();
                    bSemaAcquired &= bReleasedReadSema;
                }
            }
            /* If we couldn't acquire the readSemaphore, we finish up by releasing the writeSemaphore if it 
             * was enaged by our dsi call and waiting EndInvoke to complete*/
            else if (dsi.EndInvoke(ar))
                m_writeSemaphore.Release();
            

            /* Done. Set the m_writeLock member so I know to release the locks later in ExitWriteLock()*/
            m_writeLock = bSemaAcquired;

            return bSemaAcquired;
        }


        /// <summary>
        /// Attempts to get a read lock, and moderat all subsequent write locks as long as this object
        /// has been instantiated.  This is an overloaded version of the above method that takes the timeout
        /// value as a TimeSpan object instead of an int.
        /// </summary>
        /// <param name="timeout">A TimeSpan object to represent the amount of time to wait to obtain the lock</param>
        /// <returns>True on success, false otherwise, in that case a reader iteration is still ongoing or requested</returns>
        public bool TryEnterWriteLock(TimeSpan timeout)
        {
            return TryEnterWriteLock((int)timeout.TotalMilliseconds);
        }
        #endregion

        #region Exiting Locks

        public void ExitReadLock()
        {
            if (m_readLock == false)
                // I didn't have a lock, so I can't release one
                throw new Exception("Attempt to exit read lock when no read lock is owned");
            try
            {
                // See comments in TryEnterReadLock for an explanation as to how I get read locks
                // to clean up here
                m_readSemaphore.Release();
            }
            finally
            {
                // I no longer have a lock - note that I do this after all exception prone operations
                // that way, the worst pitfall I fall into if an exception is thrown is that
                // the reader/writer lock becomes completely disrupted and unusable, instead
                // of disrupted and indeterminate behaviour.
                m_readLock = false;
            }
        }


        public void ExitWriteLock()
        {
            if (m_writeLock == false)
                // If there is no write lock active, obviously I can't release it, so excitating with
                // an exception to inform calling code
                throw new Exception("Attempt to exit write lock when no write lock is owned");
            try
            {
                m_writeSemaphore.Release();
            }
            finally
            {
                // See comments in ExitReadLock() for details
                m_writeLock = false;
            }
        }

        #endregion

        #region propertyes
        public string ResourceName
        {
            get { return real_name; }
        }

        public int MaxReaders
        {
            get { return _maxReaders; }
        }

        public int MaxWriters
        {
            get { return _maxWriters; }
        }
        #endregion
        #endregion

        #region Clean Up

        public void Dispose()
        {
            // allows us to make multiple dispose calls
            // without an exception
            if (!disposed)
            {
                // Close only drops this handle; the named semaphore lives on while any other
                // process holds one, and a lock still held is not released.
                m_readSemaphore.Close();
                m_writeSemaphore.Close();
            }
            else
                return;
            disposed = true;
        }

        #endregion
    }
}
