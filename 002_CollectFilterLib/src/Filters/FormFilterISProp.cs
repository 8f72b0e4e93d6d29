using System;
using System.Windows.Forms;

namespace CollectFilterLib.Filters
{
    /// <summary>
    /// Edits one insertion-string condition of a filter: the string's index (from 1) and the
    /// mask it must match. OK hands both back in m_uIndex and m_strMask.
    /// </summary>
    public class FormFilterISProp : Form
    {
        public uint m_uIndex;
        public string m_strMask;

        private Label labelIndex;
        private NumericUpDown numericIndex;
        private Label labelMask;
        private TextBox textBoxMask;
        private Button buttonOk;
        private Button buttonCancel;

        public FormFilterISProp(uint uIndex, string strMask)
        {
            InitializeComponent();
            m_uIndex = uIndex;
            m_strMask = strMask;
            numericIndex.Value = Math.Max(uIndex, 1);
            textBoxMask.Text = strMask;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            m_uIndex = (uint)numericIndex.Value;
            m_strMask = textBoxMask.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.labelIndex = new Label();
            this.numericIndex = new NumericUpDown();
            this.labelMask = new Label();
            this.textBoxMask = new TextBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericIndex)).BeginInit();
            this.SuspendLayout();
            this.labelIndex.AutoSize = true;
            this.labelIndex.Location = new System.Drawing.Point(12, 15);
            this.labelIndex.Text = "Index";
            this.numericIndex.Location = new System.Drawing.Point(70, 12);
            this.numericIndex.Minimum = 1;
            this.numericIndex.Maximum = uint.MaxValue;
            this.numericIndex.Size = new System.Drawing.Size(60, 20);
            this.numericIndex.TabIndex = 0;
            this.labelMask.AutoSize = true;
            this.labelMask.Location = new System.Drawing.Point(12, 44);
            this.labelMask.Text = "Mask";
            this.textBoxMask.Location = new System.Drawing.Point(70, 41);
            this.textBoxMask.Size = new System.Drawing.Size(200, 20);
            this.textBoxMask.TabIndex = 1;
            this.buttonOk.Location = new System.Drawing.Point(114, 72);
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(195, 72);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 107);
            this.Controls.AddRange(new Control[] { this.labelIndex, this.numericIndex, this.labelMask, this.textBoxMask, this.buttonOk, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Insertion string";
            ((System.ComponentModel.ISupportInitialize)(this.numericIndex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
