/*
 * Declares a dual COM interface on a single account object. Strings come back as BSTRs, and
 * SessionAdd returns an interface pointer.
 */
namespace PMSERVICELib {
    using System.Runtime.InteropServices;

    [Guid("B44D47BF-0717-466A-973C-E8E3F377890B"), TypeLibType((short)0x1040), ComImport]
    public interface IALObj {
        [DispId(8)][return: MarshalAs(UnmanagedType.Interface)]
        SessionObj SessionAdd();
        [DispId(10)][return: MarshalAs(UnmanagedType.BStr)]
        string GetAccountDisplayName();
        [DispId(11)]
        void AddLockoutCount(int lc);
        [DispId(12)][return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAccountDisplayName();
        [DispId(13)]
        void SetLockoutCount(int lc);
        /// <summary>
        /// CheckoutPassword and CheckinPassword take and return nothing, so a failing HRESULT
        /// reaches the caller only as a thrown COM exception.
        /// </summary>
        [DispId(0x12)]
        void CheckoutPassword();
        [DispId(0x13)]
        void CheckinPassword();
        [DispId(20)][return: MarshalAs(UnmanagedType.BStr)]
        string GetCheckedoutAccountSid();
        [DispId(0x15)][return: MarshalAs(UnmanagedType.BStr)]
        string GetPassword();
        [DispId(0x17)][return: MarshalAs(UnmanagedType.BStr)]
        string GetADAttributes([MarshalAs(UnmanagedType.BStr), In] string login, [MarshalAs(UnmanagedType.BStr), In] string attributes);
    }
}
