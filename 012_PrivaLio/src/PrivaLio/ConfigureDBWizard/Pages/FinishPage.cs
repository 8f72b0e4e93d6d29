using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrivaLio.ConfigureDBWizard.Pages
{
    /// <summary>
    /// Last page: tells whether the configuration succeeded and, after an error, shows the
    /// message and stack trace the other pages left in Wizard.
    /// </summary>
    public class FinishPage : ExternalWizardPage
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblSubTitle;
        private Label lblText;
        private TextBox txtDetails;

        public FinishPage()
        {
            InitializeComponent();
        }

        private void FinishPage_SetActive(object sender, CancelEventArgs e)
        {
            Wizard wiz = GetWizard();
            if (wiz.Success)
            {
                lblText.Text = "The database configuration completed successfully.";
            }
            else if (!string.IsNullOrEmpty(Wizard.CommonMessage))
            {
                lblText.Text = Wizard.CommonMessage;
            }
            else
            {
                lblText.Text = "The database configuration did not complete.";
            }
            txtDetails.Visible = !wiz.Success && Wizard.ExFlag;
            txtDetails.Text = Wizard.ExMessage + Environment.NewLine + Wizard.ExStackTrace;
            wiz.EnabledCloseButton();
            SetWizardButtons(WizardButtons.Finish);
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
            this.txtDetails = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblSubTitle.Location = new System.Drawing.Point(170, 12);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.Size = new System.Drawing.Size(294, 52);
            this.lblSubTitle.TabIndex = 0;
            this.lblSubTitle.Text = "Completing the Database Configuration Wizard";
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(170, 76);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(304, 49);
            this.lblText.TabIndex = 1;
            // 
            // txtDetails
            // 
            this.txtDetails.Location = new System.Drawing.Point(170, 130);
            this.txtDetails.Multiline = true;
            this.txtDetails.Name = "txtDetails";
            this.txtDetails.ReadOnly = true;
            this.txtDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDetails.Size = new System.Drawing.Size(304, 180);
            this.txtDetails.TabIndex = 2;
            this.txtDetails.Visible = false;
            // 
            // FinishPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.lblSubTitle);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "FinishPage";
            this.Size = new System.Drawing.Size(497, 334);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.FinishPage_SetActive);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
