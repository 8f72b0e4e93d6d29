/*
 * Defines the fixed type GUIDs that tag managed objects, each as a string and as a parsed Guid,
 * plus a registry mapping these four GUIDs to a short name and description. The registry is built
 * once in a private constructor held by a static instance, and callers reach it only through the
 * Collection dictionary.
 */
using System;
using System.Collections.Generic;

public static class ManagedObjectGUID
{
    public static readonly string Domain = "6f55426e-c0ee-4dd9-aa0b-178e19d7ead8";
    public static readonly Guid DomainGuid = new Guid(Domain);

    public static readonly string ComputerCollection = "5e8a097c-c1bf-4b89-b012-097eb9f04d6e";
    public static readonly Guid ComputerCollectionGuid = new Guid(ComputerCollection);

    /// <summary>
    /// OrganizationUnit and VirtualServer are the two types the synchronization code matches, and
    /// OrganizationUnit is the one it assigns to new objects.
    /// </summary>
    public static readonly string OrganizationUnit = "dd7a9ce7-2203-48ad-bd4f-904ca91cf2f3";
    public static readonly Guid OrganizationUnitGuid = new Guid(OrganizationUnit);

    public static readonly string VirtualServer = "08252877-9d1a-4d0e-b93b-f8855cd82a55";
    public static readonly Guid VirtualServerGuid = new Guid(VirtualServer);
}

/// <summary>
/// An immutable pairing of a type GUID with its display name and description.
/// </summary>
public class ManagedObjectTypeGuid
{
    private Guid _guid;
    private string _name;
    private string _description;

    public ManagedObjectTypeGuid(Guid guid, string name, string description)
    {
        _guid = guid;
        _name = name;
        _description = description;
    }

    public Guid Guid 
    { 
        get 
        { 
            return _guid; 
        } 
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    public string Description
    {
        get
        {
            return _description;
        }
    }
}

public class ManagedObjectTypeManager 
{
    private Dictionary<Guid, ManagedObjectTypeGuid> _dictionary = new Dictionary<Guid,ManagedObjectTypeGuid>();

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so every GUID string here must be distinct.
    /// </summary>
    private ManagedObjectTypeManager()
    {
        Guid guidDomainGuid = new Guid(ManagedObjectGUID.Domain);
        _dictionary.Add(guidDomainGuid, new ManagedObjectTypeGuid(guidDomainGuid, "Domain", "AD Domain"));

        Guid organizationUnitGuid = new Guid(ManagedObjectGUID.OrganizationUnit);
        _dictionary.Add(organizationUnitGuid, new ManagedObjectTypeGuid(organizationUnitGuid, "OU", "OU Unit"));

        Guid computerCollectionGuid = new Guid(ManagedObjectGUID.ComputerCollection);
        _dictionary.Add(computerCollectionGuid, new ManagedObjectTypeGuid(computerCollectionGuid, "Collection", "AD Computer Accounts"));

        Guid virtualServer = new Guid(ManagedObjectGUID.VirtualServer);
        _dictionary.Add(virtualServer, new ManagedObjectTypeGuid(virtualServer, "Virtual Server", "Exchange Organization"));
    }

    private static ManagedObjectTypeManager _instance = new ManagedObjectTypeManager();

    /// <summary>
    /// Returns the shared dictionary itself, so any change a caller makes affects every later
    /// lookup.
    /// </summary>
    public static Dictionary<Guid, ManagedObjectTypeGuid> Collection
    {
        get
        {
            return _instance._dictionary;
        }
    }

}
