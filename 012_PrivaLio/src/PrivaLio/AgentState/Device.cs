/*
 * Models one device node in the agent state XML: type and instance numbers as attributes, status
 * details, and the user who plugged the device in. It holds at most one child device, written as
 * an inner Device element, so devices form a chain.
 */
namespace PrivaLio.AgentState {
    using PrivaLio.AgentState;
    using System.Xml.Serialization;

    public class Device {

        [XmlAttribute]
        public string DevType;
        [XmlAttribute]
        public int DevInst;
        public bool IsHeldForEject;
        public string ConnectingTime;
        [XmlAttribute]
        public int ParentDevInst;

        #region pluggedInBy
        public class pluggedInBy {
            public string SID = string.Empty;

            public string Name = string.Empty;
        }
        #endregion

        public pluggedInBy PluggedInBy = new pluggedInBy();
        public bool Blocked;

        #region Status
        public bool Success;
        public string Reason = string.Empty;
        public string LocationInfo = string.Empty;
        public string FriendlyName = string.Empty;
        public string DeviceID = string.Empty;
        public string HardwareID = string.Empty;
        public bool IsRemovable;
        #endregion

        [XmlElement("Device")]
        public Device DevChild = null;
    }
}
