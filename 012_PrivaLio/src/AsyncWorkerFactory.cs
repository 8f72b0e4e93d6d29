/*
 * Builds background workers: either a plain one, or one tied to an owner window that shows a
 * message and caption.
 */
using System.Windows.Forms;
using PrivaLio.BackgroundWork;

internal static class AsyncWorkerFactory
{
    public static IAsyncWorker<T> Create<T>()
    {
        return new AsyncWorker<T>();
    }

    public static IAsyncWorker<T> CreateForWindow<T>(string message, string caption, IWin32Window owner)
    {
        return new WindowedAsyncWorker<T>(message, caption, owner);
    }
}
