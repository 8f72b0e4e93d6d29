/*
 * Treats a site as a computer source; its computers come from ADWatcherUtils2.GetADSiteComputers,
 * filtered by ComputerType.
 */
using System;
using System.Collections.Generic;
using System.Text;
using sessioninterfaces.ADWatcher;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public partial class ADSiteSource : ADSource
    {
        public override string ToStringEx()
        {
            string computerType = ComputerTypeHelper.GetString(ComputerType);
            // Unlike the domain source, this wraps the name in quotes: for site S with
            // MemberServers set it yields "Computers of 'S' (Member Servers)".
            return string.Format("Computers of '{0}'{1}", Name, string.IsNullOrEmpty(computerType) ? string.Empty : string.Format(" ({0})", computerType));
        }

        public override object Clone()
        {
            return new ADSiteSource(Name, ComputerType);
        }

        public override List<string> GetComputers()
        {
            return ADWatcherUtils2.GetADSiteComputers(Name, ComputerType);
        }

        public override string SourceTypeName
        {
            get
            {
                return "AD_Site";
            }
        }
    }
}
