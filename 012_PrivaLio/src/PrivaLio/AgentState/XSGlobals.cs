/*
 * Holds the shared date format, read once from resources.
 */
using System.Xml.Serialization;

namespace PrivaLio.AgentState {
    public static class XSGlobals {
        public static readonly string sDateFormat = ResourceLookup.GetResourceString(631210535);
    }
}
