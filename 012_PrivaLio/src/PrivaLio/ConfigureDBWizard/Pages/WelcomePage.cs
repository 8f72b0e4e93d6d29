using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace PrivaLio.ConfigureDBWizard.Pages
{
    public class WelcomePage : ExternalWizardPage
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblSubTitle;
        private Label lblText;
        private LinkLabel linkLabel1;
        private Label label1;

        public WelcomePage()
        {
            InitializeComponent();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkLabel1.LinkVisited = true;
            // If the link cannot be opened, the failure is only written to debug output and the
            // user sees nothing.
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor.example");
            }
            catch (System.Exception)
            {
                System.Diagnostics.Debug.WriteLine("Unabable to open link " + linkLabel1.Text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblSubTitle = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblSubTitle.Location = new System.Drawing.Point(170, 12);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.Size = new System.Drawing.Size(294, 52);
            this.lblSubTitle.TabIndex = 34;
            this.lblSubTitle.Text = "Welcome to the Database Configuration Wizard";
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(170, 76);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(304, 49);
            this.lblText.TabIndex = 35;
            this.lblText.Text = "This wizard helps you configure EllaVan Server database and database components.";
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(373, 312);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(121, 13);
            this.linkLabel1.TabIndex = 43;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "http://www.vendor.example";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(170, 312);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(191, 13);
            this.label1.TabIndex = 42;
            this.label1.Text = "© 2011 EllaVan Corporation. All Rights Reserved.";
            // 
            // WelcomePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.lblSubTitle);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "WelcomePage";
            this.Size = new System.Drawing.Size(497, 334);
            this.SetActive += new System.ComponentModel.CancelEventHandler((object sender, System.ComponentModel.CancelEventArgs e) => {
            this.SetWizardButtons(WizardButtons.Next | WizardButtons.Cancel);
        });
            this.WizardNext += new WizardPageEventHandler((object sender, WizardPageEventArgs e) =>
        {
            this.SetWizardButtons(WizardButtons.None);
        });
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
