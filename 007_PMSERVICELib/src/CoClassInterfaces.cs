namespace PMSERVICELib
{
    using System.Runtime.InteropServices;

    // Coclass and event interfaces of the PMSERVICE type library that none of its slices holds. Where the slices give
    // the default interface's IID, the coclass interface carries it, as a type library import makes it.

    [ComImport, Guid("B44D47BF-0717-466A-973C-E8E3F377890B"), CoClass(typeof(alobjClass))]
    public interface alobj : IALObj
    {
    }

    [ComImport, Guid("7D70CC38-1EFE-4C57-9C30-2E761876CBED"), CoClass(typeof(SessionObjClass))]
    public interface SessionObj : ISessionObj
    {
    }

    [ComImport, Guid("D2F4E831-8350-4395-9953-1280AD3395AA"), CoClass(typeof(ManagedComputerClass))]
    public interface ManagedComputer : IManagedComputer
    {
    }

    /// <summary>
    /// ManagedComputerListClass lists IManagedComputer, not IManagedComputerList, beside this interface, so it
    /// holds no members of its own.
    /// </summary>
    [ComImport, Guid("26801540-72CA-436C-A843-CD0D2CB723C1")]
    public interface ManagedComputerList
    {
    }

    [ComImport, Guid("5061D197-D7EC-470C-BD98-00CA35CB5F32"), CoClass(typeof(MegaReportClass))]
    public interface MegaReport : IMegaReport
    {
    }

    [ComImport, Guid("2BA89852-99E4-49C5-99EF-2AF2E8544393"), CoClass(typeof(DCItemClass))]
    public interface DCItem : IDCItem
    {
    }

    [ComImport, Guid("3BFDDE06-9091-49BE-9DFF-5353DD8D7CB7"), CoClass(typeof(DCItemListClass))]
    public interface DCItemList : IDCItemList
    {
    }

    [ComImport, Guid("54D24235-2B95-419D-9C4C-8DDB664046B8"), CoClass(typeof(ALInfoClass))]
    public interface ALInfo : IALInfo, _IALInfoEvents_Event
    {
    }

    [ComImport, Guid("E19864A2-ACCF-4134-A33F-7554CCFFB3C8"), CoClass(typeof(ALLicenseClass))]
    public interface ALLicense : IALLicense
    {
    }

    // The IIDs of the interfaces below are not in the tree, so they are declared without one, and with only the
    // members something calls.

    public interface IScheduler
    {
    }

    public interface Scheduler : IScheduler
    {
    }

    public interface SessionElem
    {
    }

    public interface ReferenceObj
    {
    }

    public interface IReferencesCollection
    {
    }

    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComEventInterface(typeof(_IALInfoEvents), typeof(_IALInfoEvents_EventProvider))]
    public interface _IALInfoEvents_Event
    {
        event _IALInfoEvents_UpdateEventHandler Update;
    }

    [ComImport, Guid("E642697D-16B2-464E-A076-C3960F8DD417"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ISecretManagerEvents
    {
    }

    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComEventInterface(typeof(_ISecretManagerEvents), typeof(_ISecretManagerEvents_EventProvider))]
    public interface _ISecretManagerEvents_Event
    {
    }
}
