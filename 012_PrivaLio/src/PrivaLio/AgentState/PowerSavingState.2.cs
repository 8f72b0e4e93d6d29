using PrivaLio.AgentState;
using System.Xml.Serialization;

namespace PrivaLio.AgentState {
}
