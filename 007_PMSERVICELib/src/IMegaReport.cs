/*
 * Declares a dual COM interface for a report. Init takes a BSTR and Do takes no arguments. The
 * remaining calls return per-domain counts, columns and pages as ints or BSTRs, and the Sort
 * methods each take only a domain name.
 */
namespace PMSERVICELib {
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType((short)0x10c0), Guid("5061D197-D7EC-470C-BD98-00CA35CB5F32")]
    public interface IMegaReport {
        [DispId(1)]
        void Init([MarshalAs(UnmanagedType.BStr), In] string sDopRows);
        [DispId(2)]
        void Do();
        [DispId(3)][return: MarshalAs(UnmanagedType.BStr)]
        string GetCopliteDomains();
        [DispId(4)]
        int IsComplite([MarshalAs(UnmanagedType.BStr), In] string sDomain);
        [DispId(5)][return: MarshalAs(UnmanagedType.BStr)]
        string GetDomains();
        [DispId(6)]
        int GetNumberPages([MarshalAs(UnmanagedType.BStr), In] string sDomain, int size_page);
        [DispId(7)]
        int GetNumberRows([MarshalAs(UnmanagedType.BStr), In] string sDomain);
        [DispId(8)]
        int GetNumberColumns();
        [DispId(9)][return: MarshalAs(UnmanagedType.BStr)]
        string GetColumn([In] int n_column);
        /// <summary>
        /// The caller passes the page size and page number on every call, so no paging position is
        /// held on this side of the interface.
        /// </summary>
        [DispId(10)][return: MarshalAs(UnmanagedType.BStr)]
        string GetPage([MarshalAs(UnmanagedType.BStr), In] string sDomain, int size_page, int n_page);
        /// <summary>
        /// Takes the same domain, page size and page number as GetPage, plus the extra int nLeng,
        /// and returns a single BSTR.
        /// </summary>
        [DispId(11)][return: MarshalAs(UnmanagedType.BStr)]
        string GetNpages([MarshalAs(UnmanagedType.BStr), In] string sDomain, int size_page, int n_page, int nLeng);
        [DispId(12)]
        void SortByName([MarshalAs(UnmanagedType.BStr), In] string sDomain);
        [DispId(13)]
        void SortByStatus([MarshalAs(UnmanagedType.BStr), In] string sDomain);
        [DispId(14)]
        void SortByEMail([MarshalAs(UnmanagedType.BStr), In] string sDomain);
        [DispId(15)]
        void ClearMemory();
        [DispId(0x10)][return: MarshalAs(UnmanagedType.BStr)]
        string GetAllDomains();
    }
}
