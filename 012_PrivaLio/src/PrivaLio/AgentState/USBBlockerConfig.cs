/*
 * Carries only the license and configuration sections of the USB blocker state, with a file path
 * template read from resources.
 */
using System.Xml.Serialization;

namespace PrivaLio.AgentState {
    public class USBBlockerConfig
    {
        public static readonly string pathTemplate = ResourceLookup.GetResourceString(631239873);

        public USBBlockerState.license License = new USBBlockerState.license();
        public USBBlockerState.configuration Configuration = new USBBlockerState.configuration();

        public USBBlockerConfig() {
        }
    }
}
