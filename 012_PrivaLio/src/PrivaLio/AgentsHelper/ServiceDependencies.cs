/*
 * Holds a Windows service's dependency list, server name and service name, and applies the
 * dependency list on that server by running the sc tool with a "config ... depend=" command.
 * SetServiceDependencies joins the names with slashes and builds the command line. It then starts
 * sc in a hidden window and waits up to ten seconds, killing the process if it has not exited by
 * then. Any exception raised along the way is rethrown as a new exception that names the server
 * and keeps the original as its inner exception.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace PrivaLio.AgentsHelper
{
    internal class ServiceDependencies
    {
        #region Fields

        private List<string> _lstDependsOn;

        private string _serverName;

        private string _serviceName;

        #endregion Fields

        #region Properties

        ///<summary>
        ///List of services on which Component is depending
        ///</summary>
        public List<string> LstDependsOn
        {
            get { return _lstDependsOn;  }
            set { _lstDependsOn = value;  }
        }

        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }

        public string ServiceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }

        #endregion Properties

        #region Constructor

        public ServiceDependencies
            (List<string> lstDependsOn, string serverName, string serviceName)
        {
            _lstDependsOn = lstDependsOn;
            _serverName = serverName;
            _serviceName = serviceName;
        }

        public static void SetServiceDependencies(ServiceDependencies servDep)
        {
            try
            {
                //Start Service Properties Defaulting app(sc.exe) with necessary parameters
                ProcessStartInfo procStartInf = new ProcessStartInfo();
                string arguments = string.Empty;
                // A null or empty list leaves arguments empty, so the command ends with "depend= "
                // and nothing after it.
                if (servDep.LstDependsOn != null && servDep.LstDependsOn.Count != 0)
                {
                    foreach (string s in servDep.LstDependsOn)
                    {
                        // Names are joined with "/" and no separator goes before the first; for
                        // example ["RpcSs", "LanmanServer"] becomes "RpcSs/LanmanServer".
                        if (string.IsNullOrEmpty(arguments))
                            arguments = s;
                        else
                            arguments = arguments + "/" + s;
                    }
                }

                // For server "SRV1", service "My Svc" and the list above this gives: \\SRV1 config
                // "My Svc" depend= RpcSs/LanmanServer. Quotes inside the service name are stripped
                // first, so the surrounding pair is the only quotes in that argument.
                procStartInf.Arguments = string.Format("{0} config {1} depend= {2}",
                                         @"\\" + servDep.ServerName,
                                         "\"" + RemoveQuotes(servDep.ServiceName) + "\"",
                                         arguments);

                Trace.TraceInformation("Try to change Service Dependencies: " + procStartInf.Arguments.ToString());

                procStartInf.FileName = "sc";
                procStartInf.CreateNoWindow = true;
                procStartInf.WindowStyle = ProcessWindowStyle.Hidden;
                procStartInf.RedirectStandardOutput = false;
                // UseShellExecute must be false for CreateNoWindow to take effect, and "sc" is
                // then resolved as an executable on the search path.
                procStartInf.UseShellExecute = false;
                Process proc = new Process();
                proc.StartInfo = procStartInf;
                proc.Start();
                // Wait for answer 10 sec
                bool bStarted = proc.WaitForExit(10000);

                // WaitForExit returns false only when the ten seconds pass before sc exits; that
                // case is traced and the process killed, but no exception is thrown.
                if (!bStarted)
                {
                    Trace.TraceError("Failed to change service properties at " + servDep.ServerName);
                    proc.Kill();
                }
            }
            catch (Exception e)
            {
                // The caught exception is passed as the inner exception, so its stack trace is
                // kept alongside the new message.
                string text = string.Format("Failed to set Service Dependencies at {0}", servDep.ServerName) + e.Message;
                throw new Exception(text, e);
            }
        }

        private static string RemoveQuotes(string value)
        {
            // A null name stays null, which the caller's concatenation turns into an empty quoted
            // pair "".
            return value == null ? null : value.Replace("\"", string.Empty);
        }
        #endregion Constructors
    }

}
