/*
 * Contract for running an action with a state value in the background and reporting success or
 * failure through events.
 */
namespace PrivaLio.BackgroundWork
{
    using System;
    using System.Windows.Forms;

    #region внешний интерфейс
    internal interface IAsyncWorker<StateType>
    {
        event WorkHandler<StateType> SuccessEvent;

        event WorkHandler<StateType> FailedEvent;

        void DoWork(Action<StateType> waitCallback, StateType state);
    }
    #endregion
}
