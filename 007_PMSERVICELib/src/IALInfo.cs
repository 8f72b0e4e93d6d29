/*
 * Declares the managed view of a COM dual interface over a collection of account objects. The
 * runtime binds each method to the object's vtable in declaration order, and to IDispatch by its
 * DispId. Strings cross as BSTRs, object results and out parameters cross as VARIANTs, and alobj
 * instances cross as interface pointers.
 */
namespace PMSERVICELib {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface ID used by QueryInterface, and flags 0x1040 mark the interface as
    /// dual and dispatchable. Changing the Guid makes a cast from the COM object to this interface
    /// fail.
    /// </summary>
    [ComImport, Guid("54D24235-2B95-419D-9C4C-8DDB664046B8"), TypeLibType((short)0x1040)]
    public interface IALInfo {
        [DispId(1)]
        int count(AccountState Type);
        [DispId(2)]
        void Remove(int index);
        [DispId(3)][return: MarshalAs(UnmanagedType.Interface)]
        alobj Item(int index);
        [DispId(5)]
        void SaveAll();
        [DispId(6)]
        void AddItem([MarshalAs(UnmanagedType.Interface)] alobj p);
        [DispId(7)]
        void Init_ALInfo(int p);
        [DispId(8)]
        void Deinit();
        [DispId(9)]
        void RestartDCSpy();
        [DispId(0x11)]
        void RemoveAt([MarshalAs(UnmanagedType.Interface), In] alobj pALObj);
        [DispId(0x12)]
        bool AddUser([MarshalAs(UnmanagedType.BStr), In] string bsName);
        /// <summary>
        /// Both results come back through out VARIANTs that the COM side fills, and the caller
        /// passes no initial value in.
        /// </summary>
        [DispId(15)]
        void GetSecret([MarshalAs(UnmanagedType.BStr), In] string sid, [MarshalAs(UnmanagedType.Struct)] out object pvtQuestions, [MarshalAs(UnmanagedType.Struct)] out object pvtAnswers);
        [DispId(0x13)][return: MarshalAs(UnmanagedType.Struct)]
        object GetSecretQuestions([MarshalAs(UnmanagedType.BStr), In] string sid);
        [DispId(20)][return: MarshalAs(UnmanagedType.Struct)]
        object GetSecretAnswers([MarshalAs(UnmanagedType.BStr), In] string sid);
        [DispId(0x15)][return: MarshalAs(UnmanagedType.Struct)]
        object GetLoginsByUserName([MarshalAs(UnmanagedType.BStr), In] string userName);
        [DispId(0x16)][return: MarshalAs(UnmanagedType.BStr)]
        string GetSidByLogin([MarshalAs(UnmanagedType.BStr), In] string login);
        [DispId(0x17)]
        bool IsALEConfigured();
        [DispId(0x19)][return: MarshalAs(UnmanagedType.Struct)]
        object GetALObjBySid([MarshalAs(UnmanagedType.BStr), In] string sid);
        [DispId(0x1a)]
        void RemoveByAccountName([MarshalAs(UnmanagedType.BStr), In] string accountName);
        [DispId(0x1b)]
        void AddWebURL([MarshalAs(UnmanagedType.BStr)] string val);
        [DispId(0x1c)][return: MarshalAs(UnmanagedType.BStr)]
        string GetAccountBySid([MarshalAs(UnmanagedType.BStr), In] string string_sid);
        /// <summary>
        /// The VARIANT is passed by reference, so the callee can replace whatever value the caller
        /// put in.
        /// </summary>
        [DispId(0x1d)]
        void GetALObjs([MarshalAs(UnmanagedType.Struct)] ref object pvtALObjs);
        [DispId(0x1f)]
        void SetProfileExpired([MarshalAs(UnmanagedType.BStr), In] string sid);
        [DispId(0x20)]
        bool IsProfileExpired([MarshalAs(UnmanagedType.BStr), In] string sid);
        /// <summary>
        /// The paging, sort and filter arguments pass straight through, and the two strings cross
        /// as BSTRs. The result is an untyped VARIANT that the caller must cast.
        /// </summary>
        [DispId(0x21)][return: MarshalAs(UnmanagedType.Struct)]
        object QueryObjectList(int startPage, int pageSize, SortBy SortBy, SortOrder SortOrder, AccountState stateFilter, [MarshalAs(UnmanagedType.BStr), In] string nameFilter, [MarshalAs(UnmanagedType.BStr), In] string dteFromTo);
        [DispId(0x22)][return: MarshalAs(UnmanagedType.Struct)]
        object GetUsersEnrollment(int SortBy, int lStartPage, int lPageSize);
        [DispId(0x24)][return: MarshalAs(UnmanagedType.BStr)]
        string GetLogonType([MarshalAs(UnmanagedType.BStr), In] string bstype);
        [DispId(0x26)]
        void ClearLoginsCache();
        [DispId(0x27)]
        bool AccLockoutDetectEnabled();
    }
}
