/*
 * Declares a dual COM interface with three license and admin-list calls, each returning nothing
 * and reached by vtable order or DispId.
 */
namespace PMSERVICELib {
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType((short)0x1040), Guid("E19864A2-ACCF-4134-A33F-7554CCFFB3C8")]
    public interface IALLicense {
        [DispId(1)]
        void UpdateLicense(int num, [MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string code);
        [DispId(0x11)]
        void AddAdmin();
        [DispId(0x12)]
        void ResetAdminsList();
    }
}
