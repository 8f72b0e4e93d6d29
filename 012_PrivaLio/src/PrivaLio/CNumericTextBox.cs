/*
 * A TextBox whose key filter drops every typed character except digits and Backspace.
 */
using System;
using System.Windows.Forms;
using PrivaLio;

namespace PrivaLio
{
    public class CNumericTextBox : TextBox
    {
        int max, min = Int32.MaxValue;
        public CNumericTextBox()
        {
            this.CausesValidation = true;
            KeyPress += new KeyPressEventHandler(cnumerictb_KeyPress_EventHandler);
            TextChanged += new EventHandler(cb_textchanged);
        }
        void cnumerictb_KeyPress_EventHandler(object sender, KeyPressEventArgs e)
        {
            // Handled = true cancels the keystroke. Backspace (char 8) passes so text can still be
            // deleted.
            e.Handled = !Char.IsDigit(e.KeyChar) && e.KeyChar != 8; //8:Backspace, 0-9 :  48-57
        }
        void cb_textchanged(object sender, EventArgs e)
        {
        }

    }
}
