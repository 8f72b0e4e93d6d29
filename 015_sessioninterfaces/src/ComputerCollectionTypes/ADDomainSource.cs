/*
 * Treats a domain as a computer source; its computers are listed through ADWatcherUtils2 for the
 * chosen computer types, and equality and hashing come from ADSource.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PrivaLio;
using System.Xml.Serialization;
using sessioninterfaces.ADWatcher;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public partial class ADDomainSource : ADSource
    {
        public override string ToStringEx()
        {
            string computerType = ComputerTypeHelper.GetString(ComputerType);
            // With Name X and ComputerType Workstations this yields "Computers of X
            // (Workstations)"; with no recognised type flag, the suffix is dropped.
            return string.Format("Computers of {0}{1}", Name, string.IsNullOrEmpty(computerType) ? string.Empty : string.Format(" ({0})", computerType));
        }
        public override string SourceTypeName
        {
            get { return "AD_Domain"; }
        }

        public override object Clone()
        {
            return new ADDomainSource(this.Name, ComputerType);
        }

        public override List<string> GetComputers()
        {
            return ADWatcherUtils2.GetComputers(this.Name, ComputerType);
        }
    }
}
