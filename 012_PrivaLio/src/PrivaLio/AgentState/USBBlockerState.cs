/*
 * Describes the USB blocker part of the agent state as plain public fields, which XmlSerializer
 * writes as elements, or as attributes where marked. Configuration holds the blocking policy:
 * supported and blocked device classes, passcode and message options, user, OU and computer
 * scopes, and black and white device lists. Environ reports current devices and users, while
 * license, machine, monitoring and version record status. Time values are kept as strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrivaLio.AgentState {
    public class USBBlockerState {
        public bool Installed = false;

        [XmlAttribute]
        public USBAgentStateEnum AgentState = new USBAgentStateEnum();

        public monitoring Monitoring = new monitoring();
        public machine Machine = new machine();
        public version Version = new version();

        public license License = new license();

        public configuration Configuration = new configuration();

        public class configuration {
            [XmlAttribute]
            public string Section = null;
            public string Time = string.Empty;

            public bool Block = true;
            [Obsolete("Only 3.5, 3.6 versions")]
            public string SupportedDevTypes = string.Empty;
            [Obsolete("Only 3.5, 3.6 versions")]
            public string BlockDevTypes = string.Empty;
            public PrivaLio.UB.DeviceTypes SupportedDevClasses = PrivaLio.UB.DeviceTypes.UB_INTELLIGENT_ALL_UNITS;
            public PrivaLio.UB.DeviceTypes BlockDevClasses = PrivaLio.UB.DeviceTypes.UB_INTELLIGENT_ALL_UNITS;
            public bool TamperingProtection = true;

            public bool UseAccessByPasscode = false;
            public string AccessByPasscode = string.Empty;
            public bool UseBlockMessage = false;
            public string BlockMessage = string.Empty;
            public bool UseSpecifiedUsers = false;
            /// <summary>
            /// Users are held as one SIDs string and one Names string rather than as a list.
            /// PowerSavingState reuses this type, and excluded_computers has the same shape.
            /// </summary>
            public class specified_users {
                public string SIDs = string.Empty;
                public string Names = string.Empty;
            }
            public specified_users SpecifiedUsers = new specified_users();
            public specified_users DisabledUsers = new specified_users();
            public bool UseBWLists = false;
            /// <summary>
            /// The lists start empty rather than null, so entries can be added to a fresh
            /// configuration directly.
            /// </summary>
            public List<BWDevice> BlackDevices = new List<BWDevice>();
            public List<BWDevice> WhiteDevices = new List<BWDevice>();
            public string DomainName = string.Empty;
            public bool BlockOU = false;
            public string BlockOUs = string.Empty;
            public bool UseExcludedComputers = false;
            public class excluded_computers {
                public string SIDs = string.Empty;
                public string Names = string.Empty;
            }
            public excluded_computers ExcludedComputers = new excluded_computers();

            public string DriverConfig = string.Empty;

            public string AuditingEvents = string.Empty;
        }
        #region environ

        /// <summary>
        /// Unlike configuration, these members have no initializers and stay null until filled, and
        /// XmlSerializer writes no element for a null list.
        /// </summary>
        public class environ
        {
            public string TimeDevices;
            public string TimeRegistredUsers;
            public List<RegistredUser> RegistredUsers;
            public List<Device> Devices;
        }

        public environ Environ = new environ();
        #endregion


        #region license

        public class license {
            [XmlAttribute]
            public bool FullVersion = false;
            [XmlAttribute]
            public bool Commercial = false;
            [XmlAttribute]
            public bool Eval = false;
            [XmlAttribute]
            public int LeftDays = -1;

            public string LicenseCode = string.Empty;

            public string LicenseName = string.Empty;
            /// <summary>
            /// The default licence count comes from resources. Time starts as DateTime.MinValue
            /// written in the shared XSGlobals format.
            /// </summary>
            public string LicenseCount = ResourceLookup.GetResourceString(631231777);
            public string Time = DateTime.MinValue.ToString(XSGlobals.sDateFormat);

            #region enableBrowseGroup
            public class enableBrowseGroup {
                public string Name = string.Empty;
                public string Value = string.Empty;
            }
            #endregion
        }

        #endregion

        #region machine

        public class machine {
            [XmlAttribute]
            public string Name;
            public string Time;
        }

        #endregion

        #region monitoring

        public class monitoring {
            [XmlAttribute]
            public string Time;
            [XmlAttribute]
            public int PeriodMinutes;
        }

        #endregion

        #region version

        public class version {
            [XmlAttribute]
            public string Version;
            public string Time;
        }

        #endregion

        
        public enum GPOConfiguration {
            Computer,
            User
        }
    }
}
