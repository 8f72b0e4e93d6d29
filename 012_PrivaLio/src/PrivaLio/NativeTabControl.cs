using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows;
using System.Drawing;

namespace PrivaLio
{
    /// <summary>
    /// Attach this to a native tab control window handle before it handles TCM_ADJUSTRECT, or the
    /// offsets are never applied.
    /// </summary>
    public class NativeTabControl : NativeWindow
    {
        /// <summary>
        /// our RECT structure.  This is just like the .NET Rectangle structure, except
        /// we get to control the data type of the members (they have to be ints) and
        /// the names of the members (left, top, right, bottom).
        /// </summary>
        public struct RECT
        {
            /// <summary>
            /// The four ints must stay in this order, Left, Top, Right, Bottom, because the struct
            /// is marshalled straight to and from the native RECT in the message's LParam.
            /// </summary>
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
 
        /// <summary>
        /// this member will hold our offset information.  By default, assume the native
        /// tab control on the operating system we're running on needs 4 pixels of
        /// horizontal room in the controls on the page, and 2 pixels of vertical room
        /// on the top and 4 pixels of vertical room on the bottom
        /// </summary>
        private RECT offsets = new RECT();
 
        #region Constructors
 
        /// <summary>
        /// construct a NativeTabControl with default horizontal and vertical adjustments
        /// </summary>
        public NativeTabControl()
        {
            offsets.Left = 4;
            offsets.Right = 4;
            offsets.Top = 2;
            offsets.Bottom = 4;
        }
 
        /// <summary>
        /// construct a NativeTabControl with customized adjustments
        /// </summary>
        /// <param name="offsets">a RECT structure containing adjustments</param>
        public NativeTabControl(RECT offsets)
        {
            // The struct is copied, so later changes to the caller's variable do not reach this
            // instance; only the Offsets setter does.
            this.offsets = offsets;
        }
 
        #endregion
 
        /// <summary>
        /// expose our adjustment offsets
        /// </summary>
        public RECT Offsets
        {
            get { return offsets; }
            set { offsets = value; }
        }
 
        /// <summary>
        /// WndProc handler that handles the TCM_ADJUSTRECT message.  This allows our
        /// .NET controls to be used on tab pages of this native tab control without
        /// regard to the fact that the tab control isn't actually a .NET control.
        /// </summary>
        /// <param name="m">Windows message to handle</param>
        protected override void WndProc(ref Message m)
        {
            
            // Is this the TCM_ADJUSTRECT message?
            if (m.Msg == 4904 /* TCM_ADJUSTRECT */)
            {
                // Yes, this is the tab control trying to position and size
                // itself.
                // So, we grab the RECT and we grow it according to our
                // Offsets RECT member so the .NET control appears properly
                // on the tab.
                
                RECT rect = (RECT)m.GetLParam(typeof(RECT));
                
                // subtract the left and top adjustment because the tab
                // control thinks it's 0, 0 but it's really offset from
                // that
                
                rect.Left -= offsets.Left;
                // Left and Top move outward by subtraction while Right and Bottom move outward by
                // addition; with the defaults a 100x50 rectangle at 0,0 becomes -4,-2 to 104,54.
                rect.Right += offsets.Right;
                rect.Top -= offsets.Top;
                rect.Bottom += offsets.Bottom;
                // The adjusted rectangle is written back into the caller's buffer before
                // base.WndProc runs, so the native tab control computes from the grown values;
                // with fDeleteOld true the old block is released first, which is harmless here
                // since RECT holds only ints.
                Marshal.StructureToPtr(rect, m.LParam, true);
            }
 
            // pass this message to the base control for real handling
            base.WndProc(ref m);
        }
    }
}
