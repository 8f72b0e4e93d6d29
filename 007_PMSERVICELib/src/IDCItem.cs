/*
 * Declares a dual, non-extensible COM interface whose Is methods return plain ints rather than
 * marshaled booleans.
 */
namespace PMSERVICELib {
    using System.Runtime.InteropServices;

    [Guid("2BA89852-99E4-49C5-99EF-2AF2E8544393"), TypeLibType((short)0x10c0), ComImport]
    public interface IDCItem {
        [DispId(9)]
        int IsAllDCs();
        [DispId(10)]
        void SetAllDCs();
        [DispId(11)]
        int IsPDCOnly();
        [DispId(12)]
        void SetPDCOnly();
    }
}
