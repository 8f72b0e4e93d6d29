/*
 * A wizard page that edits the settings held in an IUTConfigurator and writes them back to the
 * provider proxy. The page's Load event runs Load_Provider, which loads OUMoveConfig from
 * clientProxy.ProviderConfiguration and copies its values into the controls. As the user works,
 * CheckedChanged and LostFocus handlers write each control's value straight into
 * OUMoveConfig.Configuration. OnNext serialises that shared object back to the proxy. When
 * isFullLic is false, checking a gated option undoes the check, shows a message and disables that
 * option group through TryExpOn.
 */
using IUTLib;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.IUTProvider.IUTConfiguration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PrivaLio;
using PrivaLio.Controls;
using PrivaLio.WizardFramework;
using sessioninterfaces;

namespace EllaVan.IUTProvider.Forms
{
    public class ProviderWizardPage : WizardPage
    {
        private Label label11;

        private Label label12;

        private Label label15;

        private Button button3;

        private TextBox textBox5;

        private Label label16;

        private CheckBox checkBox7;

        private CheckBox checkBox8;

        private Label label18;

        private CNumericTextBox cNumericTextBox4;

        private Button button4;

        private TextBox textBox3;

        private Label label20;

        private Label label21;

        private Label label22;

        private CNumericTextBox cNumericTextBox1;

        private Label label23;

        private Label label24;

        private Label label25;

        private Label label26;

        private Label label27;

        private CNumericTextBox cNumericTextBox2;

        private CNumericTextBox cNumericTextBox3;

        private CNumericTextBox cNumericTextBox5;

        private CNumericTextBox cNumericTextBox6;

        private CheckBox checkBox3;

        private CheckBox checkBox4;

        private CheckBox checkBox5;

        private CheckBox checkBox6;

        private HelpIcon helpIcon7;

        private CheckBox cbxOnce;

        private readonly System.ComponentModel.IContainer components;

        private CheckBox chkboxDelTree;

        private Label label1;

        private Label label2;

        private CheckBox chkboxSendUser;

        /// <summary>
        /// Shared configuration object that every handler on this page reads from and writes to; it
        /// is filled by Load_Provider and serialised by Save_Provider.
        /// </summary>
        private readonly IUTConfigurator OUMoveConfig = new IUTConfigurator();

        private readonly IChangeReporterProviderClientProxy clientProxy;

        /// <summary>
        /// Fixed at construction time; each gated CheckedChanged handler reads it to decide whether
        /// to apply a check or undo it.
        /// </summary>
        private readonly bool isFullLic;

        /// <summary>
        /// Holds the result of CurrentConfigured; when true, ChkBoxinit resets the OU filter to the
        /// managed object.
        /// </summary>
        private bool firstLoad;

        private bool changed;

