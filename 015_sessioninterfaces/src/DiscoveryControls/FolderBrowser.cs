using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Roots of the shell browse dialog.
    /// </summary>
    public enum CsIdl
    {
        CSIDL_NETWORK = 0x0012
    }

    [Flags]
    public enum BrowseFlags
    {
        BIF_BROWSEFORCOMPUTER = 0x1000
    }

    /// <summary>
    /// The Windows shell's folder and computer browse dialog (SHBrowseForFolder).
    /// </summary>
    public class FolderBrowser
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct BROWSEINFO
        {
            public IntPtr hwndOwner;
            public IntPtr pidlRoot;
            public IntPtr pszDisplayName;
            public string lpszTitle;
            public int ulFlags;
            public IntPtr lpfn;
            public IntPtr lParam;
            public int iImage;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHBrowseForFolder(ref BROWSEINFO bi);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder path);

        [DllImport("shell32.dll")]
        private static extern int SHGetSpecialFolderLocation(IntPtr hwnd, int csidl, out IntPtr pidl);

        private string title = string.Empty;
        private BrowseFlags flags;
        private string directoryPath = string.Empty;
        private string displayName = string.Empty;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public BrowseFlags Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        /// <summary>
        /// File system path of the choice; empty for a computer, which has only DisplayName.
        /// </summary>
        public string DirectoryPath
        {
            get { return directoryPath; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public DialogResult ShowDialog(IWin32Window owner, CsIdl root)
        {
            IntPtr pidlRoot;
            SHGetSpecialFolderLocation(owner == null ? IntPtr.Zero : owner.Handle, (int)root, out pidlRoot);
            IntPtr name = Marshal.AllocCoTaskMem(260 * 2);
            try
            {
                BROWSEINFO bi = new BROWSEINFO();
                bi.hwndOwner = owner == null ? IntPtr.Zero : owner.Handle;
                bi.pidlRoot = pidlRoot;
                bi.pszDisplayName = name;
                bi.lpszTitle = title;
                bi.ulFlags = (int)flags;
                IntPtr pidl = SHBrowseForFolder(ref bi);
                if (pidl == IntPtr.Zero)
                    return DialogResult.Cancel;
                StringBuilder path = new StringBuilder(260);
                directoryPath = SHGetPathFromIDList(pidl, path) ? path.ToString() : string.Empty;
                displayName = Marshal.PtrToStringAuto(name);
                Marshal.FreeCoTaskMem(pidl);
                return DialogResult.OK;
            }
            finally
            {
                Marshal.FreeCoTaskMem(name);
                if (pidlRoot != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(pidlRoot);
            }
        }
    }
}
