/*
 * Holds a list of computers together with the selected server, the selected dump and a
 * managed-object path.
 */
using System.Collections.Generic;
using sessioninterfaces;

namespace sessioninterfaces
{
    public interface IComputerList
    {
        List<IComputer> ComputerList { get; set; }
        string SelectServer { get; set; }
        string SelectDump { get; set; }
        string PathManagedObject { get; set; }

    }
}
