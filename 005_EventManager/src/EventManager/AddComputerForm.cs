/*
 * Shows a fixed-size dialog that asks for a computer name. OK closes it only when the trimmed name
 * is non-empty and is not in the list the caller passes in. The caller reads ComputerName
 * afterwards; Cancel closes the dialog without any checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EventManager
{
    public class AddComputerForm : Form
    {
        private Button btnCancel;
        private Button btnOk;
        private TextBox tbComputerName;
        private Label labelDescription;
        private Label labelComputerName;
        /// <summary>
        /// Names already taken. List.Contains compares them exactly, so the comparison is
        /// case-sensitive.
        /// </summary>
        private readonly List<string> disallowedNames;
        private IContainer components = null;

        public AddComputerForm(List<string> disallowedNames)
        {
            InitializeComponent();
            this.disallowedNames = disallowedNames;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddComputerForm));
            btnCancel = new Button();
            btnOk = new Button();
            tbComputerName = new TextBox();
            labelDescription = new Label();
            labelComputerName = new Label();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(272, 111);
            btnCancel.Name = StringResources.LookupString(-151520710);
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = StringResources.LookupString(-151550321);
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.Location = new Point(191, 111);
            btnOk.Name = StringResources.LookupString(-151520309);
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 1;
            btnOk.Text = StringResources.LookupString(-151550220);
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new EventHandler(btnOk_Click);
            // 
            // tbComputerName
            // 
            tbComputerName.Location = new Point(13, 33);
            tbComputerName.Name = StringResources.LookupString(-151520292);
            tbComputerName.Size = new Size(334, 20);
            tbComputerName.TabIndex = 0;
            // 
            // labelDescription
            // 
            labelDescription.Location = new Point(10, 65);
            labelDescription.Name = StringResources.LookupString(-151520275);
            labelDescription.Size = new Size(339, 45);
            labelDescription.TabIndex = 3;
            labelDescription.Text = StringResources.LookupString(-151520286);
            // 
            // labelComputerName
            // 
            labelComputerName.AutoSize = true;
            labelComputerName.Location = new Point(10, 17);
            labelComputerName.Name = StringResources.LookupString(-151521151);
            labelComputerName.Size = new Size(317, 13);
            labelComputerName.TabIndex = 5;
            labelComputerName.Text = StringResources.LookupString(-151521132);
            // 
            // AddComputerForm
            // 
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(359, 146);
            Controls.Add(labelComputerName);
            Controls.Add(labelDescription);
            Controls.Add(tbComputerName);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject(StringResources.LookupString(-151547427));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringResources.LookupString(-151521196);
            StartPosition = FormStartPosition.CenterParent;
            Text = StringResources.LookupString(-151521182);
            ResumeLayout(false);
            PerformLayout();
        }

        public string ComputerName { get { return tbComputerName.Text; } }

        /// <summary>
        /// OK has no DialogResult of its own, so a failed check leaves the dialog open for another
        /// try.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            if (!Validate())
                return;
            DialogResult = DialogResult.OK;
            Close();
        }

        bool Validate()
        {
            // The trimmed text is written back into the box, so ComputerName later returns it
            // trimmed. For example, " PC1 " becomes "PC1" and is rejected if the list holds "PC1",
            // while "pc1" passes.
            tbComputerName.Text = tbComputerName.Text.Trim();
            if (string.IsNullOrEmpty(tbComputerName.Text))
            {
                MessageBox.Show(Messages.CheckComputerName(), Messages.EventManagerCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (disallowedNames.Contains(tbComputerName.Text))
            {
                MessageBox.Show(Messages.ComputerNameAlreadyExist(), Messages.CheckComputerNameCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
