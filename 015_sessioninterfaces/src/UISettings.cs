/*
 * Shared UI look. Each font property builds a new Font object on every access, so each caller gets
 * its own instance to dispose. Color is one fixed RGB value.
 */
using System.Drawing;

namespace sessioninterfaces
{
	public static class UISettings
	{
		static public Font Font
		{
			get { return new Font("Microsoft Sans Serif", 9.0F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204))); }
		}
        static public Font FontBold
        {
            get { return new Font("Microsoft Sans Serif", 9.0F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204))); }
        }
		static public Color Color
		{
			get { return System.Drawing.Color.FromArgb(0, 102, 204); }
		}
	}
}
