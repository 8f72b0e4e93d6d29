using System;

namespace PrivaLio.BackgroundWork
{
  /// <summary>
  ///  Event argument for event handler Failed and Success of BackgroundWork.
  /// </summary>
  public class BackgroundWorkerEventArg<T> : EventArgs
  {
    public BackgroundWorkerEventArg(T eventArg)
    {
      this.SetEventArg(eventArg);
    }

    public BackgroundWorkerEventArg(T eventArg, Exception exception)
    {
      this.SetEventArg(eventArg);
      this.SetException(exception);
    }

    private T eventArg;

    /// <summary>
    /// Gets event argument.
    /// </summary>
    public T EventArg
    {
      get
      {
        return this.eventArg;
      }
    }

    /// <summary>
    /// The setters are private, so only this class can assign the value and the exception.
    /// </summary>
    private void SetEventArg(T value)
    {
      this.eventArg = value;
    }

    private Exception exception;

    /// <summary>
    /// Gets exception if Failed event occured.
    /// </summary>
    public Exception Exception
    {
      get
      {
        return this.exception;
      }
    }

    /// <summary>
    /// Holds the error only for a Failed event; otherwise it stays null.
    /// </summary>
    private void SetException(Exception value)
    {
      this.exception = value;
    }
  }
}
