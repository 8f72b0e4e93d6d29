/*
 * Declares the managed view of a COM type library: numbered enums that mirror its constants, event
 * sink helpers that receive callbacks, and creatable COM classes whose methods have no managed
 * body. A call on ALInfoClass, ALLicenseClass, DCItemClass or DCItemListClass is routed by the
 * runtime to the underlying COM object through its interfaces. Strings cross as BSTRs and object
 * values as VARIANTs. Events from ALInfoClass arrive on the _IALInfoEvents interface, where a sink
 * helper passes each Update on to a delegate. Enums travel as plain integers, so their numeric
 * values must match the COM side exactly.
 */
namespace PMSERVICELib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.Expando;
    
    
    /// <summary>
    /// Each member's explicit number is the value the COM side sees, so renumbering one changes
    /// what existing values mean; csInitializing is 0 and is therefore the default of an unassigned
    /// ConnectionState.
    /// </summary>
    public enum ConnectionState
    {
        csInitializing = 0,
        
        csConnecting = 1,
        
        csReadingLog = 2,
        
        csOk = 3,
        
        csError = 4,
    }
    
    /// <summary>
    /// Used as the parameter type of ALInfoClass.count and as QueryObjectList's stateFilter; asAll
    /// is the only negative member, which keeps it apart from the three non-negative states.
    /// </summary>
    public enum AccountState
    {
        asAll = -1,
        
        asUnknown = 0,
        
        asLocked = 1,
        
        asUnlocked = 2,
    }
    
    /// <summary>
    /// Numbered 0 to 5 without gaps; asChecking is 0 and so is the value of an unassigned
    /// AuditState.
    /// </summary>
    public enum AuditState
    {
        asChecking = 0,
        
        asEnabled = 1,
        
        asDisabled = 2,
        
        asUnknownState = 3,
        
        asError = 4,
        
        asILDisabled = 5,
    }
    
    /// <summary>
    /// Declares no handler delegates, so it holds only a cookie; ClassInterfaceType.None exposes
    /// just _ISecretManagerEvents to COM, and FHidden keeps the class out of type-library browsers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ISecretManagerEvents_SinkHelper : _ISecretManagerEvents
    {
        /// <summary>
        /// Public so that code connecting this sink can store the connection value; the internal
        /// constructor starts it at 0.
        /// </summary>
        public int m_dwCookie;

        internal _ISecretManagerEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }

    /// <summary>
    /// Numbered 0 to 9 without gaps; eNoSession is 0 and so is what an unassigned ESessionType
    /// holds.
    /// </summary>
    public enum ESessionType
    {
        eNoSession = 0,
        
        eInvestigation = 1,
        
        eUnlock = 2,
        
        ePasswordReset = 3,
        
        eCheckOut = 4,
        
        eCheckIn = 5,
        
        ePasswordChange = 6,
        
        eEnroll = 7,
        
        eVerification = 8,
        
        eActionLink = 9,
    }

    /// <summary>
    /// Receives _IALInfoEvents callbacks from COM and hands them to one managed delegate; the
    /// internal constructor means only this assembly creates instances.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IALInfoEvents_SinkHelper : _IALInfoEvents
    {
        /// <summary>
        /// The single forwarding target for Update callbacks; while it is null, incoming events are
        /// dropped.
        /// </summary>
        public _IALInfoEvents_UpdateEventHandler m_UpdateDelegate;

        /// <summary>
        /// Cookie returned from IConnectionPoint.Advise()
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// _IALInfoEvents::Update
        /// </summary>
        public void Update(alobj a, int b, int c, int d, string e)
        {
            // With no delegate set, the callback returns without doing anything, so an Update(obj,
            // 1, 2, 3, "x") arriving before a handler is assigned is lost rather than queued.
            if (m_UpdateDelegate != null)
            {
                // Arguments are handed on unchanged and in the same order; an exception thrown by
                // the handler propagates out of Update.
                m_UpdateDelegate(a, b, c, d, e);
                return;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        internal _IALInfoEvents_SinkHelper()
        {
            // Both fields start cleared so a fresh sink neither forwards events nor carries a
            // connection value.
            m_dwCookie = 0;
            m_UpdateDelegate = null;
        }
    }
    
    /// <summary>
    /// Numbered 0 to 6 without gaps; eNone is 0 and is the default of an unassigned EStorageType.
    /// </summary>
    public enum EStorageType
    {
        eNone = 0,
        
        eService = 1,
        
        eScheduledTask = 2,
        
        eShare = 3,
        
        eIL = 4,
        
        eDCOM = 5,
        
        eWTS = 6,
    }

    /// <summary>
    /// The GUID is the CLSID the runtime uses to create the COM object on new; ComSourceInterfaces
    /// names _IALInfoEvents as the outgoing event interface, the doubled NUL ending that list.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("F29162F2-E9ED-422B-97AF-9E6EC92483DA")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComSourceInterfacesAttribute("PMSERVICELib._IALInfoEvents\0\0")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public class ALInfoClass : IALInfo, ALInfo, _IALInfoEvents_Event
    {
        /// <summary>
        /// The accessors have no managed body; the handler type is the same one
        /// _IALInfoEvents_SinkHelper stores and invokes.
        /// </summary>
        public virtual extern event _IALInfoEvents_UpdateEventHandler Update;

        /// <summary>
        /// DispIds are dispatch identifiers from the type library and jump from 3 to 5 and from 9
        /// to 15; late-bound calls depend on each number staying as declared.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern int count([In()] AccountState Type);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void Remove([In()] int index);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern alobj Item([In()] int index);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void SaveAll();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void AddItem([MarshalAs(UnmanagedType.Interface)] alobj p);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void Init_ALInfo(int p);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void Deinit();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void RestartDCSpy();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void RemoveAt([In()] [MarshalAs(UnmanagedType.Interface)] alobj pALObj);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern bool AddUser([In()] [MarshalAs(UnmanagedType.BStr)] string bsName);
        
        /// <summary>
        /// Both results come back as VARIANTs typed object, so callers must check the runtime type
        /// before casting; GetSecretQuestions and GetSecretAnswers return the same two kinds of
        /// value one per call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern void GetSecret([In()] [MarshalAs(UnmanagedType.BStr)] string sid, [MarshalAs(UnmanagedType.Struct)] out object pvtQuestions, [MarshalAs(UnmanagedType.Struct)] out object pvtAnswers);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetSecretQuestions([In()] [MarshalAs(UnmanagedType.BStr)] string sid);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetSecretAnswers([In()] [MarshalAs(UnmanagedType.BStr)] string sid);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetLoginsByUserName([In()] [MarshalAs(UnmanagedType.BStr)] string userName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetSidByLogin([In()] [MarshalAs(UnmanagedType.BStr)] string login);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        public virtual extern bool IsALEConfigured();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetALObjBySid([In()] [MarshalAs(UnmanagedType.BStr)] string sid);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        public virtual extern void RemoveByAccountName([In()] [MarshalAs(UnmanagedType.BStr)] string accountName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        public virtual extern void AddWebURL([MarshalAs(UnmanagedType.BStr)] string val);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetAccountBySid([In()] [MarshalAs(UnmanagedType.BStr)] string string_sid);
        
        /// <summary>
        /// Declared ref, not out: the caller's current value is marshalled in as a VARIANT and may
        /// be replaced, and C# requires the variable to be assigned before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(29)]
        public virtual extern void GetALObjs([MarshalAs(UnmanagedType.Struct)] ref object pvtALObjs);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        public virtual extern void SetProfileExpired([In()] [MarshalAs(UnmanagedType.BStr)] string sid);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        public virtual extern bool IsProfileExpired([In()] [MarshalAs(UnmanagedType.BStr)] string sid);
        
        /// <summary>
        /// Paging comes from startPage and pageSize, ordering from the SortBy and SortOrder enums,
        /// and filtering from stateFilter, nameFilter and dteFromTo; the page comes back as one
        /// VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object QueryObjectList([In()] int startPage, [In()] int pageSize, [In()] SortBy SortBy, [In()] SortOrder SortOrder, [In()] AccountState stateFilter, [In()] [MarshalAs(UnmanagedType.BStr)] string nameFilter, [In()] [MarshalAs(UnmanagedType.BStr)] string dteFromTo);
        
        /// <summary>
        /// SortBy here is a plain int, unlike QueryObjectList's enum parameter, so passing a SortBy
        /// value needs an explicit cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(34)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetUsersEnrollment([In()] int SortBy, [In()] int lStartPage, [In()] int lPageSize);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(36)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetLogonType([In()] [MarshalAs(UnmanagedType.BStr)] string bstype);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(38)]
        public virtual extern void ClearLoginsCache();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(39)]
        public virtual extern bool AccLockoutDetectEnabled();
    }

    /// <summary>
    /// Creatable COM class with no managed logic; UpdateLicense takes a number and two BSTR
    /// strings, while the other two methods take no arguments.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("DCB26972-0DEC-4925-B59A-BB42C9C9AAA6")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class ALLicenseClass : IALLicense, ALLicense
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void UpdateLicense(int num, [MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string code);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void AddAdmin();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern void ResetAdminsList();
    }

    /// <summary>
    /// The two Is methods return a raw int rather than bool, so callers receive the COM value
    /// unconverted; the two Set methods take no arguments.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("E678D4AB-FEDA-4896-8329-25BD5BDAFAEB")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public class DCItemClass : IDCItem, DCItem
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern int IsAllDCs();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void SetAllDCs();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern int IsPDCOnly();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void SetPDCOnly();
    }
    
    /// <summary>
    /// Creatable COM list of DCItem objects; entries are reached by integer index for Remove and by
    /// BSTR name through the ItemByName accessors.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("94C02AB3-6B12-49F1-A65E-D8915B6BE32D")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public class DCItemListClass : IDCItemList, DCItemList
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Add([In()] [MarshalAs(UnmanagedType.Interface)] DCItem Item);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void Remove([In()] int index);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Clear();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Load();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void Save();
        
        /// <summary>
        /// SpecialName plus DispId 8, shared with set_ItemByName, makes this pair the get and put
        /// of one string-keyed property rather than two separate members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern DCItem get_ItemByName([MarshalAs(UnmanagedType.BStr)] string Name);
        
        /// <summary>
        /// Name selects the entry and pVal, marshalled in only as a COM interface, is the value to
        /// store under it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(8)]
        public virtual extern void set_ItemByName([MarshalAs(UnmanagedType.BStr)] string Name, [In()] [MarshalAs(UnmanagedType.Interface)] DCItem pVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void LoadSecrets();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void SaveSecrets();
        
        /// <summary>
        /// Takes the same sDomain and sField pair as LoadAllEnrollUsersFromAD and
        /// ClearAllEnrollUsersFromAD, and returns the COM boolean as bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern bool IsRightAttrInAD([In()] [MarshalAs(UnmanagedType.BStr)] string sDomain, [In()] [MarshalAs(UnmanagedType.BStr)] string sField);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void LoadAllEnrollUsersFromAD([In()] [MarshalAs(UnmanagedType.BStr)] string sDomain, [In()] [MarshalAs(UnmanagedType.BStr)] string sField);
        
        /// <summary>
        /// Takes no domain or field, unlike the two-argument form before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void LoadAllEnrollUsersFromAllAD();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void ClearAllEnrollUsersFromAD([In()] [MarshalAs(UnmanagedType.BStr)] string sDomain, [In()] [MarshalAs(UnmanagedType.BStr)] string sField);
    }
}
