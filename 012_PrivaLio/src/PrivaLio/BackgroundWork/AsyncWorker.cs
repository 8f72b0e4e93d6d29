/*
 * Runs an action on a thread-pool thread and reports the outcome on the SynchronizationContext
 * captured when the work was started. DoWork clears any stored exception, and InternalDoWork packs
 * the owner, action, state and context into one WaitCallbackData before queueing the static
 * WaitCallback. WaitCallback runs the action and then calls WorkSucceeded or, if anything throws,
 * WorkFailed on the owner. Both post back to the captured context, where WorkCompleted runs before
 * SuccessEvent or FailedEvent is raised; on failure the exception is saved first so that
 * subclasses can inspect it. Handlers are added and removed with lock-free compare-exchange loops,
 * so subscribing from any thread is allowed.
 */
namespace PrivaLio.BackgroundWork
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    internal class AsyncWorker<T> : IAsyncWorker<T>
    {
        #region Fields
        // Специальный объект, хранящий данные для ThreadPool.QueueUserWorkItem
        protected class WaitCallbackData<AsyncWorkerType, StateType> where AsyncWorkerType : AsyncWorker<StateType>
        {
            private Action<StateType> _WaitCallback;

            private StateType _State;

            private SynchronizationContext _SyncContext;

            private AsyncWorkerType _Owner;

            /// <summary>
            /// The static WaitCallback has no instance, so this object carries everything it needs;
            /// Owner routes the outcome back to the worker that started the work.
            /// </summary>
            public WaitCallbackData( AsyncWorkerType owner, Action<StateType> waitCallback, StateType state, SynchronizationContext syncContext ) 
            {
                Owner = owner;
                WaitCallback = waitCallback;
                State = state;
                SyncContext = syncContext;
            }

            public AsyncWorkerType Owner
            {
                get { return _Owner; }
                private set { _Owner = value; }
            }

            public Action<StateType> WaitCallback
            {
                get { return _WaitCallback; }
                private set { _WaitCallback = value; }
            }

            public StateType State
            {
                get { return _State; }
                private set { _State = value; }
            }

            public SynchronizationContext SyncContext
            {
                get { return _SyncContext; }
                private set { _SyncContext = value; }
            }

        }

        /// <summary>
        /// Backing delegate for SuccessEvent; it is null when no handlers are attached and is only
        /// replaced atomically by the event accessors.
        /// </summary>
        private WorkHandler<T> _SuccessEvent;

        private WorkHandler<T> _FailedEvent;

        /// <summary>
        /// Set when a failure is posted back and cleared by Reset at the start of each DoWork;
        /// subclasses reach it through BackgroundWorkerException.
        /// </summary>
        private Exception _BackgroundWorkerException = null;
        #endregion

        #region конструкторы
        public AsyncWorker()
        {
        }
        #endregion

        #region реализация IAsyncWorker

        #region события
        public event WorkHandler<T> SuccessEvent
        {
            add
            {
                WorkHandler<T> existingDelegate;
                // Reads the current delegate and builds the combined one. CompareExchange stores
                // it only if the field still holds what was read; if another thread changed it in
                // between, the loop retries with the new value so that no subscription is lost.
                do
                {
                    existingDelegate = _SuccessEvent;
                    WorkHandler<T> combinedDelegate = 
                        (WorkHandler<T>)Delegate.Combine(existingDelegate, value);
                    if (existingDelegate == 
                        Interlocked.CompareExchange<WorkHandler<T>>( ref _SuccessEvent, combinedDelegate, existingDelegate ))
                    {
                        break;
                    }
                } while (true);
            }

            remove
            {
                WorkHandler<T> existingDelegate;
                // Same retry loop as add, using Delegate.Remove; removing a handler that was never
                // added leaves the invocation list unchanged.
                do
                {
                    existingDelegate = _SuccessEvent;
                    WorkHandler<T> combinedDelegate =
                        (WorkHandler<T>)Delegate.Remove(existingDelegate, value);
                    if (existingDelegate ==
                        Interlocked.CompareExchange<WorkHandler<T>>(ref _SuccessEvent, combinedDelegate, existingDelegate))
                    {
                        break;
                    }
                } while (true);
            }
        }

        public event WorkHandler<T> FailedEvent
        {
            add
            {
                WorkHandler<T> existingDelegate;
                // Same compare-exchange pattern as SuccessEvent, applied to _FailedEvent.
                do
                {
                    existingDelegate = _FailedEvent;
                    WorkHandler<T> combinedDelegate =
                        (WorkHandler<T>)Delegate.Combine(existingDelegate, value);
                    if (existingDelegate == 
                        Interlocked.CompareExchange<WorkHandler<T>>(ref _FailedEvent, combinedDelegate, existingDelegate))
                    {
                        break;
                    }
                } while (true);
            }

            remove
            {
                WorkHandler<T> existingDelegate;
                do
                {
                    existingDelegate = _FailedEvent;
                    WorkHandler<T> combinedDelegate =
                        (WorkHandler<T>)Delegate.Remove(existingDelegate, value);
                    if (existingDelegate ==
                        Interlocked.CompareExchange<WorkHandler<T>>(ref _FailedEvent, combinedDelegate, existingDelegate))
                    {
                        break;
                    }
                } while (true);

            }
        }
        #endregion

        #region методы

        public void DoWork( Action<T> waitCallback, T state )
        {
            // Clearing the exception first stops a failure from an earlier run from being seen as
            // belonging to this one.
            Reset();
            InternalDoWork( waitCallback, state );
        }

        #endregion

        #endregion


        #region protected

        #region реализация IAsyncWorker

        #region методы

        protected virtual void InternalDoWork( Action<T> waitCallback, T state )
        {
            // Captures SynchronizationContext.Current here on the caller's thread; called from a
            // thread with no context, a default context is used and results are posted to the pool.
            WaitCallbackData<AsyncWorker<T>, T> waitCallbackData =
                new WaitCallbackData<AsyncWorker<T>, T>( this, waitCallback, state, SynchronizationContext.Current ?? new SynchronizationContext() );

            // The lambda ignores uncastState and uses the captured waitCallbackData directly.
            ThreadPool.QueueUserWorkItem( (uncastState) =>
                {
                    WaitCallback( waitCallbackData );
                }, waitCallbackData );
        }

        protected virtual void WorkSucceeded( WaitCallbackData<AsyncWorker<T>, T> waitCallbackData )
        {
            // Post is asynchronous: WorkCompleted and the event run later on the captured context,
            // not on the pool thread that finished the work.
            waitCallbackData.SyncContext.Post( (state) =>
                {
                    WorkCompleted();
                    RaiseSuccessEvent( waitCallbackData.State );
                }, waitCallbackData.State );
        }

        protected virtual void WorkFailed(WaitCallbackData<AsyncWorker<T>, T> waitCallbackData, Exception exc)
        {
            // The order matters: the exception is saved before WorkCompleted, so code that runs
            // after a subclass closes its dialog there already sees it; FailedEvent is raised
            // last.
            waitCallbackData.SyncContext.Post( (state) =>
                {
                    SaveBackgroundWorkerException(exc);
                    WorkCompleted();
                    RaiseFailedEvent( waitCallbackData.State, exc );
                }, waitCallbackData.State );
        }

        /// <summary>
        /// Hook for subclasses; it runs on the captured context before either event is raised.
        /// </summary>
        protected virtual void WorkCompleted()
        {
        }

        protected void SaveBackgroundWorkerException( Exception exc )
        {
            BackgroundWorkerException = exc;
        }

        /// <summary>
        /// True from the moment a posted failure is saved until the next Reset.
        /// </summary>
        protected bool IsBackgroundWorkerExceptionOccured()
        {
            if ( _BackgroundWorkerException == null )
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        protected void ReThrowException( Exception exc )
        {
            // Throwing the caught object again replaces its stack trace with this throw point.
            throw exc;
        }

        protected void Reset()
        {
            BackgroundWorkerException = null;
        }
        #endregion

        #region свойства
        protected Exception BackgroundWorkerException
        {
            get
            {
                return _BackgroundWorkerException;
            }
            set
            {
                _BackgroundWorkerException = value;
            }
        }
        #endregion

        #region статика
        private static void CheckWaitCallbackData(WaitCallbackData<AsyncWorker<T>, T> waitCallbackData)
        {
            if (waitCallbackData == null)
            {
                // The only null case; the exception carries no message or parameter name.
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Runs on the pool thread. The try covers WorkSucceeded too, so if posting the success
        /// throws, WorkFailed is called instead.
        /// </summary>
        private static void WaitCallback(WaitCallbackData<AsyncWorker<T>, T> waitCallbackData)
        {
            CheckWaitCallbackData(waitCallbackData);

            // Вызываем в worker-е Action
            try
            {
                waitCallbackData.WaitCallback(waitCallbackData.State);
                waitCallbackData.Owner.WorkSucceeded(waitCallbackData);
            }
            catch (Exception ex)
            {
                waitCallbackData.Owner.WorkFailed(waitCallbackData, ex);
            }
        }
        #endregion
        #endregion
        #endregion

        #region private

        #region методы
        private void RaiseSuccessEvent(T state)
        {
            if ( _SuccessEvent != null )
            {
                // The sender is this worker, and the args carry the state passed to DoWork.
                _SuccessEvent(this, new BackgroundWorkerEventArg<T>(state) );
            }
        }

        private void RaiseFailedEvent(T state, Exception exc)
        {
            if ( _FailedEvent != null )
            {
                // The args carry both the original state and the exception thrown by the action.
                _FailedEvent( this, new BackgroundWorkerEventArg<T>(state, exc) );
            }
        }
        #endregion
        #endregion
    }
}
