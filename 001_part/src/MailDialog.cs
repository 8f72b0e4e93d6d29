/*
 * Shows a modal dialog where the user picks either the program's default mail settings or their
 * own recipients, SMTP server, port and password. The constructor fills the boxes from a
 * MailProfile. The second radio button turns the entry controls on and off. OK closes the dialog
 * at once when defaults are chosen; otherwise it closes only if VerifyMail.CheckMailParams accepts
 * the four texts. After the dialog returns, the caller reads the choice and values through the
 * getters. In the free version, picking the second option shows a warning, switches back to
 * defaults and locks that option.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using PrivaLio;
using System.Net.Mail;

/// <summary>
/// Mail dialog
/// </summary>
public sealed class MailDialog : Form
{
    private RadioButton m_rbUseMailSettingsAccount;
    private RadioButton m_rbUseSpecified;
    private Button m_bOK;
    private Label m_lSendTo;
    private TextBox m_tbSendTo;
    private Label m_lSmtpSettings;
    private Label m_lSmtpServer;
    private TextBox m_tbSmtpServer;
    private Label m_lSmtpPort;
    private Label m_lPassword;
    private MaskedTextBox m_tbPassword;
    private TextBox m_tbSmtpPort;
    private HLine m_hLine;
    private Label m_lCaption;
    private Button m_bCancel;
    private Button m_bTestSMTPSettings;
    private Label m_lUseMailSettingsNote;
    private Label m_lSendToNote;
    /// <summary>
    /// Read only by the constructor; edits in the dialog are not written back here and reach the
    /// caller only through the getters.
    /// </summary>
    private MailProfile m_EmailSettings;
    private IContainer components = null;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="esett"></param>
    public MailDialog( MailProfile esett, bool bWorkflow )
    {
        // Must come first, because every control field is null until InitializeComponent creates
        // it.
        InitializeComponent();

        // Replaces the caption, note and option texts that InitializeComponent set.
        if ( bWorkflow )
        {
            Text = Templates.TEXT_BPREMAILDIALOG_TEXT;
            m_lCaption.Text = Templates.TEXT_BPREMAILDIALOG_LABEL_SENDTO;
            m_lUseMailSettingsNote.Text = Templates.TEXT_BPREMAILDIALOG_TEXT_USE_GLOBAL_SETTINGS;
            m_rbUseSpecified.Text = "Use the following settings for this workflow";
        }

        m_EmailSettings = esett;

        string strEmails = string.Empty;

        // Joins the addresses with a trailing separator, e.g. {"a@x","b@y"} gives "a@x;b@y;",
        // which is trimmed to "a@x;b@y" below.
        foreach ( string strEmailAddress in m_EmailSettings.Recipients )
        {
            strEmails = strEmails + strEmailAddress + ";";
        }

        // An empty recipient list leaves strEmails empty, and Substring with length -1 would
        // throw, so that case is handled apart.
        if ( strEmails == string.Empty )
            m_tbSendTo.Text = string.Empty;
        else
            m_tbSendTo.Text = strEmails.Substring( 0, strEmails.Length - 1 );

        m_tbSmtpServer.Text = m_EmailSettings.MachineName;
        // Overwrites the designer's default port text "25" with the profile's Limit.
        m_tbSmtpPort.Text = m_EmailSettings.Limit.ToString();
        m_tbPassword.Text = m_EmailSettings.AccountId;
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="bDisposing"></param>
    protected override void Dispose( bool bDisposing )
    {
        if ( bDisposing && ( components != null ) )
        {
            components.Dispose();
        }
        base.Dispose( bDisposing );
    }

    private void InitializeComponent()
    {
        m_rbUseMailSettingsAccount = new RadioButton();
        m_rbUseSpecified = new RadioButton();
        m_bOK = new Button();
        m_lSendTo = new Label();
        m_tbSendTo = new TextBox();
        m_lSmtpSettings = new Label();
        m_lSmtpServer = new Label();
        m_tbSmtpServer = new TextBox();
        m_lSmtpPort = new Label();
        m_lPassword = new Label();
        m_tbPassword = new MaskedTextBox();
        m_tbSmtpPort = new TextBox();
        m_hLine = new HLine();
        m_lCaption = new Label();
        m_bCancel = new Button();
        m_bTestSMTPSettings = new Button();
        m_lUseMailSettingsNote = new Label();
        m_lSendToNote = new Label();
        SuspendLayout();

        // m_rbUseMailSettingsAccount
        m_rbUseMailSettingsAccount.AutoSize = true;
        m_rbUseMailSettingsAccount.Checked = true;
        m_rbUseMailSettingsAccount.Location = new Point( 12, 26 );
        m_rbUseMailSettingsAccount.Name = "m_rbUseMailSettingsAccount";
        m_rbUseMailSettingsAccount.Size = new Size( 95, 17 );
        m_rbUseMailSettingsAccount.TabIndex = 0;
        m_rbUseMailSettingsAccount.TabStop = true;
        m_rbUseMailSettingsAccount.Text = "Use defaults";
        m_rbUseMailSettingsAccount.UseVisualStyleBackColor = true;

        // m_rbUseSpecified
        m_rbUseSpecified.AutoSize = true;
        m_rbUseSpecified.Location = new Point( 12, 66 );
        m_rbUseSpecified.Name = "m_rbUseSpecified";
        m_rbUseSpecified.Size = new Size( 287, 17 );
        m_rbUseSpecified.TabIndex = 1;
        m_rbUseSpecified.Text = "Use the following settings";
        m_rbUseSpecified.UseVisualStyleBackColor = true;
        m_rbUseSpecified.CheckedChanged += new EventHandler( m_bSendToGlobal_CheckedChanged );

        // m_bOK
        m_bOK.Location = new Point( 226, 243 );
        m_bOK.Name = "m_bOK";
        m_bOK.Size = new Size( 75, 23 );
        m_bOK.TabIndex = 7;
        m_bOK.Text = "OK";
        m_bOK.UseVisualStyleBackColor = true;
        m_bOK.Click += ( sender, args ) =>
        {
            if ( !m_rbUseSpecified.Checked )
            {
                DialogResult = DialogResult.OK;
            }
            else if ( VerifyMail.CheckMailParams( m_tbSendTo.Text, m_tbSmtpServer.Text, m_tbSmtpPort.Text, m_tbPassword.Text ) )
            {
                DialogResult = DialogResult.OK;
            }
        };

        // m_lSendTo
        m_lSendTo.AutoSize = true;
        m_lSendTo.Enabled = false;
        m_lSendTo.Location = new Point( 21, 143 );
        m_lSendTo.Name = "m_lSendTo";
        m_lSendTo.Size = new Size( 77, 13 );
        m_lSendTo.TabIndex = 23;
        m_lSendTo.Text = "Send report to:";

        // m_tbSendTo
        m_tbSendTo.Enabled = false;
        m_tbSendTo.Location = new Point( 104, 140 );
        m_tbSendTo.Name = "m_tbSendTo";
        m_tbSendTo.Size = new Size( 195, 20 );
        m_tbSendTo.TabIndex = 2;

        // m_lSmtpSettings
        m_lSmtpSettings.AutoSize = true;
        m_lSmtpSettings.Enabled = false;
        m_lSmtpSettings.Location = new Point( 21, 169 );
        m_lSmtpSettings.Name = "m_lSmtpSettings";
        m_lSmtpSettings.Size = new Size( 76, 13 );
        m_lSmtpSettings.TabIndex = 25;
        m_lSmtpSettings.Text = "SMTP settings";

        // m_lSmtpServer
        m_lSmtpServer.AutoSize = true;
        m_lSmtpServer.Enabled = false;
        m_lSmtpServer.Location = new Point( 21, 194 );
        m_lSmtpServer.Name = "m_lSmtpServer";
        m_lSmtpServer.Size = new Size( 41, 13 );
        m_lSmtpServer.TabIndex = 27;
        m_lSmtpServer.Text = "Server:";

        // m_tbSmtpServer
        m_tbSmtpServer.Enabled = false;
        m_tbSmtpServer.Location = new Point( 68, 191 );
        m_tbSmtpServer.Name = "m_tbSmtpServer";
        m_tbSmtpServer.Size = new Size( 221, 20 );
        m_tbSmtpServer.TabIndex = 3;

        // m_lSmtpPort
        m_lSmtpPort.AutoSize = true;
        m_lSmtpPort.Enabled = false;
        m_lSmtpPort.Location = new Point( 295, 194 );
        m_lSmtpPort.Name = "m_lSmtpPort";
        m_lSmtpPort.Size = new Size( 29, 13 );
        m_lSmtpPort.TabIndex = 29;
        m_lSmtpPort.Text = "Port:";

        // m_lPassword
        m_lPassword.AutoSize = true;
        m_lPassword.Enabled = false;
        m_lPassword.Location = new Point( 21, 220 );
        m_lPassword.Name = "m_lPassword";
        m_lPassword.Size = new Size( 73, 13 );
        m_lPassword.TabIndex = 31;
        m_lPassword.Text = "Password:";

        // m_tbPassword
        m_tbPassword.Enabled = false;
        m_tbPassword.Location = new Point( 100, 217 );
        m_tbPassword.Name = "m_tbPassword";
        m_tbPassword.Size = new Size( 282, 20 );
        m_tbPassword.TabIndex = 5;

        // m_tbSmtpPort
        m_tbSmtpPort.Enabled = false;
        m_tbSmtpPort.Location = new Point( 330, 191 );
        m_tbSmtpPort.Name = "m_tbSmtpPort";
        m_tbSmtpPort.Size = new Size( 52, 20 );
        m_tbSmtpPort.TabIndex = 4;
        m_tbSmtpPort.Text = "25";

        // m_hLine
        m_hLine.Location = new Point( 106, 176 );
        m_hLine.Name = "m_hLine";
        m_hLine.Size = new Size( 235, 2 );
        m_hLine.TabIndex = 62;
        m_hLine.Tag = Templates.HLineTag;

        // m_lCaption
        m_lCaption.Location = new Point( 9, 9 );
        m_lCaption.Name = "m_lCaption";
        m_lCaption.Size = new Size( 320, 14 );
        m_lCaption.TabIndex = 63;
        m_lCaption.Text = "Select the mail settings for reports:";

        // m_bCancel
        m_bCancel.DialogResult = DialogResult.Cancel;
        m_bCancel.Location = new Point( 307, 243 );
        m_bCancel.Name = "m_bCancel";
        m_bCancel.Size = new Size( 75, 23 );
        m_bCancel.TabIndex = 8;
        m_bCancel.Text = "Cancel";
        m_bCancel.UseVisualStyleBackColor = true;

        // m_bTestSMTPSettings
        m_bTestSMTPSettings.Enabled = false;
        m_bTestSMTPSettings.Location = new Point( 307, 138 );
        m_bTestSMTPSettings.Name = "m_bTestSMTPSettings";
        m_bTestSMTPSettings.Size = new Size( 75, 23 );
        m_bTestSMTPSettings.TabIndex = 6;
        m_bTestSMTPSettings.Text = "Test";
        m_bTestSMTPSettings.UseVisualStyleBackColor = true;
        m_bTestSMTPSettings.Click += ( sender, args ) =>
        {
            VerifyMail.MailVerify( m_tbSendTo.Text, m_tbSmtpServer.Text, m_tbSmtpPort.Text, m_tbPassword.Text, "BPR" );
        };

        // m_lUseMailSettingsNote
        m_lUseMailSettingsNote.Location = new Point( 12, 46 );
        m_lUseMailSettingsNote.Name = "m_lUseMailSettingsNote";
        m_lUseMailSettingsNote.Size = new Size( 370, 17 );
        m_lUseMailSettingsNote.TabIndex = 64;
        m_lUseMailSettingsNote.Text = "The common mail settings of the program are used.";

        // m_lSendToNote
        m_lSendToNote.Location = new Point( 12, 86 );
        m_lSendToNote.Name = "m_lSendToNote";
        m_lSendToNote.Size = new Size( 370, 42 );
        m_lSendToNote.TabIndex = 65;
        m_lSendToNote.Text = "Separate several recipients with semicolons.";

        // MailDialog
        AcceptButton = m_bOK;
        AutoScaleDimensions = new SizeF( 6F, 13F );
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = m_bCancel;
        ClientSize = new Size( 394, 272 );
        Controls.Add( m_lSendToNote );
        Controls.Add( m_lUseMailSettingsNote );
        Controls.Add( m_bTestSMTPSettings );
        Controls.Add( m_bCancel );
        Controls.Add( m_lCaption );
        Controls.Add( m_hLine );
        Controls.Add( m_tbSmtpPort );
        Controls.Add( m_tbPassword );
        Controls.Add( m_lPassword );
        Controls.Add( m_lSmtpPort );
        Controls.Add( m_tbSmtpServer );
        Controls.Add( m_lSmtpServer );
        Controls.Add( m_lSmtpSettings );
        Controls.Add( m_tbSendTo );
        Controls.Add( m_lSendTo );
        Controls.Add( m_bOK );
        Controls.Add( m_rbUseSpecified );
        Controls.Add( m_rbUseMailSettingsAccount );
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "MailDialog";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "E-mail settings";
        ResumeLayout( false );
        PerformLayout();
    }

    /// <summary>
    /// True if the specified settings are selected
    /// </summary>
    public bool IsSecondOptionChecked()
    {
        // When this is false, OK skipped validation, so the getters' texts may not have been
        // checked.
        return m_rbUseSpecified.Checked;
    }

    /// <summary>
    /// Recipients text
    /// </summary>
    public string GetRecipients()
    {
        return m_tbSendTo.Text;
    }

    /// <summary>
    /// Server address text
    /// </summary>
    public string GetAddress()
    {
        return m_tbSmtpServer.Text;
    }

    /// <summary>
    /// Port number
    /// </summary>
    public int GetPort()
    {
        // int.Parse throws on empty, non-numeric or out-of-range text; this can happen when
        // defaults were selected, because CheckMailParams did not run.
        return int.Parse( m_tbSmtpPort.Text );
    }

    /// <summary>
    /// Password text
    /// </summary>
    public string GetPassword()
    {
        return m_tbPassword.Text;
    }

    /// <summary>
    /// Checkbox changed event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_bSendToGlobal_CheckedChanged( object sender, EventArgs e )
    {
        bool bFullMode = FeatureFlags.IsFullVersion;

        // In the free version, the entered settings cannot be used.
        if ( !bFullMode && m_rbUseSpecified.Checked )
        {
            DialogResult dlgResult = MessageBox.Show( Templates.TEXT_BPREMAILDIALOG_ERROR_FREE_VERSION_FUNCTION_NOT_SUPPORTED,
                                                      Templates.TEXT_BPRERROR,
                                                      MessageBoxButtons.OK,
                                                      MessageBoxIcon.Warning );
            // Moves the group selection back to the default option before the controls are locked.
            m_rbUseMailSettingsAccount.Checked = true;
            // Also disables the second radio button itself, so it cannot be picked again while
            // this dialog is open.
            CheckGlobalControls();
            return;
        }

        // The same eleven controls are switched in both branches, so they always stay enabled or
        // disabled together.
        if ( m_rbUseSpecified.Checked )
        {
            m_tbSendTo.Enabled = true;
            m_tbSmtpServer.Enabled = true;
            m_tbSmtpPort.Enabled = true;
            m_tbPassword.Enabled = true;
            m_lSendTo.Enabled = true;
            m_lSmtpSettings.Enabled = true;
            m_lSmtpServer.Enabled = true;
            m_lSmtpPort.Enabled = true;
            m_lPassword.Enabled = true;
            m_lSendToNote.Enabled = true;
            m_bTestSMTPSettings.Enabled = true;
        }
        else
        {
            m_tbSendTo.Enabled = false;
            m_tbSmtpServer.Enabled = false;
            m_tbSmtpPort.Enabled = false;
            m_tbPassword.Enabled = false;
            m_lSendTo.Enabled = false;
            m_lSmtpSettings.Enabled = false;
            m_lSmtpServer.Enabled = false;
            m_lSmtpPort.Enabled = false;
            m_lPassword.Enabled = false;
            m_lSendToNote.Enabled = false;
            m_bTestSMTPSettings.Enabled = false;
        }
    }

    /// <summary>
    /// Disables the specified mail settings
    /// </summary>
    private void CheckGlobalControls()
    {
        // Unlike the handler's else branch, this also disables m_rbUseSpecified; nothing shown
        // enables it again.
        m_rbUseSpecified.Enabled = false;
        m_lSendTo.Enabled = false;
        m_lSmtpSettings.Enabled = false;
        m_lSmtpServer.Enabled = false;
        m_lSmtpPort.Enabled = false;
        m_lPassword.Enabled = false;
        m_lSendToNote.Enabled = false;
        m_tbSendTo.Enabled = false;
        m_tbSmtpServer.Enabled = false;
        m_tbSmtpPort.Enabled = false;
        m_tbPassword.Enabled = false;
        m_bTestSMTPSettings.Enabled = false;
    }
}
