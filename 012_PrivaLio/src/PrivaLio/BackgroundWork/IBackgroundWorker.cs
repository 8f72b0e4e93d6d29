using System;
using System.Windows.Forms;

namespace PrivaLio.BackgroundWork
{
  /// <summary>
  /// Runs a long operation, optionally under a wait window.
  /// </summary>
  public interface IBackgroundWorker<T>
  {
    void ShowWaitProgress(string title, string statusText, IWin32Window owner);

    void DoWork(Action<T> waitCallback, T state);
  }
}
