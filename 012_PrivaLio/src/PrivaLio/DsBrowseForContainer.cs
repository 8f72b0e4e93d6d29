using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PrivaLio
{
    public class DsBrowseForContainer
    {
        /// <summary>
        ///  Maximum length of a returned path.
        /// </summary>
        public const int MAX_PATH = 256;

        /// <summary>
        /// Use this flag to let the dialog browse the entire directory.
        /// </summary>
        public const int DSBI_ENTIREDIRECTORY = 589824;

        public enum FLAGS
        {
            DSBI_NOBUTTONS = 0x00000001,
            DSBI_NOLINES = 0x00000002,
            DSBI_NOLINESATROOT = 0x00000004,
            DSBI_CHECKBOXES = 0x00000100,
            DSBI_NOROOT = 0x00010000,
            DSBI_INCLUDEHIDDEN = 0x00020000,
            DSBI_EXPANDONOPEN = 0x00040000,
            /// <summary>
            /// 0x00090000 is 589824, which is 0x00080000 | DSBI_NOROOT (0x00010000), so this value
            /// sets two bits.
            /// </summary>
            DSBI_ENTIREDIRECTORY = 0x00090000,
            DSBI_RETURN_FORMAT = 0x00100000,
            DSBI_HASCREDENTIALS = 0x00200000,
            DSBI_IGNORETREATASLEAF = 0x00400000,
            DSBI_SIMPLEAUTHENTICATE = 0x00800000,
            DSBI_RETURNOBJECTCLASS = 0x01000000,
            DSBI_DONTSIGNSEAL   = 0x02000000,
        }
        
        [DllImport("dsuiext.dll", CharSet = CharSet.Unicode)]
        static extern int DsBrowseForContainerW([In, Out] ref DSBrowseInfo dsbi);

        //My strings
        static string defautlCaption = "Select your computer";
        static string defaultTitle = "Choose your computer from the following list";

        /// <summary>
        /// Uses the built-in caption and title with no credentials.
        /// </summary>
        public static int ShowDialog(IWin32Window Owner, ref string returnPath)
        {
            // Fill the structure
            DSBrowseInfo dsbi = new DSBrowseInfo();
            // The size comes from Marshal.SizeOf, so it follows the process bitness instead of a
            // fixed number.
            dsbi.structSize = Marshal.SizeOf(dsbi);
            dsbi.caption = defautlCaption;
            dsbi.title = defaultTitle;
            // A null Owner throws here before the dialog opens.
            dsbi.dlgOwner = Owner.Handle;
            //We must set path size for returning path back
            dsbi.path = new string('\0', MAX_PATH);
            // The buffer length, 256, is what tells the dialog how many chars it may write.
            dsbi.pathSize = dsbi.path.Length;
            //we must set this flag or else it won't return path in path
            dsbi.flags = DSBI_ENTIREDIRECTORY;
            // This is a 256-char buffer sized the same way as path.
            dsbi.objectClass = new string('\0', MAX_PATH);
            dsbi.objectClassSize = dsbi.objectClass.Length;

            // Call the unmanaged method
            int hr = DsBrowseForContainerW (ref dsbi);

            // Only a result of 1 copies the path back; any other result gives an empty path. The
            // raw result is still returned.
            if (hr == 1)
                returnPath = dsbi.path;
            else
                returnPath = string.Empty;

            return hr;
        }

        public static int ShowDialog(IWin32Window Owner, string Caption, string Title, ref string returnPath)
        {
            // Fill the structure
            DSBrowseInfo dsbi = new DSBrowseInfo();
            dsbi.structSize = Marshal.SizeOf(dsbi);
            dsbi.caption = Caption;
            dsbi.title = Title;
            dsbi.dlgOwner = Owner.Handle;
            //We must set path size for returning path back
            dsbi.path = new string('\0', MAX_PATH);
            dsbi.pathSize = dsbi.path.Length;
            //we must set this flag or else it won't return path in path
            dsbi.flags = DSBI_ENTIREDIRECTORY;
            dsbi.objectClass = new string('\0', MAX_PATH);
            dsbi.objectClassSize = dsbi.objectClass.Length;
            
            // Call the unmanaged method
            int hr = DsBrowseForContainerW(ref dsbi);

            if (hr == 1)
                returnPath = dsbi.path;
            else
                returnPath = string.Empty;

            return hr;
        }
        public static int ShowDialog(IWin32Window Owner, string Caption, string Title,string UserName, string Password, ref string returnPath)
        {
            // Fill the structure
            DSBrowseInfo dsbi = new DSBrowseInfo();
            dsbi.dlgOwner = Owner.Handle;
            dsbi.structSize = Marshal.SizeOf(dsbi);
            dsbi.caption = Caption;
            dsbi.title = Title;
            dsbi.userName = UserName;
            dsbi.password = Password;
            //We must set path size for returning path back
            dsbi.path = new string('\0', MAX_PATH);
            dsbi.pathSize = dsbi.path.Length;
            //we must set this flag or else it won't return path in path
            dsbi.flags = DSBI_ENTIREDIRECTORY | (int)FLAGS.DSBI_HASCREDENTIALS;
            dsbi.objectClass = new string('\0',MAX_PATH);
            dsbi.objectClassSize = dsbi.objectClass.Length;

            // Call the unmanaged method
            int hr = DsBrowseForContainerW(ref dsbi);

            if (hr == 1)
                returnPath = dsbi.path;
            else
                returnPath = string.Empty;

            return hr;
        }

        /// <summary>
        /// Uses the caller's caption, title, owner, flags and credentials unchanged. It always
        /// overwrites structSize and the objectClass buffer, and pads path.
        /// </summary>
        public static int ShowDialog(ref DSBrowseInfo dsbi, out string returnPath)
        {
            // Fill the structure
            dsbi.structSize = Marshal.SizeOf(dsbi);
            if (dsbi.path == null)
                dsbi.path = new string('\0', MAX_PATH);
            else
            {
                // Copies the caller's path into a 256-char null-filled buffer so pathSize stays
                // MAX_PATH; a path longer than 256 chars makes CopyTo throw.
                char[] buffer = new char[MAX_PATH];
                dsbi.path.ToCharArray().CopyTo(buffer, 0);
                dsbi.path = new string(buffer);
            }
            dsbi.pathSize = dsbi.path.Length;
            dsbi.objectClass = new string('\0', MAX_PATH);
            dsbi.objectClassSize = dsbi.objectClass.Length;
            
            // Call the unmanaged method
            int hr = DsBrowseForContainerW(ref dsbi);

            if (hr == 1)
                returnPath = dsbi.path;
            else
                returnPath = string.Empty;

            return hr;
        }
        /// <summary>
        /// Field order and types must match the native browse-info layout, because the structure is
        /// marshaled by position; reordering or retyping a field breaks the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DSBrowseInfo
        {
            public int structSize;
            public IntPtr dlgOwner;
            public string caption;
            public string title;
            public IntPtr rootPath;
            public string path;
            public int pathSize;
            public int flags;
            public IntPtr callback;
            public IntPtr lParam;
            public int returnFormat;
            public string userName;
            public string password;
            public string objectClass;
            public int objectClassSize;
        }
    }
}
