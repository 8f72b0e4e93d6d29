/*
 * Declares a dual, non-extensible COM interface over a list of DCItem objects. Its load, save and
 * Active Directory enrollment calls take domain and field names as BSTRs.
 */
namespace PMSERVICELib {
    using System.Runtime.InteropServices;

    [Guid("3BFDDE06-9091-49BE-9DFF-5353DD8D7CB7"), TypeLibType((short)0x10c0), ComImport]
    public interface IDCItemList {
        [DispId(3)]
        void Add([MarshalAs(UnmanagedType.Interface), In] DCItem Item);
        [DispId(4)]
        void Remove(int index);
        [DispId(5)]
        void Clear();
        [DispId(6)]
        void Load();
        [DispId(7)]
        void Save();
        /// <summary>
        /// The getter and setter share DispId 8, so through IDispatch they form one property told
        /// apart by invoke kind. The vtable still gives each of them its own slot.
        /// </summary>
        [DispId(8)][return: MarshalAs(UnmanagedType.Interface)]
        DCItem get_ItemByName([MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(8)]
        void set_ItemByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.Interface), In] DCItem pVal);
        [DispId(9)]
        void LoadSecrets();
        [DispId(10)]
        void SaveSecrets();
        /// <summary>
        /// The result is a VARIANT_BOOL that is marshaled to bool.
        /// </summary>
        [DispId(11)]
        bool IsRightAttrInAD([MarshalAs(UnmanagedType.BStr), In] string sDomain, [MarshalAs(UnmanagedType.BStr), In] string sField);
        [DispId(12)]
        void LoadAllEnrollUsersFromAD([MarshalAs(UnmanagedType.BStr), In] string sDomain, [MarshalAs(UnmanagedType.BStr), In] string sField);
        [DispId(13)]
        void LoadAllEnrollUsersFromAllAD();
        [DispId(14)]
        void ClearAllEnrollUsersFromAD([MarshalAs(UnmanagedType.BStr), In] string sDomain, [MarshalAs(UnmanagedType.BStr), In] string sField);
    }
}
