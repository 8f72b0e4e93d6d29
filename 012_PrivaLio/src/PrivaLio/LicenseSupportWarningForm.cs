/*
 * Shows a caller-supplied message followed by a formatted support sentence in one link label,
 * where only the support-page text is clickable. Setting MessageText rebuilds the label and
 * recomputes the link range. For a non-empty message, it also moves the checkbox and button below
 * the grown label and resizes the form. Closing with the checkbox ticked stores zero under
 * "LicenseSupportWarning" in the registry key obtained for product_code.
 */
namespace PrivaLio
{
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    public class LicenseSupportWarningForm : Form
    {
        private IContainer components;
        private Button btnOk;
        private CheckBox chShowType;
        private LinkLabel linkLabel1;
        public string product_code;
        private string productCode = null;
        private string productName;
        private string messageText = string.Empty;

        public LicenseSupportWarningForm()
        {
            this.InitializeComponent();
            // With messageText still empty, the label gets only the support sentence and the
            // designed layout is kept.
            this.UpdateMesageText();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrivaLio.LicenseSupportWarningForm));
            this.btnOk = new Button();
            this.chShowType = new CheckBox();
            this.linkLabel1 = new LinkLabel();
            base.SuspendLayout();
            this.btnOk.DialogResult = DialogResult.Cancel;
            this.btnOk.Location = new Point(0x13b, 0x40);
            this.btnOk.Name = "btnOK";
            this.btnOk.Size = new Size(0x4b, 0x17);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Close";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += delegate (object sender, EventArgs e) {
                RegistryKey orCreateWorkedRegistryKey = DB_Utils.GetOrCreateWorkedRegistryKey(string.Empty, this.product_code);
                if (this.chShowType.Checked)
                {
                    int num = 0;
                    orCreateWorkedRegistryKey.SetValue("LicenseSupportWarning", num);
                }
                base.Close();
            };
            this.chShowType.AutoSize = true;
            this.chShowType.Location = new Point(13, 0x44);
            this.chShowType.Name = "checkBox1";
            this.chShowType.Size = new Size(0x83, 0x11);
            this.chShowType.TabIndex = 0;
            this.chShowType.Text = "Do not show this warning again";
            this.chShowType.UseVisualStyleBackColor = true;
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = SystemColors.Control;
            this.linkLabel1.Location = new Point(10, 7);
            this.linkLabel1.MaximumSize = new Size(380, 500);
            this.linkLabel1.MinimumSize = new Size(380, 0x2a);
            this.linkLabel1.Name = "label";
            this.linkLabel1.Size = new Size(380, 0x34);
            this.linkLabel1.TabIndex = 4;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = resources.GetString("linkLabel1.Text");
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(delegate (object sender, LinkLabelLinkClickedEventArgs e) {
                if (!string.IsNullOrEmpty(this.productCode))
                {
                    Process.Start(UiResources.GetText161() + @"?src=" + productCode);
                }
                else
                {
                    Process.Start(UiResources.GetText161());
                }
            });
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnOk;
            base.ClientSize = new Size(0x192, 0x63);
            base.Controls.Add(this.linkLabel1);
            base.Controls.Add(this.chShowType);
            base.Controls.Add(this.btnOk);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MaximumSize = new Size(0x1a2, 500);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(0x198, 0x75);
            base.Name = "LicenseSupportWarningForm";
            base.ShowIcon = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Free Edition Warning";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        public string MessageText
        {
            get
            {
                return this.messageText;
            }
            set
            {
                this.messageText = value;
                this.UpdateMesageText();
            }
        }

        public string ProductCode
        {
            get
            {
                return this.productCode;
            }
            set
            {
                // Only used as the "src" query value when the link is clicked; the registry key
                // uses the product_code field instead.
                this.productCode = value;
            }
        }

        public string ProductName
        {
            get
            {
                return this.productName;
            }
            set
            {
                this.productName = value;
                this.Text = this.productName;
            }
        }

        private void UpdateMesageText()
        {
            string retailContactSupportPageLink = UiResources.GetText160();
            StringBuilder messageBuilder = new StringBuilder(this.messageText);
            messageBuilder.Append("\n\n");
            messageBuilder.Append(string.Format(UiResources.GetText159(), retailContactSupportPageLink));
            this.linkLabel1.Text = messageBuilder.ToString();
            int idx = this.linkLabel1.Text.IndexOf(retailContactSupportPageLink);
            // When the link text is absent, the range starts at messageText.Length + 1; for the
            // message "Hi" that is index 3, the second newline.
            idx = (idx != -1) ? idx : (this.messageText.Length + 1);
            this.linkLabel1.LinkArea = new LinkArea(idx, retailContactSupportPageLink.Length);
            if (!string.IsNullOrEmpty(this.messageText))
            {
                this.AdjustControlLayout();
            }
        }

        private void AdjustControlLayout()
        {
            this.chShowType.Top = this.linkLabel1.Bottom + 7;
            this.btnOk.Top = this.linkLabel1.Bottom + 3;
            // The form height ends 52 pixels below the checkbox, and the button sits 4 pixels
            // above the checkbox top.
            this.Height = this.chShowType.Bottom + 0x34;
        }
    }
}
