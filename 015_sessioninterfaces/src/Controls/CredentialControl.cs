/*
 * Shows a service-account panel with a checkbox and login and password text boxes, and passes
 * their values in and out as a Credentials object through the Creds property. The checkbox's
 * CheckedChanged handler and the Creds setter both call UpdateControlAccessibility, so the two
 * text boxes end up enabled only while the checkbox is checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces.Controls
{
    // ReSharper disable once UnusedMember.Global
    public class CredentialControl : UserControl
    {
        #region VARIABLES

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private CheckBox cbUseCreds;
        private TextBox tbLogin;
        private TextBox tbPassword;
        private Label lblLogin;
        private Label lblPassword;
        private Label lblDescription2;
        private Label lblName;
        private Label lblDivider;

        public CredentialControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbUseCreds = new System.Windows.Forms.CheckBox();
            this.tbLogin = new System.Windows.Forms.TextBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblLogin = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblDescription2 = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblDivider = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbUseCreds
            // 
            this.cbUseCreds.AutoSize = true;
            this.cbUseCreds.Location = new System.Drawing.Point(23, 50);
            this.cbUseCreds.Name = "cbUseCreds";
            this.cbUseCreds.Size = new System.Drawing.Size(135, 17);
            this.cbUseCreds.TabIndex = 0;
            this.cbUseCreds.Text = "Use specified credentials";
            this.cbUseCreds.UseVisualStyleBackColor = true;
            this.cbUseCreds.CheckedChanged += new System.EventHandler(this.cbUseCreds_CheckedChanged);
            // 
            // tbLogin
            // 
            this.tbLogin.Location = new System.Drawing.Point(83, 73);
            this.tbLogin.Name = "tbLogin";
            this.tbLogin.Size = new System.Drawing.Size(239, 20);
            this.tbLogin.TabIndex = 1;
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(83, 96);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(239, 20);
            this.tbPassword.TabIndex = 2;
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // lblLogin
            // 
            this.lblLogin.AutoSize = true;
            this.lblLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblLogin.Location = new System.Drawing.Point(20, 76);
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.Size = new System.Drawing.Size(61, 13);
            this.lblLogin.TabIndex = 3;
            this.lblLogin.Text = "Username:";
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(20, 99);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(56, 13);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "Password:";
            // 
            // lblDescription2
            // 
            this.lblDescription2.Location = new System.Drawing.Point(20, 16);
            this.lblDescription2.Name = "lblDescription2";
            this.lblDescription2.Size = new System.Drawing.Size(302, 26);
            this.lblDescription2.TabIndex = 13;
            this.lblDescription2.Text = "Please specify which credentials EllaVan Data Discovery and Classification will u" +
    "se to collect information from target computers:";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblName.Location = new System.Drawing.Point(-3, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(97, 13);
            this.lblName.TabIndex = 11;
            this.lblName.Text = "Service Account";
            // 
            // lblDivider
            // 
            this.lblDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblDivider.Location = new System.Drawing.Point(53, 7);
            this.lblDivider.Name = "lblDivider";
            this.lblDivider.Size = new System.Drawing.Size(269, 1);
            this.lblDivider.TabIndex = 12;
            this.lblDivider.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CredentialControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblDescription2);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblDivider);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblLogin);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.tbLogin);
            this.Controls.Add(this.cbUseCreds);
            this.Name = "CredentialControl";
            this.Size = new System.Drawing.Size(324, 119);
            this.Load += new System.EventHandler(this.CredentialControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        #region PROPERTIES
        /// <summary>
        /// Each get builds a new Credentials from the current control values, so later edits in the
        /// controls don't change an object already returned.
        /// </summary>
        public Credentials Creds
        {
            get
            {
                var result = new Credentials
                {
                    Login = tbLogin.Text,
                    Password = tbPassword.Text,
                    UseCreds = cbUseCreds.Checked
                };

                return result;
            }
            set
            {
                tbLogin.Text = value.Login;
                tbPassword.Text = value.Password;
                cbUseCreds.Checked = value.UseCreds;

                // Needed because assigning Checked its current value raises no CheckedChanged, so
                // the event handler alone could leave the text boxes' enabled state out of step
                // with the checkbox.
                UpdateControlAccessibility();
            }
        }
        #endregion

        #region METHODS

        private void UpdateControlAccessibility()
        {
            var state = cbUseCreds.Checked;
            // The login and password fields follow the checkbox: checked enables both, unchecked
            // disables both while keeping whatever text they hold.
            tbLogin.Enabled = tbPassword.Enabled = state;
        }

        private void CredentialControl_Load(object sender, EventArgs e)
        {}

        #endregion

        private void cbUseCreds_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlAccessibility();
        }
    }
}
