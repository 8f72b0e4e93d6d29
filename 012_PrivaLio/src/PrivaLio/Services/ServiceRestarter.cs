using System;
using System.ServiceProcess;
using PrivaLio.AgentsHelper;

namespace PrivaLio.Services
{
    /// <summary>
    /// Stops a service on a machine and starts it again, waiting for each state.
    /// </summary>
    public class ServiceRestarter
    {
        public void Restart(string serviceName, string machineName)
        {
            ServiceHelper service = new ServiceHelper(machineName, serviceName);
            service.StopService();
            service.RunService(true);
        }
    }
}
