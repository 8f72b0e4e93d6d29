namespace PMSERVICELib
{
    using System.Runtime.InteropServices;

    // The halves of the event providers that unadvise every sink still connected when the provider goes away.

    internal sealed partial class _IALInfoEvents_EventProvider
    {
        ~_IALInfoEvents_EventProvider() {
            Cleanup();
        }

        private void Cleanup() {
            lock (this) {
                if (m_ConnectionPoint == null)
                    return;
                foreach (_IALInfoEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal sealed partial class _ISecretManagerEvents_EventProvider
    {
        ~_ISecretManagerEvents_EventProvider() {
            Cleanup();
        }

        private void Cleanup() {
            lock (this) {
                if (m_ConnectionPoint == null)
                    return;
                foreach (_ISecretManagerEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
