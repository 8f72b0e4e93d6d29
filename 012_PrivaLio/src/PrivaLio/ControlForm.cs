using System;
using System.Runtime.InteropServices;

namespace PrivaLio
{
    /// <summary>
    /// Greys out or restores the Close item (and the X button) of a window's system menu while
    /// work that must not be interrupted runs. Where user32 is missing (Mono on Linux) the window
    /// is left as it is.
    /// </summary>
    public static class ControlForm
    {
        private const uint SC_CLOSE = 0xF060;
        private const uint MF_BYCOMMAND = 0x0000;
        private const uint MF_ENABLED = 0x0000;
        private const uint MF_GRAYED = 0x0001;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        public static void DisableCloseButton(IntPtr handle)
        {
            SetCloseItem(handle, MF_BYCOMMAND | MF_GRAYED);
        }

        public static void EnabledCloseButton(IntPtr handle)
        {
            SetCloseItem(handle, MF_BYCOMMAND | MF_ENABLED);
        }

        private static void SetCloseItem(IntPtr handle, uint flags)
        {
            try
            {
                IntPtr menu = GetSystemMenu(handle, false);
                if (menu != IntPtr.Zero)
                    EnableMenuItem(menu, SC_CLOSE, flags);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }
    }
}
