using System;
using ELMLib;
using PrivaLio.AgentsHelper;
using sessioninterfaces.ComputerCollectionTypes;

namespace EventManager
{
    /// <summary>
    /// Removes the collection agent from the computers of a scheduled task's profile (the agent
    /// removal mode of Program).
    /// </summary>
    public class AgentRemover
    {
        /// <summary>The Windows service the agent runs as on a collected computer.</summary>
        public const string AgentServiceName = "EllaVan Event Log Agent";

        /// <summary>
        /// Stops and uninstalls the agent service on each named computer of the task's profile where
        /// it is installed; a computer that fails is traced and the next one is tried.
        /// </summary>
        public void PerformAction(string taskName)
        {
            TaskInfo task = Program.LoadTaskInfo(taskName);
            foreach (DiscoverySharedObject sharedObject in task.SharedObjectList)
            {
                NameSource computer = sharedObject.Source as NameSource;
                if (computer == null)
                    continue;
                try
                {
                    ServiceHelper agent = new ServiceHelper(computer.Name, AgentServiceName);
                    if (agent.IsServiceInstalled())
                    {
                        agent.Uninstall();
                        Tracer.TraceInfo(0, "Agent removed from " + computer.Name);
                    }
                }
                catch (Exception ex)
                {
                    Tracer.TraceError(0, "Agent not removed from " + computer.Name + ": " + ex.Message);
                }
            }
        }
    }
}
