using System.Diagnostics;

using Microsoft.Deployment.WindowsInstaller;

namespace Wix3Lib
{
    /// <summary>
    /// Sends the trace of the custom actions to the log of the installer session that runs them.
    /// </summary>
    static class Tracer
    {
        private static SessionTraceListener s_listener;

        public static void InitTracing(Session session)
        {
            if (null == s_listener)
            {
                s_listener = new SessionTraceListener();
                Trace.Listeners.Add(s_listener);
            }
            s_listener.Session = session;
        }

        private sealed class SessionTraceListener : TraceListener
        {
            public Session Session;
            private string m_pending = string.Empty;

            public override void Write(string message)
            {
                m_pending += message;
            }

            public override void WriteLine(string message)
            {
                Session.Log(m_pending + message);
                m_pending = string.Empty;
            }
        }
    }
}
