/*
 * Holds the power-saving part of the agent state in the same XmlSerializer-friendly shape as
 * USBBlockerState. It reuses that type's monitoring, machine, version and license types and its
 * user and computer lists. The configuration section mirrors the blocker's user, domain, OU and
 * excluded-computer settings. The environment section reports power and update status plus
 * registered users.
 */
using PrivaLio.AgentState;
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace PrivaLio.AgentState {

    public class PowerSavingState {

        public bool Installed;
        #region Environ
        public class environWpm {
            #region power
            public class power {
                [XmlAttribute]
                public int Id;
                [XmlAttribute]
                public string Desc;
                [XmlAttribute]
                public bool Success;
                public string Reason;
                public string PostponeBegin;
                public string PostponeEnd;
                public bool IsCountdown;
                public WURunningEnum UpdateRunningState;

                /// <summary>
                /// Defaults mean no power action has been recorded yet: Id is -1 and Success is
                /// true. Both postpone times hold DateTime.MinValue formatted with the shared
                /// XSGlobals date format, so they are never null when written out.
                /// </summary>
                public power() {
                    Id = -1;
                    Desc = string.Empty;
                    Success = true;
                    Reason = string.Empty;
                    PostponeBegin = DateTime.MinValue.ToString(XSGlobals.sDateFormat);
                    PostponeEnd = DateTime.MinValue.ToString(XSGlobals.sDateFormat);
                    IsCountdown = false;
                    UpdateRunningState = WURunningEnum.Unknown;
                }
            }
            #endregion
            #region windowsUpdate
            public class windowsUpdate {
                [XmlAttribute]
                public int Id = -1;
                [XmlAttribute]
                public string Desc = string.Empty;
                public string Reason = string.Empty;
            }
            #endregion

            /// <summary>
            /// environWpm has no initializers, so these members stay null until they are set, and
            /// XmlSerializer writes no element for a null member.
            /// </summary>
            public power Power;
            public windowsUpdate WindowsUpdate;
            public string TimeRegistredUsers;
            public List<RegistredUser> RegistredUsers;
        }
        #endregion
        #region Configuration
        public class configurationWpm {
            [XmlAttribute]
            public string Section;
            public string Time;
            public bool SavePower;

            public bool UseSpecifiedUsers;
            public USBBlockerState.configuration.specified_users SpecifiedUsers;
            public string DomainName;

            public bool SavePowerOU;
            public string SavePowerOUs;

            public bool UseExcludedComputers;
            public USBBlockerState.configuration.excluded_computers ExcludedComputers;
        }
        #endregion

        public configurationWpm Configuration = new configurationWpm();
        public environWpm Environ = new environWpm();

        public USBBlockerState.monitoring Monitoring;
        [XmlAttribute]
        public USBAgentStateEnum AgentState;
        public USBBlockerState.machine Machine;
        public USBBlockerState.version Version;
        public USBBlockerState.license License;
        /// <summary>
        /// Creates the shared sub-objects so that a fresh state has non-null monitoring, machine,
        /// version and license sections.
        /// </summary>
        public PowerSavingState() {
            Monitoring = new USBBlockerState.monitoring();
            Machine = new USBBlockerState.machine();
            Version = new USBBlockerState.version();
            License = new USBBlockerState.license();
        }
    }
}
