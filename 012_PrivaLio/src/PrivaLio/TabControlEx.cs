using System.Windows.Forms;
using System.Runtime.InteropServices;
using RECT = PrivaLio.NativeTabControl.RECT;

namespace PrivaLio
{
    /// <summary>
    /// Tab control that widens the rectangle in the tab rectangle adjustment message by Offset on
    /// every side before the base control handles it.
    /// </summary>
    public class TabControlEx : System.Windows.Forms.TabControl
    {
        private RECT Offset = new RECT();

        /// <summary>
        /// Constructor. Set padding to default values(4, 4, 2, 4)
        /// </summary>
        public TabControlEx()
        {
            Offset.Left = 4;
            Offset.Right = 4;
            Offset.Top = 2;
            Offset.Bottom = 4;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="offsets">The padding added to each tab.</param>
        public TabControlEx(RECT offsets)
        {
            Offset = offsets;
        }

        /// <summary>
        /// Gets and sets the padding added to each tab.
        /// </summary>
        public RECT Offsets
        {
            get { return Offset; }
            set { Offset = (RECT)value; }
        }

        /// <summary>
        /// Left and Top move out by subtracting, Right and Bottom by adding. With the defaults,
        /// 10,10,110,30 becomes 6,8,114,34. The rectangle is written back before base.WndProc runs,
        /// so the base handling sees the widened one.
        /// </summary>
        protected override void WndProc(ref Message m)
        {

            // If it's a tab rectangle adjustment message
            if (m.Msg == 0x1328)
            {
                // Get the tab details
                RECT rect = (RECT)m.GetLParam(typeof(RECT));

                // Make them the right size
                rect.Left -= Offset.Left;
                rect.Right += Offset.Right;
                rect.Top -= Offset.Top;
                rect.Bottom += Offset.Bottom;

                // Place them back into the message
                Marshal.StructureToPtr(rect, m.LParam, true);
            }

            // Let the windows procedure handle the message...
            base.WndProc(ref m);
        }
    }
}
