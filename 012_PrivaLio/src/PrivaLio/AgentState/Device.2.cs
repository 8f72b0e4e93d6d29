using System.Xml.Serialization;

namespace PrivaLio.AgentState {
}