        public ProviderWizardPage(WizardSheet wizard, IChangeReporterProviderClientProxy clientProxy)
            : base(wizard)
        {
            this.clientProxy = clientProxy;
            base.Headline = ProviderResources.GetHelpText();
            isFullLic = AD_Utils.IsFullVersion(StringDecoder.DecodeString(1674641567));
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires most handlers as inline delegates that write into OUMoveConfig. The mail textbox
        /// splits its text on the separator characters and drops empty pieces, so two separators in
        /// a row give no blank entry, and each address it keeps is stored as Checked. The test
        /// button passes the checked addresses and the SMTP sender, server and port of the
        /// ChangeReporterConfigurator to SharedFuncs.Verify, and it only traces any failure.
        /// Loading is attached to the Load event at the end, so the configuration is loaded after
        /// every handler is in place.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProviderWizardPage));
            label11 = new Label();
            label12 = new Label();
            label15 = new Label();
            button3 = new Button();
            textBox5 = new TextBox();
            label16 = new Label();
            checkBox7 = new CheckBox();
            checkBox8 = new CheckBox();
            label18 = new Label();
            cNumericTextBox4 = new CNumericTextBox();
            button4 = new Button();
            textBox3 = new TextBox();
            label20 = new Label();
            label21 = new Label();
            label22 = new Label();
            cNumericTextBox1 = new CNumericTextBox();
            label23 = new Label();
            label24 = new Label();
            label25 = new Label();
            label26 = new Label();
            label27 = new Label();
            cNumericTextBox2 = new CNumericTextBox();
            cNumericTextBox3 = new CNumericTextBox();
            cNumericTextBox5 = new CNumericTextBox();
            cNumericTextBox6 = new CNumericTextBox();
            checkBox3 = new CheckBox();
            checkBox4 = new CheckBox();
            checkBox5 = new CheckBox();
            checkBox6 = new CheckBox();
            helpIcon7 = new HelpIcon();
            cbxOnce = new CheckBox();
            chkboxDelTree = new CheckBox();
            label1 = new Label();
            label2 = new Label();
            chkboxSendUser = new CheckBox();
            SuspendLayout();
            label11.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            label11.Location = new System.Drawing.Point(57, 284);
            label11.Name = StringDecoder.DecodeString(1674644286);
            label11.Size = new System.Drawing.Size(422, 2);
            label11.TabIndex = 27;
            label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label12.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            label12.Location = new System.Drawing.Point(52, 34);
            label12.Name = StringDecoder.DecodeString(1674644264);
            label12.Size = new System.Drawing.Size(428, 2);
            label12.TabIndex = 5;
            label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label15.AutoSize = true;
            label15.Location = new System.Drawing.Point(11, 277);
            label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label15.Name = StringDecoder.DecodeString(1674643898);
            label15.Size = new System.Drawing.Size(53, 13);
            label15.TabIndex = 26;
            label15.Text = StringDecoder.DecodeString(1674644250);
            button3.BackColor = System.Drawing.SystemColors.Control;
            button3.Location = new System.Drawing.Point(406, 295);
            button3.Margin = new System.Windows.Forms.Padding(2);
            button3.Name = StringDecoder.DecodeString(1674644234);
            button3.Size = new System.Drawing.Size(75, 23);
            button3.TabIndex = 31;
            button3.Text = StringDecoder.DecodeString(1674644346);
            button3.UseVisualStyleBackColor = true;
            button3.Click += delegate
            {
                try
                {
                    EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator = (EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator)clientProxy.ChangeReporterConfigurator;
                    string toAddress = TakeMailsFromList();
                    string fromAddress = changeReporterConfigurator.Configuration.Settings.SMTPSettings.FromAddress;
                    string server = changeReporterConfigurator.Configuration.Settings.SMTPSettings.ServerName;
                    string port = changeReporterConfigurator.Configuration.Settings.SMTPSettings.Port.ToString();
                    IUTLib.SharedFuncs.Verify(toAddress, fromAddress, server, port);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(StringDecoder.DecodeString(1674641432) + ex.Message);
                    Trace.TraceError(StringDecoder.DecodeString(1674641445) + ex.StackTrace);
                }
            };
            textBox5.Location = new System.Drawing.Point(121, 297);
            textBox5.Margin = new System.Windows.Forms.Padding(2);
            textBox5.Name = StringDecoder.DecodeString(1674644325);
            textBox5.Size = new System.Drawing.Size(259, 20);
            textBox5.TabIndex = 29;
            textBox5.LostFocus += delegate
            {
                string[] mails = textBox5.Text.Split(StringDecoder.DecodeString(1674641658).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                List<MailAddress> list = new List<MailAddress>();
                foreach (string mail in mails)
                {
                    MailAddress mailAddress = new MailAddress();
                    mailAddress.Checked = true;
                    mailAddress.Mail = mail;
                    list.Add(mailAddress);
                }
                OUMoveConfig.Configuration.MailAddresses = list;
            };
            label16.AutoSize = true;
            label16.Location = new System.Drawing.Point(40, 300);
            label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label16.Name = StringDecoder.DecodeString(1674644312);
            label16.Size = new System.Drawing.Size(77, 13);
            label16.TabIndex = 28;
            label16.Text = StringDecoder.DecodeString(1674644298);
            checkBox7.AutoSize = true;
            checkBox7.Location = new System.Drawing.Point(43, 152);
            checkBox7.Margin = new System.Windows.Forms.Padding(2);
            checkBox7.Name = StringDecoder.DecodeString(1674644668);
            checkBox7.Size = new System.Drawing.Size(128, 17);
            checkBox7.TabIndex = 21;
            checkBox7.Text = StringDecoder.DecodeString(1674644631);
            checkBox7.UseVisualStyleBackColor = true;
            checkBox7.CheckedChanged += new System.EventHandler(checkBox7_CheckedChanged);
            checkBox8.AutoSize = true;
            checkBox8.Location = new System.Drawing.Point(43, 213);
            checkBox8.Margin = new System.Windows.Forms.Padding(2);
            checkBox8.Name = StringDecoder.DecodeString(1674644723);
            checkBox8.Size = new System.Drawing.Size(158, 17);
            checkBox8.TabIndex = 25;
            checkBox8.Text = StringDecoder.DecodeString(1674644706);
            checkBox8.UseVisualStyleBackColor = true;
            checkBox8.CheckedChanged += delegate
            {
                if (!isFullLic)
                {
                    if (checkBox8.Checked)
                    {
                        checkBox8.Checked = false;
                        OUMoveConfig.Configuration.SendNotifyManags = false;
                        MessageBox.Show(ProviderResources.GetDetailsText(), ProviderResources.GetSummaryText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        TryExpOn();
                    }
                }
                else
                {
                    OUMoveConfig.Configuration.IncludeCompAccts = checkBox8.Checked;
                }
            };
            label18.AutoSize = true;
            label18.Location = new System.Drawing.Point(394, 153);
            label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label18.Name = StringDecoder.DecodeString(1674644674);
            label18.Size = new System.Drawing.Size(85, 13);
            label18.TabIndex = 23;
            label18.Text = StringDecoder.DecodeString(1674644684);
            cNumericTextBox4.Enabled = false;
            cNumericTextBox4.Location = new System.Drawing.Point(335, 150);
            cNumericTextBox4.Margin = new System.Windows.Forms.Padding(2);
            cNumericTextBox4.Name = StringDecoder.DecodeString(1674644523);
            cNumericTextBox4.Size = new System.Drawing.Size(47, 20);
            cNumericTextBox4.TabIndex = 22;
            cNumericTextBox4.Text = StringDecoder.DecodeString(1674644511);
            cNumericTextBox4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            cNumericTextBox4.LostFocus += new System.EventHandler(OnLostFocusDelDay);
            button4.BackColor = System.Drawing.SystemColors.Control;
            button4.Enabled = false;
            button4.Font = new System.Drawing.Font(StringDecoder.DecodeString(1674644485), 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            button4.Location = new System.Drawing.Point(451, 126);
            button4.Margin = new System.Windows.Forms.Padding(2);
            button4.Name = StringDecoder.DecodeString(1674644578);
            button4.Size = new System.Drawing.Size(30, 23);
            button4.TabIndex = 20;
            button4.Text = StringDecoder.DecodeString(1674644563);
            button4.UseVisualStyleBackColor = true;
            button4.Click += new System.EventHandler(button4_Click);
            textBox3.Enabled = false;
            textBox3.Location = new System.Drawing.Point(117, 128);
            textBox3.Margin = new System.Windows.Forms.Padding(2);
            textBox3.Name = StringDecoder.DecodeString(1674644569);
            textBox3.ReadOnly = true;
            textBox3.Size = new System.Drawing.Size(330, 20);
            textBox3.TabIndex = 19;
            textBox3.LostFocus += delegate
            {
                OUMoveConfig.Configuration.StrOU = textBox3.Text;
            };
            label20.AutoSize = true;
            label20.Location = new System.Drawing.Point(61, 131);
            label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label20.Name = StringDecoder.DecodeString(1674644550);
            label20.Size = new System.Drawing.Size(55, 13);
            label20.TabIndex = 18;
            label20.Text = StringDecoder.DecodeString(1674644913);
            label21.AutoSize = true;
            label21.Location = new System.Drawing.Point(10, 26);
            label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label21.Name = StringDecoder.DecodeString(1674644898);
            label21.Size = new System.Drawing.Size(42, 13);
            label21.TabIndex = 4;
            label21.Text = StringDecoder.DecodeString(1674644909);
            label22.AutoSize = true;
            label22.Location = new System.Drawing.Point(394, 10);
            label22.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label22.Name = StringDecoder.DecodeString(1674644895);
            label22.Size = new System.Drawing.Size(85, 13);
            label22.TabIndex = 3;
            label22.Text = StringDecoder.DecodeString(1674644684);
            cNumericTextBox1.Location = new System.Drawing.Point(336, 7);
            cNumericTextBox1.Margin = new System.Windows.Forms.Padding(2);
            cNumericTextBox1.Name = StringDecoder.DecodeString(1674644874);
            cNumericTextBox1.Size = new System.Drawing.Size(47, 20);
            cNumericTextBox1.TabIndex = 2;
            cNumericTextBox1.Text = StringDecoder.DecodeString(1674644986);
            cNumericTextBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            cNumericTextBox1.LostFocus += delegate
            {
                int dayExpPeriod;
                if (int.TryParse(cNumericTextBox1.Text, out dayExpPeriod))
                {
                    OUMoveConfig.Configuration.DayExpPeriod = dayExpPeriod;
                }
            };
            label23.AutoSize = true;
            label23.Location = new System.Drawing.Point(10, 10);
            label23.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label23.Name = StringDecoder.DecodeString(1674643919);
            label23.Size = new System.Drawing.Size(135, 13);
            label23.TabIndex = 1;
            label23.Text = StringDecoder.DecodeString(1674644961);
            label24.AutoSize = true;
            label24.Location = new System.Drawing.Point(394, 109);
            label24.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label24.Name = StringDecoder.DecodeString(1674644934);
            label24.Size = new System.Drawing.Size(85, 13);
            label24.TabIndex = 17;
            label24.Text = StringDecoder.DecodeString(1674644684);
            label25.AutoSize = true;
            label25.Location = new System.Drawing.Point(394, 88);
            label25.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label25.Name = StringDecoder.DecodeString(1674644785);
            label25.Size = new System.Drawing.Size(85, 13);
            label25.TabIndex = 14;
            label25.Text = StringDecoder.DecodeString(1674644684);
            label26.AutoSize = true;
            label26.Location = new System.Drawing.Point(394, 67);
            label26.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label26.Name = StringDecoder.DecodeString(1674644796);
            label26.Size = new System.Drawing.Size(85, 13);
            label26.TabIndex = 11;
            label26.Text = StringDecoder.DecodeString(1674644684);
            label27.AutoSize = true;
            label27.Location = new System.Drawing.Point(394, 46);
            label27.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label27.Name = StringDecoder.DecodeString(1674643826);
            label27.Size = new System.Drawing.Size(85, 13);
            label27.TabIndex = 8;
            label27.Text = StringDecoder.DecodeString(1674644684);
            cNumericTextBox2.Enabled = false;
            cNumericTextBox2.Location = new System.Drawing.Point(335, 106);
            cNumericTextBox2.Margin = new System.Windows.Forms.Padding(2);
            cNumericTextBox2.Name = StringDecoder.DecodeString(1674644783);
            cNumericTextBox2.Size = new System.Drawing.Size(47, 20);
            cNumericTextBox2.TabIndex = 16;
            cNumericTextBox2.Text = StringDecoder.DecodeString(1674644739);
            cNumericTextBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            cNumericTextBox2.LostFocus += new System.EventHandler(OnLostFocusMoveOUDay);
            cNumericTextBox3.Enabled = false;
            cNumericTextBox3.Location = new System.Drawing.Point(335, 85);
            cNumericTextBox3.Margin = new System.Windows.Forms.Padding(2);
            cNumericTextBox3.Name = StringDecoder.DecodeString(1674644745);
            cNumericTextBox3.Size = new System.Drawing.Size(47, 20);
            cNumericTextBox3.TabIndex = 13;
            cNumericTextBox3.Text = StringDecoder.DecodeString(1674644860);
            cNumericTextBox3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            cNumericTextBox3.LostFocus += new System.EventHandler(OnLostFocusDisAcc);
            cNumericTextBox5.Enabled = false;
            cNumericTextBox5.Location = new System.Drawing.Point(336, 64);
            cNumericTextBox5.Margin = new System.Windows.Forms.Padding(2);
            cNumericTextBox5.Name = StringDecoder.DecodeString(1674644843);
            cNumericTextBox5.Size = new System.Drawing.Size(47, 20);
            cNumericTextBox5.TabIndex = 10;
            cNumericTextBox5.Text = StringDecoder.DecodeString(1674644830);
            cNumericTextBox5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            cNumericTextBox5.LostFocus += new System.EventHandler(OnLostFocusPasswordACC);
            cNumericTextBox6.Enabled = false;
            cNumericTextBox6.Location = new System.Drawing.Point(335, 43);
            cNumericTextBox6.Margin = new System.Windows.Forms.Padding(2);
            cNumericTextBox6.Name = StringDecoder.DecodeString(1674644805);
            cNumericTextBox6.Size = new System.Drawing.Size(47, 20);
            cNumericTextBox6.TabIndex = 7;
            cNumericTextBox6.Text = StringDecoder.DecodeString(1674645177);
            cNumericTextBox6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            cNumericTextBox6.LostFocus += new System.EventHandler(OnLostFocusSendToMan);
            checkBox3.AutoSize = true;
            checkBox3.Location = new System.Drawing.Point(43, 108);
            checkBox3.Margin = new System.Windows.Forms.Padding(2);
            checkBox3.Name = StringDecoder.DecodeString(1674645152);
            checkBox3.Size = new System.Drawing.Size(156, 17);
            checkBox3.TabIndex = 15;
            checkBox3.Text = StringDecoder.DecodeString(1674645136);
            checkBox3.UseVisualStyleBackColor = true;
            checkBox3.CheckedChanged += delegate
            {
                if (!isFullLic)
                {
                    if (checkBox3.Checked)
                    {
                        checkBox3.Checked = false;
                        OUMoveConfig.Configuration.SendNotifyManags = false;
                        MessageBox.Show(ProviderResources.GetDetailsText(), ProviderResources.GetSummaryText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        TryExpOn();
                    }
                }
                else if (checkBox3.Checked)
                {
                    label20.Enabled = true;
                    cNumericTextBox2.Enabled = true;
                    textBox3.Enabled = true;
                    button4.Enabled = true;
                    OUMoveConfig.Configuration.MoveToOU = true;
                }
                else
                {
                    label20.Enabled = false;
                    cNumericTextBox2.Enabled = false;
                    textBox3.Enabled = false;
                    button4.Enabled = false;
                    OUMoveConfig.Configuration.MoveToOU = false;
                }
            };
            checkBox4.AutoSize = true;
            checkBox4.Location = new System.Drawing.Point(43, 87);
            checkBox4.Margin = new System.Windows.Forms.Padding(2);
            checkBox4.Name = StringDecoder.DecodeString(1674645238);
            checkBox4.Size = new System.Drawing.Size(127, 17);
            checkBox4.TabIndex = 12;
            checkBox4.Text = StringDecoder.DecodeString(1674645221);
            checkBox4.UseVisualStyleBackColor = true;
            checkBox4.CheckedChanged += delegate
            {
                if (!isFullLic)
                {
                    if (checkBox4.Checked)
                    {
                        checkBox4.Checked = false;
                        OUMoveConfig.Configuration.SendNotifyManags = false;
                        MessageBox.Show(ProviderResources.GetDetailsText(), ProviderResources.GetSummaryText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        TryExpOn();
                    }
                }
                else if (checkBox4.Checked)
                {
                    cNumericTextBox3.Enabled = true;
                    OUMoveConfig.Configuration.DisableAccounts = true;
                }
                else
                {
                    cNumericTextBox3.Enabled = false;
                    OUMoveConfig.Configuration.DisableAccounts = false;
                }
            };
            checkBox5.AutoSize = true;
            checkBox5.Location = new System.Drawing.Point(43, 66);
            checkBox5.Margin = new System.Windows.Forms.Padding(2);
            checkBox5.Name = StringDecoder.DecodeString(1674645185);
            checkBox5.Size = new System.Drawing.Size(152, 17);
            checkBox5.TabIndex = 9;
            checkBox5.Text = StringDecoder.DecodeString(1674645040);
            checkBox5.UseVisualStyleBackColor = true;
            checkBox5.CheckedChanged += delegate
            {
                if (!isFullLic)
                {
                    if (checkBox5.Checked)
                    {
                        checkBox5.Checked = false;
                        OUMoveConfig.Configuration.SendNotifyManags = false;
                        MessageBox.Show(ProviderResources.GetDetailsText(), ProviderResources.GetSummaryText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        TryExpOn();
                    }
                }
                else
                {
                    cNumericTextBox5.Enabled = checkBox5.Checked;
                    OUMoveConfig.Configuration.PasswAccts = checkBox5.Checked;
                }
            };
            checkBox6.AutoSize = true;
            checkBox6.Location = new System.Drawing.Point(43, 45);
            checkBox6.Margin = new System.Windows.Forms.Padding(2);
            checkBox6.Name = StringDecoder.DecodeString(1674645008);
            checkBox6.Size = new System.Drawing.Size(121, 17);
            checkBox6.TabIndex = 6;
            checkBox6.Text = StringDecoder.DecodeString(1674644992);
            checkBox6.UseVisualStyleBackColor = true;
            checkBox6.CheckedChanged += delegate
            {
                if (!isFullLic)
                {
                    if (checkBox6.Checked)
                    {
                        checkBox6.Checked = false;
                        OUMoveConfig.Configuration.SendNotifyManags = false;
                        MessageBox.Show(ProviderResources.GetDetailsText(), ProviderResources.GetSummaryText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        TryExpOn();
                    }
                }
                else
                {
                    cNumericTextBox6.Enabled = checkBox6.Checked;
                    OUMoveConfig.Configuration.SendNotifyManags = checkBox6.Checked;
                }
            };
            helpIcon7.Image = (System.Drawing.Image)resources.GetObject(StringDecoder.DecodeString(1674645117));
            helpIcon7.Location = new System.Drawing.Point(385, 300);
            helpIcon7.Name = StringDecoder.DecodeString(1674645072);
            helpIcon7.Size = new System.Drawing.Size(16, 16);
            helpIcon7.TabIndex = 30;
            helpIcon7.TabStop = false;
            helpIcon7.ToolTipText = StringDecoder.DecodeString(1674645057);
            cbxOnce.AutoSize = true;
            cbxOnce.Location = new System.Drawing.Point(43, 191);
            cbxOnce.Margin = new System.Windows.Forms.Padding(2);
            cbxOnce.Name = StringDecoder.DecodeString(1674645384);
            cbxOnce.Size = new System.Drawing.Size(134, 17);
            cbxOnce.TabIndex = 24;
            cbxOnce.Text = StringDecoder.DecodeString(1674645475);
            cbxOnce.UseVisualStyleBackColor = true;
            cbxOnce.CheckedChanged += new System.EventHandler(cbxOnce_CheckedChanged);
            chkboxDelTree.AutoSize = true;
            chkboxDelTree.Location = new System.Drawing.Point(43, 235);
            chkboxDelTree.Name = StringDecoder.DecodeString(1674645471);
            chkboxDelTree.Size = new System.Drawing.Size(321, 17);
            chkboxDelTree.TabIndex = 33;
            chkboxDelTree.Text = StringDecoder.DecodeString(1674645455);
            chkboxDelTree.UseVisualStyleBackColor = true;
            chkboxDelTree.CheckedChanged += new System.EventHandler(chkboxDelTree_CheckedChanged);
            label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            label1.Location = new System.Drawing.Point(49, 178);
            label1.Name = StringDecoder.DecodeString(1674645260);
            label1.Size = new System.Drawing.Size(430, 2);
            label1.TabIndex = 35;
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(10, 171);
            label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label2.Name = StringDecoder.DecodeString(1674643692);
            label2.Size = new System.Drawing.Size(38, 13);
            label2.TabIndex = 34;
            label2.Text = StringDecoder.DecodeString(1674645374);
            chkboxSendUser.AutoSize = true;
            chkboxSendUser.Location = new System.Drawing.Point(43, 258);
            chkboxSendUser.Name = StringDecoder.DecodeString(1674645354);
            chkboxSendUser.Size = new System.Drawing.Size(151, 17);
            chkboxSendUser.TabIndex = 36;
            chkboxSendUser.Text = StringDecoder.DecodeString(1674645312);
            chkboxSendUser.UseVisualStyleBackColor = true;
            chkboxSendUser.CheckedChanged += new System.EventHandler(chkboxSendUser_CheckedChanged);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScroll = true;
            base.Controls.Add(chkboxSendUser);
            base.Controls.Add(label1);
            base.Controls.Add(label2);
            base.Controls.Add(chkboxDelTree);
            base.Controls.Add(cbxOnce);
            base.Controls.Add(helpIcon7);
            base.Controls.Add(label12);
            base.Controls.Add(label15);
            base.Controls.Add(button3);
            base.Controls.Add(textBox5);
            base.Controls.Add(label16);
            base.Controls.Add(checkBox7);
            base.Controls.Add(checkBox8);
            base.Controls.Add(label18);
            base.Controls.Add(cNumericTextBox4);
            base.Controls.Add(button4);
            base.Controls.Add(textBox3);
            base.Controls.Add(label20);
            base.Controls.Add(label21);
            base.Controls.Add(label22);
            base.Controls.Add(cNumericTextBox1);
            base.Controls.Add(label23);
            base.Controls.Add(label24);
            base.Controls.Add(label25);
            base.Controls.Add(label26);
            base.Controls.Add(label27);
            base.Controls.Add(cNumericTextBox2);
            base.Controls.Add(cNumericTextBox3);
            base.Controls.Add(cNumericTextBox5);
            base.Controls.Add(cNumericTextBox6);
            base.Controls.Add(checkBox3);
            base.Controls.Add(checkBox4);
            base.Controls.Add(checkBox5);
            base.Controls.Add(checkBox6);
            base.Controls.Add(label11);
            base.Margin = new System.Windows.Forms.Padding(4);
            base.Name = StringDecoder.DecodeString(1674641568);
            base.Size = new System.Drawing.Size(499, 339);
            base.Load += delegate
            {
                Load_Provider();
            };
            ResumeLayout(false);
            PerformLayout();
        }

        private void Load_Provider()
        {
            // Loading must come first because CurrentConfigured and ChkBoxinit both work on the
            // loaded configuration.
            OUMoveConfig.Load(clientProxy.ProviderConfiguration);
            firstLoad = CurrentConfigured();
            ChkBoxinit();
        }

        private bool CurrentConfigured()
        {
            // clientProxy must be a ProviderReference whose ManagedObject is a ManagedObject;
            // otherwise these casts throw InvalidCastException.
            ProviderReference providerReference = (ProviderReference)(object)clientProxy;
            ManagedObject managedObject = (ManagedObject)providerReference.ManagedObject;
            return managedObject.TypeName.ToLower() == StringDecoder.DecodeString(1674644416);
        }

        private void Save_Provider()
        {
            try
            {
                // Only COMException is caught and shown to the user, so any other exception from
                // Save or from the proxy setter propagates to the caller.
                clientProxy.ProviderConfiguration = OUMoveConfig.Save();
            }
            catch (COMException ex)
            {
                MessageBox.Show(this, ex.Message, ProviderResources.GetNotesText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        public override bool OnNext()
        {
            // Returns true even after Save_Provider has shown an error, so the wizard still moves
            // on.
            Save_Provider();
            return true;
        }

        private void ChkBoxinit()
        {
            // Assigning Checked raises each CheckedChanged handler. Without a full licence, a
            // stored true is unchecked at once, the message is shown and TryExpOn runs. With a
            // full licence, the handler writes the same value back.
            checkBox6.Checked = OUMoveConfig.Configuration.SendNotifyManags;
            checkBox5.Checked = OUMoveConfig.Configuration.PasswAccts;
            checkBox4.Checked = OUMoveConfig.Configuration.DisableAccounts;
            checkBox3.Checked = OUMoveConfig.Configuration.MoveToOU;
            checkBox7.Checked = OUMoveConfig.Configuration.DeleteAccts;
            checkBox8.Checked = OUMoveConfig.Configuration.IncludeCompAccts;
            cbxOnce.Checked = OUMoveConfig.Configuration.IncludeUserAccts;
            chkboxDelTree.Checked = OUMoveConfig.Configuration.DeleteTree;
            chkboxSendUser.Checked = OUMoveConfig.Configuration.OnceNotifyManager;
            cNumericTextBox1.Text = OUMoveConfig.Configuration.DayExpPeriod.ToString();
            cNumericTextBox6.Text = OUMoveConfig.Configuration.DaySendToManags.ToString();
            cNumericTextBox5.Text = OUMoveConfig.Configuration.DayPasswAccts.ToString();
            cNumericTextBox3.Text = OUMoveConfig.Configuration.DayDisableAccts.ToString();
            cNumericTextBox2.Text = OUMoveConfig.Configuration.DayPeriodMoveTo.ToString();
            cNumericTextBox4.Text = OUMoveConfig.Configuration.DayDeleteAccts.ToString();
            textBox3.Text = OUMoveConfig.Configuration.StrOU;
            // If no address is checked, the result is an empty string, and the list is replaced
            // below by a single checked address, the admin default mail.
            string text = TakeMailsFromList();
            textBox5.Text = text;
            if (string.IsNullOrEmpty(textBox5.Text))
            {
                textBox5.Text = Shared_Methods.GetAdminDefaultMail();
                List<MailAddress> list = new List<MailAddress>();
                MailAddress mailAddress = new MailAddress();
                mailAddress.Checked = true;
                mailAddress.Mail = textBox5.Text;
                list.Add(mailAddress);
                OUMoveConfig.Configuration.MailAddresses = list;
            }
            // Runs after every Checked assignment above. The dependent inputs start out disabled
            // in the designer, so this only needs to enable the ones whose checkbox is ticked.
            EnableFunc();
            if (firstLoad)
            {
                ProviderReference providerReference = (ProviderReference)(object)clientProxy;
                ManagedObject managedObject = (ManagedObject)providerReference.ManagedObject;
                OUMoveConfig.Configuration.IsOU = true;
                OUMoveConfig.Configuration.FilterByOU = true;
                // The list is cleared before the add, so after this it holds exactly one entry,
                // the managed object's DisplayName.
                OUMoveConfig.Configuration.LstOUs.Clear();
                OUMoveConfig.Configuration.LstOUs.Add(managedObject.DisplayName);
            }
        }

        private string TakeMailsFromList()
        {
            string text = string.Empty;
            // Unchecked addresses are skipped. Three checked entries a, b and c produce a,
            // separator, b, separator, c, with no separator after the last one.
            List<MailAddress> list = OUMoveConfig.Configuration.MailAddresses.FindAll((MailAddress item) => item.Checked);
            foreach (MailAddress item2 in list)
            {
                text += ((list.IndexOf(item2) != list.Count - 1) ? (item2.Mail + StringDecoder.DecodeString(1674641658)) : item2.Mail);
            }
            return text;
        }

        private void EnableFunc()
        {
            if (checkBox6.Checked)
            {
                cNumericTextBox6.Enabled = true;
            }
            if (checkBox5.Checked)
            {
                cNumericTextBox5.Enabled = true;
            }
            if (checkBox4.Checked)
            {
                cNumericTextBox3.Enabled = true;
            }
            if (checkBox3.Checked)
            {
                label20.Enabled = true;
                cNumericTextBox2.Enabled = true;
                textBox3.Enabled = true;
                button4.Enabled = true;
            }
            if (checkBox7.Checked)
            {
                cNumericTextBox4.Enabled = true;
            }
        }

        /// <summary>
        /// Empty text or values outside the Int32 range leave the stored value unchanged.
        /// </summary>
        private void OnLostFocusSendToMan(object sender, EventArgs e)
        {
            int days;
            if (int.TryParse(cNumericTextBox6.Text, out days))
            {
                OUMoveConfig.Configuration.DaySendToManags = days;
            }
        }

        /// <summary>
        /// Same rule as OnLostFocusSendToMan: "30" stores 30, while unparsable text leaves
        /// DayPasswAccts as it was.
        /// </summary>
        private void OnLostFocusPasswordACC(object sender, EventArgs e)
        {
            int days;
            if (int.TryParse(cNumericTextBox5.Text, out days))
            {
                OUMoveConfig.Configuration.DayPasswAccts = days;
            }
        }

        /// <summary>
        /// Unparsable text leaves DayDisableAccts unchanged.
        /// </summary>
        private void OnLostFocusDisAcc(object sender, EventArgs e)
        {
            int days;
            if (int.TryParse(cNumericTextBox3.Text, out days))
            {
                OUMoveConfig.Configuration.DayDisableAccts = days;
            }
        }

        /// <summary>
        /// Unparsable text leaves DayDeleteAccts unchanged.
        /// </summary>
        private void OnLostFocusDelDay(object sender, EventArgs e)
        {
            int days;
            if (int.TryParse(cNumericTextBox4.Text, out days))
            {
                OUMoveConfig.Configuration.DayDeleteAccts = days;
            }
        }

        private void checkBox7_CheckedChanged(object sender, EventArgs e)
        {
            if (!isFullLic)
            {
                if (checkBox7.Checked)
                {
                    // Setting Checked to false raises this handler again. On that second pass
                    // Checked is false, so the unlicensed branch does nothing and the recursion
                    // ends.
                    checkBox7.Checked = false;
                    OUMoveConfig.Configuration.SendNotifyManags = false;
                    MessageBox.Show(ProviderResources.GetDetailsText(), ProviderResources.GetSummaryText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    TryExpOn();
                }
            }
            else if (checkBox7.Checked)
            {
                cNumericTextBox4.Enabled = true;
                OUMoveConfig.Configuration.DeleteAccts = true;
            }
            else
            {
                cNumericTextBox4.Enabled = false;
                OUMoveConfig.Configuration.DeleteAccts = false;
            }
        }

        private void button4_Click(object sender, EventArgs e)
        {
            try
            {
                // textBox3 is read-only, so picking an OU here is the only way the user can change
                // its text.
                textBox3.Text = IUTLib.SharedFuncs.SelectOu(this);
                // Focusing the box means its LostFocus delegate runs when the user moves on, and
                // that delegate is what stores the chosen OU in StrOU.
                textBox3.Focus();
            }
            catch (Exception ex)
            {
                Trace.TraceError(StringDecoder.DecodeString(1674641634) + ex.Message);
                Trace.TraceError(StringDecoder.DecodeString(1674641445) + ex.StackTrace);
            }
        }

        private void TryExpOn()
        {
            // Nothing in this class sets these checkboxes back to Enabled, so once disabled they
            // stay that way for the life of the page. cbxOnce, chkboxDelTree, chkboxSendUser and
            // the mail controls are not touched here.
            changed = true;
            checkBox6.Enabled = false;
            cNumericTextBox6.Enabled = false;
            label27.Enabled = false;
            checkBox5.Enabled = false;
            cNumericTextBox5.Enabled = false;
            label26.Enabled = false;
            checkBox4.Enabled = false;
            cNumericTextBox3.Enabled = false;
            label25.Enabled = false;
            checkBox3.Enabled = false;
            cNumericTextBox2.Enabled = false;
            label24.Enabled = false;
            label20.Enabled = false;
            textBox3.Enabled = false;
            button4.Enabled = false;
            checkBox7.Enabled = false;
            cNumericTextBox4.Enabled = false;
            label18.Enabled = false;
            checkBox8.Enabled = false;
        }

        private void cbxOnce_CheckedChanged(object sender, EventArgs e)
        {
            // Not gated by the licence check, so this value is always stored as the user sets it.
            OUMoveConfig.Configuration.IncludeUserAccts = cbxOnce.Checked;
        }

        private void chkboxDelTree_CheckedChanged(object sender, EventArgs e)
        {
            OUMoveConfig.Configuration.DeleteTree = chkboxDelTree.Checked;
        }

        private void chkboxSendUser_CheckedChanged(object sender, EventArgs e)
        {
            OUMoveConfig.Configuration.OnceNotifyManager = chkboxSendUser.Checked;
        }

        private void OnLostFocusMoveOUDay(object sender, EventArgs e)
        {
            int days;
            // A value that parses, such as "7", is stored as DayPeriodMoveTo = 7. Anything else
            // leaves the stored value unchanged.
            if (int.TryParse(cNumericTextBox2.Text, out days))
            {
                OUMoveConfig.Configuration.DayPeriodMoveTo = days;
            }
        }
    }
}
