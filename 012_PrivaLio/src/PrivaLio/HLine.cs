using System.Drawing;
using System.Windows.Forms;

namespace PrivaLio
{
    /// <summary>
    /// Etched horizontal separator line used on dialogs between groups of settings.
    /// </summary>
    public class HLine : Control
    {
        public HLine()
        {
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            TabStop = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A dark line with a light line under it, as a sunken edge is drawn.
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, 1, Width, 1);
        }
    }
}
