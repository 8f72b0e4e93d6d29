/*
 * Extends the background worker with a wait dialog. After queueing the work it shows the dialog
 * from the caller's thread, and the completion posted back to that context hides it. A failure
 * only saves the exception and hides the dialog, without raising FailedEvent. When showing the
 * dialog returns, a saved exception is rethrown to the code that called DoWork.
 */
namespace PrivaLio.BackgroundWork
{
    using System;
    using System.Windows.Forms;

    // Специальный класс треддера, который до выполнения работы
    // открывает диалог ожидания, а по завершении (успешном или нет)
    // закрывает это диалог
    internal class ShowWaitProgressAsyncWorker<T> : AsyncWorker<T>
    {
        #region Fields
        private IWaitProgress _WaitProgress = null;
        #endregion

        #region конструкторы
        public ShowWaitProgressAsyncWorker( string title, string statusText, IWin32Window owner )
        {
            // The first access to WaitProgress creates the dialog, so it is created here on the
            // constructing thread.
            WaitProgress.Title = title;
            WaitProgress.StatusText = statusText;
            WaitProgress.Owner = owner;
        }
        #endregion

        #region protected
        #region методы
        protected override void InternalDoWork( Action<T> waitCallback, T state )
        {
            // The base call captures the context and queues the work before the dialog is shown.
            base.InternalDoWork( waitCallback, state );

            // входим в модальное окно ожидания не сразу, а после того,
            // как вернем управление
            ShowWaitProgressDialog();
        }

        protected override void WorkCompleted()
        {
            CloseWaitDialog();
        }

        protected override void WorkSucceeded( WaitCallbackData<AsyncWorker<T>, T> waitCallbackData )
        {
            base.WorkSucceeded( waitCallbackData );
        }

        /// <summary>
        /// This replaces the base behaviour and never raises FailedEvent; the failure reaches the
        /// caller instead as the exception rethrown in ShowWaitProgressDialog.
        /// </summary>
        protected override void WorkFailed( WaitCallbackData<AsyncWorker<T>, T> waitCallbackData, Exception exc )
        {
            waitCallbackData.SyncContext.Post( (state) =>
            {
                SaveBackgroundWorkerException( exc );
                WorkCompleted();
            }, waitCallbackData.State );
        }
        #endregion
        #endregion

        #region private
        #region методы
        // показываем диалог ожидания выполнения
        private void ShowWaitProgressDialog()
        {
            ShowWaitDialog();

            // This only finds an exception if the failure callback has already run by the time
            // Show returns; the exception is then thrown on the thread that called DoWork.
            if ( IsBackgroundWorkerExceptionOccured() )
            {
                ReThrowException( BackgroundWorkerException );
            }
        }

        private void ShowWaitDialog()
        {
            WaitProgress.Show();
        }

        private void CloseWaitDialog()
        {
            WaitProgress.Hide();
        }
        #endregion

        #region свойства
        private IWaitProgress WaitProgress
        {
            get
            {
                // The dialog is created on first use and then reused for every later show and hide
                // on this worker.
                if (_WaitProgress == null)
                {
                    _WaitProgress = CreateWaitProgress();
                    return _WaitProgress;
                }
                else return _WaitProgress;
            }
        }
        #endregion

        private IWaitProgress CreateWaitProgress()
        {
            return new WaitProgressDialog();
        }
        #endregion
    }
}
