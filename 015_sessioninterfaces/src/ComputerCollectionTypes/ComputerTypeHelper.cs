/*
 * Turns a ComputerType flag combination into a readable, comma-separated list.
 */
using System.Collections.Generic;
using System.Linq;
using PrivaLio;

namespace sessioninterfaces.ComputerCollectionTypes
{
    public static class ComputerTypeHelper
    {
        public static string GetString(ComputerType value)
        {
            List<string> computerTypes = new List<string>();

            // The output order is fixed: DomainControllers plus Workstations gives "Domain
            // Controllers, Workstations", and no matching flag gives an empty string.
            if (IsSet(value, ComputerType.DomainControllers)) computerTypes.Add("Domain Controllers");
            if (IsSet(value, ComputerType.MemberServers)) computerTypes.Add("Member Servers");
            if (IsSet(value, ComputerType.Workstations)) computerTypes.Add("Workstations");

            return string.Join(", ", computerTypes.ToArray());
        }
        
        public static bool IsSet(ComputerType value, ComputerType flag)
        {
            // True only when every bit of flag is also set in value.
            return (value & flag) == flag;
        }
    }
}
