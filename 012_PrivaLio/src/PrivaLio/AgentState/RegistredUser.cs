/*
 * Describes a signed-in user as reported in the agent state. Name, session and SID are XML
 * attributes, and Granted and Attention are elements. The empty constructor exists for
 * XmlSerializer.
 */
namespace PrivaLio.AgentState {
    using System.Xml.Serialization;

    public class RegistredUser {
        [XmlAttribute]
        public string Name = string.Empty;
        [XmlAttribute]
        public string Session = string.Empty;
        [XmlAttribute]
        public string SID = string.Empty;
        public bool Granted;
        public bool Attention;

        public RegistredUser() {
        }
        public RegistredUser(string Name, string Session, string SID) {
            this.Name = Name;
            this.Session = Session;
            this.SID = SID;
        }
    }
}
