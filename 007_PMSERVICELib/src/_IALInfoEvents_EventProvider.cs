/*
 * Bridges COM connection-point events to the .NET Update event. The first handler added looks up
 * the connection point through the container. Every add then advises a new sink helper and records
 * its cookie and delegate in a shared list. Removing a handler unadvises its helper, and removing
 * the last one releases the connection point so a later add starts over.
 */
namespace PMSERVICELib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    internal sealed partial class _IALInfoEvents_EventProvider : _IALInfoEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Set by the constructor; Init needs it to find the connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        private void Init() {
            // The GUID names the event interface whose connection point is requested.
            Guid eventsGuid = new Guid("2bdc21df-dae5-4b1b-847a-02eb02065539");
            m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        public event _IALInfoEvents_UpdateEventHandler Update {
            add {
                lock (this) {
                    if ((m_ConnectionPoint == null))
                        Init();

                    _IALInfoEvents_SinkHelper newSinkHelper = new _IALInfoEvents_SinkHelper();

                    int cookie;
                    // Advise returns the cookie that Unadvise needs later, so it is stored on the
                    // helper.
                    m_ConnectionPoint.Advise(newSinkHelper, out cookie);
                    newSinkHelper.m_dwCookie = cookie;
                    newSinkHelper.m_UpdateDelegate = value;
                    m_aEventSinkHelpers.Add(newSinkHelper);
                }
            }
            remove {
                lock (this) {
                    // Null before the first add or after the last remove, so removing then does
                    // nothing.
                    if ((m_aEventSinkHelpers == null))
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1))
                    {
                        _IALInfoEvents_SinkHelper sinkHelper = ((_IALInfoEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Only the first helper whose delegate equals value is removed per call.
                        if (((sinkHelper.m_UpdateDelegate != null) 
                                    && (sinkHelper.m_UpdateDelegate.Equals(value) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count was read before RemoveAt, so 1 means the list is now empty:
                            // with one handler, count is 1, it is removed, and the connection
                            // point is released.
                            if ((count <= 1))
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        public _IALInfoEvents_EventProvider(object container) {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        public void Dispose() {
            Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }
}
