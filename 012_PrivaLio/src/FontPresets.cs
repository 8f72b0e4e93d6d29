/*
 * Creates bold, italic, regular and underline fonts from the system menu font once, and gives
 * those same instances to any control passed to an Apply method.
 */
using System.Windows.Forms;
using System.Drawing;

static class FontPresets
{
    static Font font;
    static Font boldFont;

    static Font italicFont;
    static Font regularFont;
    static Font underlineFont;

    /// <summary>
    /// Runs once before the class is first used; each styled font is a new Font built from
    /// SystemFonts.MenuFont with one style flag, so it keeps that font's family and size.
    /// </summary>
    static FontPresets()
    {
        font = SystemFonts.MenuFont;
        boldFont = new Font(SystemFonts.MenuFont, FontStyle.Bold);
        italicFont = new Font(SystemFonts.MenuFont, FontStyle.Italic);
        regularFont = new Font(SystemFonts.MenuFont, FontStyle.Regular);
        underlineFont = new Font(SystemFonts.MenuFont, FontStyle.Underline);
    }

    public static void ApplyBold( Control c ) {
        c.Font = boldFont;
    }

    public static void ApplyItalic( Control c ) {
        c.Font = italicFont;
    }

    public static void ApplyRegular( Control c ) {
        c.Font = regularFont;
    }

    public static void ApplyUnderline( Control c ) {
        c.Font = underlineFont;
    }

    public static int GetMaxWidth()
    {
        return 500;
    }

    public static int GetMinWidth()
    {
        return 300;
    }
}
