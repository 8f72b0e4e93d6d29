#define TRACE

using System;
using System.Threading;
using System.Windows.Forms;
using PrivaLio.BackgroundWork;

internal partial class AsyncWorker<T0> : IAsyncWorker<T0> {
    /// <summary>
    /// Clears the last exception and sets the flag before queuing, so state from an earlier run
    /// never leaks into this one's callbacks.
    /// </summary>
    public void DoWork(Action<T0> work, T0 arg) {
        MarkCompleted();
        RunAsync(work, arg);
    }

    public event WorkHandler<T0> SuccessEvent;
    public event WorkHandler<T0> FailedEvent;

    /// <summary>
    /// Performs the actual scheduling and execution of the work
    /// </summary>
    /// <param name="work">The operation to perform on a worker thread.</param>
    /// <param name="argument">An argument to pass into the work delegate</param>
    protected virtual void RunAsync(Action<T0> work, T0 argument) {
        // Captures the caller's SynchronizationContext here, on the calling thread; on the UI
        // thread this is what later routes results back to it. If there is no current context a
        // default context is used, which posts callbacks to the thread pool.
        var newItem = new WorkContext<AsyncWorker<T0>, T0>(this, work, argument, SynchronizationContext.Current ?? new SynchronizationContext());
        // The work item is also passed as the state object, but the delegate ignores it and uses
        // the closed-over variable.
        System.Threading.ThreadPool.QueueUserWorkItem(delegate { InternalExecuteWork(newItem); }, newItem);
    }


    /// <summary>
    /// Runs on the worker thread; only the callback body runs on the captured context, so handlers
    /// of SuccessEvent execute there.
    /// </summary>
    protected virtual void PostSuccess(WorkContext<AsyncWorker<T0>, T0> workerOp) {
        SendOrPostCallback servicesCallback = delegate {
            System.Diagnostics.Trace.TraceInformation(string.Format("Success Callback Published From Thread id = {0}", System.Threading.Thread.CurrentThread.ManagedThreadId));
            // OnWorkCompleted runs before the event is raised, so a subclass sees completion
            // before subscribers do.
            OnWorkCompleted();
            RaiseAsyncWorkSuccess(workerOp.GetArgument());
        };
        workerOp.GetSyncContext().Post(servicesCallback, workerOp.GetArgument());
    }

    /// <summary>
    /// Records the exception on the target context before raising FailedEvent, so handlers can read
    /// it through GetException.
    /// </summary>
    protected virtual void PostFailure(WorkContext<AsyncWorker<T0>, T0> workerOp, Exception exception) {
        SendOrPostCallback servicesCallback = delegate {
            RecordException(exception);
            OnWorkCompleted();
            RaiseAsyncWorkFailed(workerOp.GetArgument(), exception);
        };
        workerOp.GetSyncContext().Post(servicesCallback, workerOp.GetArgument());
    }

    protected virtual void OnWorkCompleted() {
    }

    protected void RecordException(Exception ex) {
        SetLastException(ex);
    }

    protected bool HasException() {
        return _workFailedException != null;
    }

    /// <summary>
    /// Rethrows the given exception.
    /// </summary>
    protected void ThrowException(Exception ex) {
        throw ex;
    }

    /// <summary>
    /// Sets the pending flag and clears the captured exception.
    /// </summary>
    protected void MarkCompleted() {
        SetPendingFlag(true);
        SetLastException(null);
    }

    protected Exception GetException() {
        return _workFailedException;
    }

    protected void SetLastException(Exception ex) {
        _workFailedException = ex;
    }

    /// <summary>
    /// Returns the inverse of the flag that DoWork sets to true and the worker clears once the delegate has
    /// returned or thrown.
    /// </summary>
    protected bool IsFinished() {
        return !_cancellationPending;
    }

    #region work failed exception
    /// <summary>
    /// Stores the captured exception that occurred on the worker thread.
    /// </summary>
    private Exception _workFailedException;
    #endregion

    #region work scheduling/executing
    /// <summary>
    /// Volatile because it is written on the worker thread and read from others.
    /// </summary>
    private volatile bool _cancellationPending;

    private void SetPendingFlag(bool value) {
        this._cancellationPending = value;
    }

    private static void ValidateInputWork(WorkContext<AsyncWorker<T0>, T0> workItem) {
        if (workItem == null)
            throw new ArgumentException();
    }

    /// <summary>
    /// Any exception from the work delegate is turned into a failure post instead of escaping onto
    /// the thread pool, where an unhandled exception would end the process.
    /// </summary>
    private static void InternalExecuteWork(WorkContext<AsyncWorker<T0>, T0> workItem) {
        ValidateInputWork(workItem);
        try {
            workItem.GetWork()(workItem.GetArgument());
            // Sits inside the try, so an exception thrown while posting success is reported as a
            // failure of the work.
            workItem.GetOwner().NotifyCompleteWork(workItem);
        }
        catch (Exception e) {
            workItem.GetOwner().NotifyFailedWork(workItem, e);
        }
    }

    private void RaiseAsyncWorkSuccess(T0 argument) {
        if (SuccessEvent != null)
            SuccessEvent(this, new BackgroundWorkerEventArg<T0>(argument));
    }

    private void RaiseAsyncWorkFailed(T0 argument, Exception exception) {
        if (FailedEvent != null)
            FailedEvent(this, new BackgroundWorkerEventArg<T0>(argument, exception));
    }

    /// <summary>
    /// The work item parameter is not used; only the shared flag is reset.
    /// </summary>
    private void ResetCancelFlag(WorkContext<AsyncWorker<T0>, T0> workItem) {
        SetPendingFlag(false);
    }

    private void NotifyCompleteWork(WorkContext<AsyncWorker<T0>, T0> workItem) {
        ResetCancelFlag(workItem);
        PostSuccess(workItem);
    }

    private void NotifyFailedWork(WorkContext<AsyncWorker<T0>, T0> workItem, Exception exception) {
        ResetCancelFlag(workItem);
        PostFailure(workItem, exception);
    }
    #endregion

    protected sealed partial class WorkContext<T1, T2> where T1 : AsyncWorker<T2> {
        public T1 GetOwner() {
            return worker;
        }

        private void SetOwner(T1 value) {
            worker = value;
        }
        private T1 worker;

        public Action<T2> GetWork() {
            return work;
        }

        private void SetWork(Action<T2> value) {
            work = value;
        }
        private Action<T2> work;

        public T2 GetArgument() {
            return argument;
        }

        private void SetArgument(T2 value) {
            argument = value;
        }
        private T2 argument;

        public SynchronizationContext GetSyncContext() {
            return capturedContext;
        }

        private void SetSyncContext(SynchronizationContext value) {
            capturedContext = value;
        }
        private SynchronizationContext capturedContext;
    }
}
