/*
 * Declares a dual COM collection interface of IManagedComputer objects, which are read by position
 * or looked up by name.
 */
namespace PMSERVICELib {
    using System.Runtime.InteropServices;

    [ComImport, Guid("26801540-72CA-436C-A843-CD0D2CB723C1"), TypeLibType((short)0x10c0)]
    public interface IManagedComputerList {
        [DispId(0)]
        IManagedComputer this[[In] int index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; [DispId(0)][param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(1)]
        int count { [DispId(1)] get; }
        [DispId(2)]
        void AddNew([MarshalAs(UnmanagedType.BStr), In] string Name, [MarshalAs(UnmanagedType.BStr), In] string Type);
        [DispId(3)]
        void Remove(int index);
        [DispId(4)]
        void Clear();
        [DispId(5)][return: MarshalAs(UnmanagedType.Interface)]
        IManagedComputer get_ItemByName([MarshalAs(UnmanagedType.BStr)] string Name);
    }
}
