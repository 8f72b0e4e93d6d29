/*
 * Forms the root of the agent state XML by combining the USB blocker and power-saving sections. A
 * static manager wraps one shared instance. The state path is built from a resource template and
 * the parent of the system directory.
 */
namespace PrivaLio.AgentState {
    using System;
    using System.Xml.Serialization;
    using System.IO;

    public class StateOfAgent {
        public static StateManager<StateOfAgent> Manager = new StateManager<StateOfAgent>(new StateOfAgent());
        public USBBlockerState USBBlockerState = new USBBlockerState();
        [XmlElement("PowerSavingState")]
        public PowerSavingState WPMState = new PowerSavingState();
        public static readonly string statePathTemplate = ResourceLookup.GetResourceString(631213938);
        public static string pathState = String.Format(statePathTemplate, Path.GetDirectoryName(Environment.SystemDirectory));
    }
}
