/*
 * Declares a dual COM interface with one call that returns an IReferencesCollection interface
 * pointer.
 */
namespace PMSERVICELib {
    using System.Runtime.InteropServices;

    [Guid("D2F4E831-8350-4395-9953-1280AD3395AA"), ComImport, TypeLibType((short)0x10c0)]
    public interface IManagedComputer {
        [DispId(3)][return: MarshalAs(UnmanagedType.Interface)]
        IReferencesCollection FindReferences();
    }
}
