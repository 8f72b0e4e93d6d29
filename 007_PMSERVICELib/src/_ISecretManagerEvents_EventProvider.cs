/*
 * Holds the connection-point plumbing for the secret manager event interface. Init finds the
 * connection point through the container and starts an empty sink helper list. Dispose runs
 * Cleanup before suppressing finalization.
 */
namespace PMSERVICELib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    internal sealed partial class _ISecretManagerEvents_EventProvider : _ISecretManagerEvents_Event, System.IDisposable {
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        private void Init() {
            // The GUID names the event interface whose connection point FindConnectionPoint looks
            // up.
            Guid eventsGuid = new Guid("e642697d-16b2-464e-a076-c3960f8dd417");
            m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        public _ISecretManagerEvents_EventProvider(object pContainer) {
            // The cast throws InvalidCastException if pContainer does not implement
            // IConnectionPointContainer.
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(pContainer));
        }
        
        public void Dispose() {
            Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }
}
