using System;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// Kinds of Active Directory computers a source takes in.
    /// </summary>
    [Flags]
    public enum ComputerType
    {
        None = 0,
        DomainControllers = 1,
        MemberServers = 2,
        Workstations = 4
    }

    /// <summary>
    /// The built-in platforms: each name is the key of the platform's icon in Resource, each value
    /// its ID in PlatformCollection.DefaulCollection.
    /// </summary>
    public enum PredefinedPlatform
    {
        Windows = 1,
        Linux = 2,
        Unix = 3,
        SQLServer = 4,
        NetApp = 5,
        Celerra = 6,
        Cisco = 7,
        HPStorageWorks = 8,
        Exchange = 9,
        SharePoint = 10,
        IBMSystemP = 11
    }
}
