/*
 * Declares managed bindings for a COM type library so that .NET code can call native objects. The
 * bindings cover a session interface that adds and indexes items, creatable classes for a managed
 * computer, a computer list, a report and a task scheduler, and a bit-valued enum of password
 * reset actions. Every method is extern with InternalCall, so it has no managed body and each call
 * goes through the COM object. Strings cross as BSTRs, and object results come back as COM
 * interface pointers.
 */
namespace PMSERVICELib
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// TypeLibType 4160 is FDual plus FDispatchable (64 + 4096), so callers can reach the interface
  /// through its vtable or through IDispatch using the DispIds. For a ComImport interface the
  /// vtable slots follow declaration order, so reordering or removing members would send calls to
  /// the wrong native methods.
  /// </summary>
  [ComImport, Guid("7d70cc38-1efe-4c57-9c30-2e761876cbed"), TypeLibType((short) 4160)]
  public interface ISessionObj
  {
    [DispId(6)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    SessionElem SessionElemObjAdd();
    /// <summary>
    /// SpecialName marks this as a property getter in metadata, but C# code still calls it as a
    /// method with the index.
    /// </summary>
    [DispId(8)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [SpecialName]
    [return: MarshalAs(UnmanagedType.Interface)]
    ReferenceObj get_ReferenceObjItem(int index);
    [DispId(9)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    ReferenceObj ReferenceObjAdd();
  }

  /// <summary>
  /// TypeLibType 2 is FCanCreate, so `new` asks COM to create the object from the CLSID in the
  /// Guid. ClassInterface 0 is ClassInterfaceType.None, so no class interface is generated and
  /// calls are routed to the interfaces the class lists.
  /// </summary>
  [ComImport, TypeLibType((short) 2), Guid("a002f850-bff7-4280-89f3-b70f67da7347"), ClassInterface((short) 0)]
  public class ManagedComputerListClass : IManagedComputer, ManagedComputerList
  {
    [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IReferencesCollection FindReferences();
  }

  /// <summary>
  /// This class declares the same interfaces and DispId 3 member as the list class, and only the
  /// CLSID differs. The class chosen at `new` decides which native object COM creates.
  /// </summary>
  [ComImport, Guid("3f931135-f174-4ebe-aa50-e34c7c5ebe7f"), TypeLibType((short) 2), ClassInterface((short) 0)]
  public class ManagedComputerClass : IManagedComputer, ManagedComputer
  {
    [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IReferencesCollection FindReferences();
  }

  [Guid("fde3ad0d-9a35-48dc-a532-4043b94567c8"), ComImport, TypeLibType((short) 2), ClassInterface((short) 0)]
  public class MegaReportClass : IMegaReport, MegaReport
  {
    [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Init([In, MarshalAs(UnmanagedType.BStr)] string sDopRows);

    [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Do();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(3)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetCopliteDomains();

    [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern int IsComplite([In, MarshalAs(UnmanagedType.BStr)] string sDomain);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(5)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetDomains();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(6)]
    public virtual extern int GetNumberPages([In, MarshalAs(UnmanagedType.BStr)] string sDomain, [In] int size_page);

    [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern int GetNumberRows([In, MarshalAs(UnmanagedType.BStr)] string sDomain);

    [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern int GetNumberColumns();

    [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetColumn([In] int n_column);

    /// <summary>
    /// The returned BSTR is copied into a managed string, and the marshaler then frees the native
    /// one.
    /// </summary>
    [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetPage([In, MarshalAs(UnmanagedType.BStr)] string sDomain, [In] int size_page, [In] int n_page);

    [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetNpages([In, MarshalAs(UnmanagedType.BStr)] string sDomain, [In] int size_page, [In] int n_page, [In] int nLeng);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(12)]
    public virtual extern void SortByName([In, MarshalAs(UnmanagedType.BStr)] string sDomain);

    [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void SortByStatus([In, MarshalAs(UnmanagedType.BStr)] string sDomain);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(14)]
    public virtual extern void SortByEMail([In, MarshalAs(UnmanagedType.BStr)] string sDomain);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(15)]
    public virtual extern void ClearMemory();

    /// <summary>
    /// DispId 0x10 is 16, so it continues the sequence after the 1 to 15 used above.
    /// </summary>
    [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetAllDomains();
  }

  [ComImport, Guid("938f9c4f-4acc-4d24-8c7a-d4a04ee3e720"), ClassInterface((short) 0), TypeLibType((short) 2)]
  public class SchedulerClass : IScheduler, Scheduler
  {
    /// <summary>
    /// SyncError is an out parameter, so the callee writes it and any value the caller holds is not
    /// sent. The ref object marshaled as Struct travels as a VARIANT in both directions.
    /// </summary>
    [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void AddTask([In] TaskType tt, [In, MarshalAs(UnmanagedType.Interface)] alobj alobj, [In] int bAsync, [In, MarshalAs(UnmanagedType.BStr)] string StringVal, [In] int lVal, [MarshalAs(UnmanagedType.BStr)] out string SyncError, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object so);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(2)]
    public virtual extern int IsALObjInInvestigation([In, MarshalAs(UnmanagedType.Interface)] alobj p);

    [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern int IsALObjInLockingout([In, MarshalAs(UnmanagedType.Interface)] alobj p);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(4)]
    public virtual extern void Cancel([In, MarshalAs(UnmanagedType.Interface)] alobj p);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(5)]
    public virtual extern int GetInInvestigationCount();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(6)]
    public virtual extern int IsALObjInProgress([In, MarshalAs(UnmanagedType.Interface)] alobj p);
  }

  /// <summary>
  /// The nonzero members are distinct powers of two, so they can be combined with OR. For example,
  /// praUnlock | praRandomPwd is 2 | 4 = 6, and each bit can be tested back with &amp;. praNone, at
  /// 0, sets no bits.
  /// </summary>
  public enum PasswordResetAction
  {
    praNone = 0,
    praMustChange = 1,
    praUnlock = 2,
    praRandomPwd = 4,
    praInitPwd = 8,
    praChangePwd = 0x10,
    praSetNeverExp = 0x20,
    praUnsetNeverExp = 0x40
  }
}
