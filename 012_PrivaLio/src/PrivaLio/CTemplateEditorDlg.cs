using System;
using System.IO;
using System.Windows.Forms;

namespace PrivaLio
{
    /// <summary>
    /// Edits a report template file: the file's text is shown when the dialog opens and written
    /// back on OK.
    /// </summary>
    public class CTemplateEditorDlg : Form
    {
        private readonly string templatePath;
        private TextBox textTemplate;

        public CTemplateEditorDlg(string templatePath)
        {
            this.templatePath = templatePath;
            textTemplate = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(buttonOk);
            buttons.Controls.Add(buttonCancel);
            Controls.Add(textTemplate);
            Controls.Add(buttons);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Text = Path.GetFileName(templatePath);
            ClientSize = new System.Drawing.Size(600, 400);
            StartPosition = FormStartPosition.CenterParent;
            textTemplate.Text = File.ReadAllText(templatePath);
            FormClosing += delegate
            {
                if (DialogResult == DialogResult.OK)
                    File.WriteAllText(templatePath, textTemplate.Text);
            };
        }
    }
}
