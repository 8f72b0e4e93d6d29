/*
 * Dialog for editing SMTP login, password, authentication and SSL flags, the daily report time and
 * the agents flag. The caller assigns SmtpSettings, DailyReportTime and UseAgents before showing
 * it and reads them back after OK. Each getter builds its value fresh from the controls. Checkbox
 * handlers keep the credentials panel enabled only while authentication is on, and the
 * implicit-SSL box enabled only while SSL is on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ELMLib;

namespace EventManager
{
    public class Advanced : Form
    {
        private Button btnOk;
        private Button btnCancel;
        private PrivaLio.HLine hLineReports;
        private DateTimePicker dateTimePickerReportTime;
        private Label labelReportTime;
        private Label labelReports;
        private Label labelSmtp;
        private PrivaLio.HLine hLineSmtp;
        private MaskedTextBox tbSmtpPassword;
        private Label labelPassword;
        private MaskedTextBox tbSmtpLogin;
        private Label labelLogin;
        private CheckBox cbSmtpAuthProtect;
        private Panel groupBoxSmtpCreds;
        private CheckBox cbUseSSL;
        private CheckBox cbUseSSLImplicit;
        private PrivaLio.Controls.HelpIcon helpIcon1;
        private PrivaLio.Controls.HelpIcon helpIcon2;
        private CheckBox cbUseAgents;
        private IContainer components = null;

        public Advanced()
        {
            InitializeComponent();
            // InitializeComponent leaves this tooltip empty, so the text is set only after it
            // runs.
            helpIcon2.ToolTipText = Messages.AgentsToolTip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Advanced));
            btnOk = new Button();
            btnCancel = new Button();
            hLineReports = new PrivaLio.HLine();
            dateTimePickerReportTime = new DateTimePicker();
            labelReportTime = new Label();
            labelReports = new Label();
            labelSmtp = new Label();
            hLineSmtp = new PrivaLio.HLine();
            tbSmtpPassword = new MaskedTextBox();
            labelPassword = new Label();
            tbSmtpLogin = new MaskedTextBox();
            labelLogin = new Label();
            cbSmtpAuthProtect = new CheckBox();
            groupBoxSmtpCreds = new Panel();
            cbUseSSL = new CheckBox();
            cbUseSSLImplicit = new CheckBox();
            helpIcon1 = new PrivaLio.Controls.HelpIcon();
            helpIcon2 = new PrivaLio.Controls.HelpIcon();
            cbUseAgents = new CheckBox();
            groupBoxSmtpCreds.SuspendLayout();
            SuspendLayout();
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.Location = new Point(166, 243);
            btnOk.Name = StringResources.LookupString(-151521668);
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 11;
            btnOk.Text = StringResources.LookupString(-151550220);
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new EventHandler(btnOk_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(247, 243);
            btnCancel.Name = StringResources.LookupString(-151520710);
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 12;
            btnCancel.Text = StringResources.LookupString(-151550321);
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // hLineReports
            // 
            hLineReports.Location = new Point(100, 43);
            hLineReports.Name = StringResources.LookupString(-151547854);
            hLineReports.Size = new Size(222, 2);
            hLineReports.TabIndex = 1;
            hLineReports.TabStop = false;
            hLineReports.Tag = string.Empty;
            // 
            // dateTimePickerReportTime
            // 
            dateTimePickerReportTime.CustomFormat = StringResources.LookupString(-151521679);
            dateTimePickerReportTime.Format = DateTimePickerFormat.Custom;
            dateTimePickerReportTime.Location = new Point(247, 56);
            dateTimePickerReportTime.Name = StringResources.LookupString(-151521792);
            dateTimePickerReportTime.ShowUpDown = true;
            dateTimePickerReportTime.Size = new Size(75, 20);
            dateTimePickerReportTime.TabIndex = 3;
            // 
            // labelReportTime
            // 
            labelReportTime.AutoSize = true;
            labelReportTime.Location = new Point(16, 59);
            labelReportTime.Name = StringResources.LookupString(-151547739);
            labelReportTime.Size = new Size(176, 13);
            labelReportTime.TabIndex = 2;
            labelReportTime.Text = StringResources.LookupString(-151521746);
            // 
            // labelReports
            // 
            labelReports.AutoSize = true;
            labelReports.Location = new Point(8, 36);
            labelReports.Name = StringResources.LookupString(-151521344);
            labelReports.Size = new Size(86, 13);
            labelReports.TabIndex = 0;
            labelReports.Text = StringResources.LookupString(-151521321);
            // 
            // labelSmtp
            // 
            labelSmtp.AutoSize = true;
            labelSmtp.Location = new Point(8, 92);
            labelSmtp.Name = StringResources.LookupString(-151521310);
            labelSmtp.Size = new Size(78, 13);
            labelSmtp.TabIndex = 4;
            labelSmtp.Text = StringResources.LookupString(-151521295);
            // 
            // hLineSmtp
            // 
            hLineSmtp.Location = new Point(90, 99);
            hLineSmtp.Name = StringResources.LookupString(-151521379);
            hLineSmtp.Size = new Size(232, 2);
            hLineSmtp.TabIndex = 5;
            hLineSmtp.TabStop = false;
            hLineSmtp.Tag = string.Empty;
            // 
            // tbSmtpPassword
            // 
            tbSmtpPassword.Location = new Point(68, 30);
            tbSmtpPassword.Name = StringResources.LookupString(-151521392);
            tbSmtpPassword.Size = new Size(220, 20);
            tbSmtpPassword.TabIndex = 3;
            tbSmtpPassword.UseSystemPasswordChar = true;
            // 
            // labelPassword
            // 
            labelPassword.AutoSize = true;
            labelPassword.Location = new Point(6, 33);
            labelPassword.Name = StringResources.LookupString(-151521374);
            labelPassword.Size = new Size(56, 13);
            labelPassword.TabIndex = 2;
            labelPassword.Text = StringResources.LookupString(-151521360);
            // 
            // tbSmtpLogin
            // 
            tbSmtpLogin.Location = new Point(68, 4);
            tbSmtpLogin.Name = StringResources.LookupString(-151521469);
            tbSmtpLogin.Size = new Size(220, 20);
            tbSmtpLogin.TabIndex = 1;
            // 
            // labelLogin
            // 
            labelLogin.AutoSize = true;
            labelLogin.Location = new Point(6, 7);
            labelLogin.Name = StringResources.LookupString(-151521456);
            labelLogin.Size = new Size(61, 13);
            labelLogin.TabIndex = 0;
            labelLogin.Text = StringResources.LookupString(-151521434);
            // 
            // cbSmtpAuthProtect
            // 
            cbSmtpAuthProtect.AutoSize = true;
            cbSmtpAuthProtect.Location = new Point(19, 114);
            cbSmtpAuthProtect.Name = StringResources.LookupString(-151521424);
            cbSmtpAuthProtect.Size = new Size(148, 17);
            cbSmtpAuthProtect.TabIndex = 6;
            cbSmtpAuthProtect.Text = StringResources.LookupString(-151521536);
            cbSmtpAuthProtect.UseVisualStyleBackColor = true;
            cbSmtpAuthProtect.CheckedChanged += new EventHandler(cbRequiresAuthentication_CheckedChanged);
            // 
            // groupBoxSmtpCreds
            // 
            groupBoxSmtpCreds.Controls.Add(tbSmtpLogin);
            groupBoxSmtpCreds.Controls.Add(tbSmtpPassword);
            groupBoxSmtpCreds.Controls.Add(labelLogin);
            groupBoxSmtpCreds.Controls.Add(labelPassword);
            groupBoxSmtpCreds.Location = new Point(32, 137);
            groupBoxSmtpCreds.Name = StringResources.LookupString(-151521503);
            groupBoxSmtpCreds.Size = new Size(290, 54);
            groupBoxSmtpCreds.TabIndex = 7;
            // 
            // cbUseSSL
            // 
            cbUseSSL.AutoSize = true;
            cbUseSSL.Location = new Point(19, 197);
            cbUseSSL.Name = StringResources.LookupString(-151521487);
            cbUseSSL.Size = new Size(288, 17);
            cbUseSSL.TabIndex = 8;
            cbUseSSL.Text = StringResources.LookupString(-151522106);
            cbUseSSL.UseVisualStyleBackColor = true;
            cbUseSSL.CheckedChanged += (sender, e) => cbUseSSLImplicit.Enabled = cbUseSSL.Checked;
            // 
            // cbUseSSLImplicit
            // 
            cbUseSSLImplicit.AutoSize = true;
            cbUseSSLImplicit.Location = new Point(41, 220);
            cbUseSSLImplicit.Name = StringResources.LookupString(-151522165);
            cbUseSSLImplicit.Size = new Size(188, 17);
            cbUseSSLImplicit.TabIndex = 9;
            cbUseSSLImplicit.Text = StringResources.LookupString(-151522160);
            cbUseSSLImplicit.UseVisualStyleBackColor = true;
            // 
            // helpIcon1
            // 
            helpIcon1.Image = (Image)resources.GetObject(StringResources.LookupString(-151522232));
            helpIcon1.Location = new Point(235, 220);
            helpIcon1.Name = StringResources.LookupString(-151522218);
            helpIcon1.Size = new Size(16, 16);
            helpIcon1.TabIndex = 10;
            helpIcon1.TabStop = false;
            helpIcon1.ToolTipText = resources.GetString(StringResources.LookupString(-151522202));
            // 
            // helpIcon2
            // 
            helpIcon2.AutoScroll = true;
            helpIcon2.Image = (Image)resources.GetObject(StringResources.LookupString(-151547884));
            helpIcon2.Location = new Point(208, 12);
            helpIcon2.Name = StringResources.LookupString(-151547870);
            helpIcon2.Size = new Size(16, 16);
            helpIcon2.TabIndex = 16;
            helpIcon2.TabStop = false;
            helpIcon2.ToolTipText = string.Empty;
            // 
            // cbUseAgents
            // 
            cbUseAgents.AutoSize = true;
            cbUseAgents.Location = new Point(11, 12);
            cbUseAgents.Name = StringResources.LookupString(-151522294);
            cbUseAgents.Size = new Size(191, 17);
            cbUseAgents.TabIndex = 15;
            cbUseAgents.Text = StringResources.LookupString(-151522281);
            cbUseAgents.UseVisualStyleBackColor = true;
            cbUseAgents.CheckedChanged += (sender, e) => UseAgents = cbUseAgents.Checked;
            // 
            // Advanced
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(335, 278);
            Controls.Add(helpIcon2);
            Controls.Add(cbUseAgents);
            Controls.Add(helpIcon1);
            Controls.Add(cbUseSSLImplicit);
            Controls.Add(cbUseSSL);
            Controls.Add(groupBoxSmtpCreds);
            Controls.Add(cbSmtpAuthProtect);
            Controls.Add(labelSmtp);
            Controls.Add(hLineSmtp);
            Controls.Add(labelReports);
            Controls.Add(dateTimePickerReportTime);
            Controls.Add(labelReportTime);
            Controls.Add(hLineReports);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject(StringResources.LookupString(-151547427));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringResources.LookupString(-151521847);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringResources.LookupString(-151521826);
            groupBoxSmtpCreds.ResumeLayout(false);
            groupBoxSmtpCreds.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        public SmtpSettings SmtpSettings
        {
            get
            {
                var smtpSettings = new SmtpSettings();
                smtpSettings.Login = tbSmtpLogin.Text;
                smtpSettings.Password = tbSmtpPassword.Text;
                smtpSettings.UseAuthentication = cbSmtpAuthProtect.Checked;
                smtpSettings.UseSSL = cbUseSSL.Checked;
                smtpSettings.UseSSLImplicit = cbUseSSLImplicit.Checked;
                return smtpSettings;
            }
            set
            {
                tbSmtpLogin.Text = value.Login;
                tbSmtpPassword.Text = value.Password;
                cbSmtpAuthProtect.Checked = value.UseAuthentication;
                cbUseSSL.Checked = value.UseSSL;
                cbUseSSLImplicit.Checked = value.UseSSLImplicit;
                // Setting Checked raises CheckedChanged only when the value actually changes. Both
                // Enabled states are therefore set here directly, so they match the loaded
                // settings either way.
                cbUseSSLImplicit.Enabled = value.UseSSL;
                groupBoxSmtpCreds.Enabled = cbSmtpAuthProtect.Checked;
            }
        }

        public TimeSpan DailyReportTime
        {
            get
            {
                return dateTimePickerReportTime.Value.TimeOfDay;
            }
            set
            {
                // LCID 1033 is US English, which gets a 12-hour clock with AM/PM; every other
                // culture gets a 24-hour clock.
                dateTimePickerReportTime.CustomFormat = System.Globalization.CultureInfo.CurrentCulture.LCID == 1033 ? @"hh:mm:ss tt" : @"HH:mm:ss";
                // Only the time part matters here. The span is added to the picker's earliest
                // date, and the getter takes TimeOfDay back, so 14:30 in gives 14:30 out.
                dateTimePickerReportTime.Value = dateTimePickerReportTime.MinDate.Add(value);
            }
        }

        public bool UseAgents
        {
            get { return cbUseAgents.Checked; }
            set { cbUseAgents.Checked = value; }
        }

        void btnOk_Click(object sender, EventArgs e)
        {
            // Login and password are required only when authentication is on. If either is empty,
            // a message is shown and the dialog stays open, because DialogResult is set only after
            // both checks pass.
            if (cbSmtpAuthProtect.Checked)
            {
                if (string.IsNullOrEmpty(tbSmtpLogin.Text))
                {
                    MessageBox.Show(Messages.NoLogin(), Messages.AdvancedCaption(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                if (string.IsNullOrEmpty(tbSmtpPassword.Text))
                {
                    MessageBox.Show(Messages.NoPassword(), Messages.AdvancedCaption(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        void cbRequiresAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxSmtpCreds.Enabled = cbSmtpAuthProtect.Checked;
        }
    }
}
