/*
 * Controls one Windows service on a given machine through a ServiceController created once in the
 * constructor. Stopping and starting first refresh the controller and wait out any continue, pause
 * or stop transition. They then issue the command and wait up to three minutes for the target
 * status. Uninstall stops the service and closes the controller before passing the machine and
 * service names to ServiceManager.
 */
namespace PrivaLio.AgentsHelper
{
    using System;
    using System.ServiceProcess;
    using System.Threading;

    public class ServiceHelper
    {
        private string mMachine;
        private string mServiceName;
        private ServiceController mServiceController;

        public ServiceHelper(string serverName, string serviceName)
        {
            this.mMachine = serverName;
            this.mServiceName = serviceName;
            this.mServiceController = new ServiceController(this.mServiceName, this.mMachine);
        }

        /// <summary>
        /// Stop the service
        /// </summary>
        public void StopService()
        {
            // The refresh comes first because WaitForPendingStatus reads Status without refreshing
            // before its first check.
            this.mServiceController.Refresh();
            this.WaitForPendingStatus(new TimeSpan(0, 5, 0));
            if (this.mServiceController.Status != ServiceControllerStatus.Stopped)
            {
                this.mServiceController.Stop();
                // WaitForStatus throws System.ServiceProcess.TimeoutException if the service has
                // not stopped within three minutes.
                this.mServiceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 3, 0));
            }
        }

        /// <summary>
        /// uninstalls the original service
        /// </summary>
        public void Uninstall()
        {
            this.StopService();
            mServiceController.Close();
            ServiceManager.InvokeServiceAction(mMachine, mServiceName);
            return;
        }

        public bool IsServiceInstalled()
        {
            return ServiceManager.ServiceExists(mMachine, mServiceName);
        }

        /// <summary>
        /// Check the controller status for a few seconds.
        /// </summary>
        private void WaitForPendingStatus(TimeSpan timeout)
        {
            // Both callers pass a five-minute timeout, so maxIterations is 300 / 5 = 60. The loop
            // sleeps at most 60 times, about five minutes, and throws on the next check if the
            // service is still pending. StartPending is not among the states it waits on.
            int pollSeconds = 5;
            TimeSpan span = new TimeSpan(0, 0, pollSeconds);
            int maxIterations = (int)timeout.TotalSeconds / pollSeconds;
            int nNumIterations = 0;
            while (((this.mServiceController.Status == ServiceControllerStatus.ContinuePending) || (this.mServiceController.Status == ServiceControllerStatus.PausePending)) || (this.mServiceController.Status == ServiceControllerStatus.StopPending))
            {
                if (nNumIterations >= maxIterations)
                {
                    throw new System.TimeoutException(ResourceLookup.GetResourceString(631174821));
                }
                nNumIterations++;
                System.Threading.Thread.Sleep(span);
                this.mServiceController.Refresh();
            }
        }

        public void RunService(bool waitForStatus)
        {
            // Passing an empty array starts the service with no arguments.
            this.RunService(new string[0], waitForStatus);
        }

        public void RunService(string[] args, bool waitForStatus)
        {
            this.mServiceController.Refresh();
            this.WaitForPendingStatus(new TimeSpan(0, 5, 0));
            this.mServiceController.Start(args);
            if (waitForStatus)
            {
                this.mServiceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 3, 0));
            }
        }

        public ServiceControllerStatus ServiceStatus
        {
            get
            {
                this.mServiceController.Refresh();
                return this.mServiceController.Status;
            }
        }


    }
}
