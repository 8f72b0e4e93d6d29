using System;
using System.Drawing;
using System.Windows.Forms;

namespace EventManager
{
    /// <summary>
    /// The window of the management-console mode: the product's name and version, and Close.
    /// </summary>
    public class NMCEnterprise : Form
    {
        public NMCEnterprise()
        {
            Text = Messages.ProductCaption();
            Icon = Messages.ApplicationIcon();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 110);
            Label info = new Label { Location = new Point(12, 12), Size = new Size(336, 50), Text = Messages.ProductCaption() + Environment.NewLine + Application.ProductVersion };
            Button close = new Button { Text = "Close", Location = new Point(273, 75), DialogResult = DialogResult.Cancel };
            close.Click += (s, e) => Close();
            Controls.Add(info);
            Controls.Add(close);
            CancelButton = close;
        }
    }
}
