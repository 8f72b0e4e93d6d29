/*
 * Wraps a lazily created IAsyncWorker so callers can attach success and failure handlers to this
 * object, and can choose before the first run whether a wait dialog is shown. ShowWaitProgress
 * only records the title, status text and owner. The inner worker is built on first access to
 * AsyncWorker, through the window factory if the wait flag is set, and is then cached for the
 * object's lifetime. DoWork copies the current handler chains onto that worker, first detaching
 * the chains it attached last time, and then starts the work.
 */
using System.Windows.Forms;

namespace PrivaLio.BackgroundWork
{
  /// <summary>
  /// Long operation worker.
  /// </summary>
  public class LongOperationWorker<T> : IAsyncWorker<T>, IBackgroundWorker<T>
  {
    public LongOperationWorker()
    {
    }

    /// <summary>
    /// Takes effect only if called before the first DoWork, because the inner worker is created
    /// once and reads these settings only at that moment.
    /// </summary>
    public void ShowWaitProgress(string title, string statusText, IWin32Window owner)
    {
      this.SetTitle(title);
      this.SetStatusText(statusText);
      this.SetOwner(owner);
      this.IsNeedWaitProgress(true);
    }

    /// <summary>
    /// Does work.
    /// </summary>
    public void DoWork(System.Action<T> waitCallback, T state)
    {
      // Attaches the handlers present at this moment. Calling DoWork again replaces the handlers
      // attached earlier on the same cached worker.
      this.SubscribeAsyncWorkerEvents();
      AsyncWorker.DoWork(waitCallback, state);
    }

    /// <summary>
    /// The subscribed fields hold exactly the delegates attached last time. The -= lines therefore
    /// remove that earlier chain even if handlers were added to or removed from this object since
    /// then.
    /// </summary>
    public void SubscribeAsyncWorkerEvents()
    {
      this.AsyncWorker.SuccessEvent -= this.subscribedSuccessEvent;
      this.AsyncWorker.FailedEvent -= this.subscribedFailedEvent;
      this.subscribedSuccessEvent = this.successEvent;
      this.subscribedFailedEvent = this.failedEvent;
      if (this.successEvent != null)
        this.AsyncWorker.SuccessEvent += this.successEvent;
      if (this.failedEvent != null)
        this.AsyncWorker.FailedEvent += this.failedEvent;
    }

    /// <summary>
    /// Success event on main thread.
    /// </summary>
    public event WorkHandler<T> SuccessEvent
    {
      // Lock-free add: builds the combined chain from a snapshot and publishes it only if
      // successEvent still holds that snapshot. If another thread changed the field in the
      // meantime, CompareExchange returns the newer value and the loop retries with it.
      add
      {
        WorkHandler<T> eventHandler = this.successEvent;
        WorkHandler<T> eventHandlerSaved;
        do
        {
          eventHandlerSaved = eventHandler;
          eventHandler = (WorkHandler<T>)System.Delegate.Combine(eventHandlerSaved, value);
          eventHandler = System.Threading.Interlocked.CompareExchange(ref this.successEvent, eventHandler, eventHandlerSaved);
        } while (eventHandler != eventHandlerSaved);
      }
      // Same compare-and-swap loop as add. Delegate.Remove drops the last matching occurrence and
      // leaves the chain unchanged if value is not in it.
      remove
      {
        WorkHandler<T> eventHandler = this.successEvent;
        WorkHandler<T> eventHandlerSaved;
        do
        {
          eventHandlerSaved = eventHandler;
          eventHandler = (WorkHandler<T>)System.Delegate.Remove(eventHandlerSaved, value);
          eventHandler = System.Threading.Interlocked.CompareExchange(ref this.successEvent, eventHandler, eventHandlerSaved);
        } while (eventHandler != eventHandlerSaved);
      }
    }

    /// <summary>
    /// Failed event on main thread.
    /// </summary>
    public event WorkHandler<T> FailedEvent
    {
      // Same retry loop as SuccessEvent, applied to failedEvent.
      add
      {
        WorkHandler<T> eventHandler = this.failedEvent;
        WorkHandler<T> eventHandlerSaved;
        do
        {
          eventHandlerSaved = eventHandler;
          eventHandler = (WorkHandler<T>)System.Delegate.Combine(eventHandlerSaved, value);
          eventHandler = System.Threading.Interlocked.CompareExchange(ref this.failedEvent, eventHandler, eventHandlerSaved);
        } while (eventHandler != eventHandlerSaved);
      }
      remove
      {
        WorkHandler<T> eventHandler = this.failedEvent;
        WorkHandler<T> eventHandlerSaved;
        do
        {
          eventHandlerSaved = eventHandler;
          eventHandler = (WorkHandler<T>)System.Delegate.Remove(eventHandlerSaved, value);
          eventHandler = System.Threading.Interlocked.CompareExchange(ref this.failedEvent, eventHandler, eventHandlerSaved);
        } while (eventHandler != eventHandlerSaved);
      }
    }

    /// <summary>
    /// Chains collected on this object. They reach the inner worker only when DoWork calls
    /// SubscribeAsyncWorkerEvents.
    /// </summary>
    private WorkHandler<T> successEvent;
    private WorkHandler<T> failedEvent;
    /// <summary>
    /// Chains last attached to the inner worker, kept so the next subscription can detach them.
    /// </summary>
    private WorkHandler<T> subscribedSuccessEvent;
    private WorkHandler<T> subscribedFailedEvent;

    private IAsyncWorker<T> asyncWorker;

    /// <summary>
    /// The first access decides which kind of worker is made, and every later access returns that
    /// same instance.
    /// </summary>
    private IAsyncWorker<T> AsyncWorker
    {
      get
      {
        if (this.asyncWorker != null)
          return this.asyncWorker;
        this.asyncWorker = this.GetAsyncWorker();
        return this.asyncWorker;
      }
    }

    /// <summary>
    /// Uses the window factory with the stored title, status text and owner when ShowWaitProgress
    /// has set the flag, and the plain factory otherwise.
    /// </summary>
    private IAsyncWorker<T> GetAsyncWorker()
    {
      if (this.isNeedWaitProgress)
        return AsyncWorkerFactory.CreateForWindow<T>(
          this.GetTitle(), this.GetStatusText(), this.GetOwner());
      return AsyncWorkerFactory.Create<T>();
    }

    private string title = string.Empty;

    private string GetTitle()
    {
      return this.title;
    }

    private void SetTitle(string title)
    {
      this.title = title;
    }

    private string statusText = string.Empty;

    private string GetStatusText()
    {
      return this.statusText;
    }

    private void SetStatusText(string statusText)
    {
      this.statusText = statusText;
    }

    private IWin32Window owner;

    private IWin32Window GetOwner()
    {
      return this.owner;
    }

    private void SetOwner(IWin32Window owner)
    {
      this.owner = owner;
    }

    private bool isNeedWaitProgress;

    private void IsNeedWaitProgress(bool value)
    {
      this.isNeedWaitProgress = value;
    }

    private bool IsNeedWaitProgress()
    {
      return this.isNeedWaitProgress;
    }
  }
}
