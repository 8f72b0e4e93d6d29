namespace PrivaLio.BackgroundWork
{
    using System.Windows.Forms;

    // Вспомогательный метод класс, для работы с классами, реализующими
    // IAsyncWorker
    internal static class AsyncWorkerFactory
    {
        // создаем класс, который в отдельном потоке выполняет waitCallback, а по
        // завершении работы сбрасывает управление в текущий поток
        public static IAsyncWorker<T> Create<T>()
        {
            // Plain worker with no UI; the result comes back on the caller's context.
            return new AsyncWorker<T>();
        }

        // создаем класс, который в отдельном потоке выполняет waitCallback, усе
        // время работы этого waitCallback-а показывает диалог ожидания, закрывает, 
        // если waitCallback вызвал исключение или после завершения - когда 
        // работа успешно закончена и сбрасывает управление в текущий поток
        public static IAsyncWorker<T> Create<T>(string title, string statusText, IWin32Window owner)
        {
            // Worker with a wait dialog; DoWork blocks the caller until the work ends and throws
            // if the work failed.
            return new ShowWaitProgressAsyncWorker<T>(title, statusText, owner);
        }

        // Same worker with a wait dialog, for LongOperationWorker.
        public static IAsyncWorker<T> CreateForWindow<T>(string title, string statusText, IWin32Window owner)
        {
            return Create<T>(title, statusText, owner);
        }
    }
}
