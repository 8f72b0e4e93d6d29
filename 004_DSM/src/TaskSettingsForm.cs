/*
 * Edits one CTaskInfo in a Windows Forms dialog: the watched servers, the percent or absolute
 * free-space threshold, the SMTP settings, the administrator addresses and the optional
 * full-report addresses. The constructor copies taskInfo into the controls. The Save button runs
 * CheckValid only when scheduling is enabled, then SaveTaskInfo, which copies the controls back
 * into taskInfo and hands off to SaveProfile. SaveProfile asks for credentials, writes the profile
 * and configures the scheduled task. Program.IsFullVersion gates the real-time,
 * absolute-threshold, load and full-report features, and the free edition is limited to
 * FreeServerLimit rows. A shared TextBox acts as an inline editor over the threshold column,
 * positioned from rectangles recorded while the owner-drawn list paints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DSM;
using PrivaLio;
using PrivaLio.TaskScheduler;

/// <summary>
/// Modal-style settings dialog; its state lives in the controls plus taskInfo, iEdit,
/// bSelectionChanged and subItemBounds.
/// </summary>
public sealed class TaskSettingsForm : Form {

    /// <summary>
    /// WndProc compares incoming messages with WM_SYSCOMMAND and their WParam with MENU_ABOUT to
    /// show the About box from the system menu.
    /// </summary>
    private const int WM_SYSCOMMAND   = 0x112;
    private const int MENU_ABOUT      = 775;
    /// <summary>
    /// The free edition may add rows only while fewer than this many exist (CtrlAdd_OnClick), and
    /// CheckValid rejects a list longer than this.
    /// </summary>
    private const int FreeServerLimit = 10;

    /// <summary>
    /// The settings being edited; SaveTaskInfo overwrites its fields from the controls before
    /// SaveProfile stores it.
    /// </summary>
    private CTaskInfo       taskInfo;
    private Button          ctrlSave;
    private Button          ctrlExit;
    private Button          ctrlTaskProperties;
    private CheckBox        ctrlTaskSchd;
    private Label           ctrlSmtpUserLabel;
    private TextBox         ctrlAdminAddrs;
    private TextBox         ctrlSmtpServer;
    private TextBox         ctrlSmtpUser;
    private Label           ctrlSmtpServerLabel;
    private Label           ctrlSmtpPortLabel;
    private Label           ctrlNotificationLabel;
    private Label           ctrlTaskPropertiesLabel;
    private Label           ctrlLabelTasks;
    private Label           ctrlLabelContactUs;
    private PictureBox      ctrlIcon;
    private LinkLabel       ctrlSelfLink;
    private Label           ctrlAdminAddrsLabel;
    private LinkLabel       ctrlPurchaseLink;
    private Label           ctrlFullVersionLabel;
    private Button          ctrlVerify;
    private Label           ctrlSelfLinkLabel;
    private Button          ctrlLoad;
    private Button          ctrlRemove;
    private Button          ctrlAdd;
    private ListView        ctrlList;
    private ColumnHeader    ctrlServerColumn;
    private Label           ctrlListLabel;
    private Label           ctrlThresholdLabel;
    private NumericTextBox  ctrlPThreshold;
    private Button          ctrlApplyThreshold;
    private Label           ctrlPercentLabel;
    private CheckBox        ctrlRealTime;
    private HLine           ctrlExplorer;
    private Label           ctrlAbsoluteLabel;
    private NumericTextBox  ctrlAbsThreshold;
    private RadioButton     ctrlPercent;
    private RadioButton     ctrlAbsolute;
    private NumericTextBox  ctrlSmtpPort;
    private CheckBox        ctrlFullReport;
    private TextBox         ctrlFullReportEx;
    private Button          ctrlSaveReport;
    private Label           ctrlSaveReportLabel;

    /// <summary>
    /// One inline editor shared by all rows; StartEdit reparents it onto ctrlList and moves it over
    /// the clicked row.
    /// </summary>
    private TextBox                     edit              = new TextBox();
    /// <summary>
    /// Row index to rectangle of the area right of column 0, filled by CtrlListDrawItem;
    /// GetSubItemIndex expects the keys to run 0..Count-1.
    /// </summary>
    private Dictionary<int, Rectangle>  subItemBounds     = new Dictionary<int, Rectangle>();
    /// <summary>
    /// Row the inline editor belongs to; StartEdit sets it before focusing, and EditProcedure and
    /// EditLeave read it.
    /// </summary>
    private int                         iEdit             = 0;
    /// <summary>
    /// Set by SelectedIndexChanged and cleared after every click, so the click that selects a row
    /// does not open the editor; only a click on an already selected row does.
    /// </summary>
    private bool                        bSelectionChanged = false;
    /// <summary>
    /// Default file name for the server list dialogs; DoLoading replaces it and FilePath after each
    /// OK, so the next dialog opens at the last location.
    /// </summary>
    private string                      FileName          = "servers.txt";
    private string                      FilePath          = Environment.GetFolderPath ( Environment.SpecialFolder.Personal );
    private IContainer                  components        = null;

    #region Constructor
    public TaskSettingsForm(CTaskInfo pTaskInfo) {

        //Updater
        PrivaLio.Updater mainWin = new PrivaLio.Updater( PrivaLio.About.title, PrivaLio.About.productCode, PrivaLio.About.version, Program.ProductRegistryKey );
        // The updater starts before any control exists and receives the topmost flag of the task
        // info.
        mainWin.StartUpdate(PrivaLio.About.licenseHelperInfo, pTaskInfo.bTopmost);

        // AppendSystemMenu needs the window handle, and reading Handle creates the window, so this
        // follows InitializeComponent.
        InitializeComponent();
        PrivaLio.About.AppendSystemMenu(this.Handle.ToInt32());

        // Enter triggers Save and Esc triggers Cancel; EditProcedure clears these while the inline
        // editor has focus.
        SetButtons();

        this.taskInfo = pTaskInfo;
        ctrlTaskSchd.Checked = taskInfo.bTaskScheduled;
        ctrlPercent.Checked = taskInfo.bPercent;
        ctrlAbsolute.Checked = !taskInfo.bPercent;
        ctrlFullReport.Checked = taskInfo.bFullReport;

        // Each loop pass writes its server's value into this one box, so it ends up holding the
        // value of the last key enumerated; with servers valued 10 then 20 it shows 20.
        NumericTextBox ctrlTreshold = taskInfo.bPercent? ctrlPThreshold : ctrlAbsThreshold;

        foreach ( string key in taskInfo.ServerList.Keys ) {
            // Column 0 holds the server name and subitem 1 the threshold that the inline editor
            // shows.
            ctrlList.Items.Add(key);
            ctrlList.Items[ctrlList.Items.Count-1].SubItems.Add(taskInfo.ServerList[key].ToString());
            ctrlTreshold.Text = taskInfo.ServerList[key].ToString();

        } //for
        ctrlSmtpServer.Text = taskInfo.strSmtpServer;
        ctrlSmtpUser.Text = taskInfo.strSmtpUser;
        ctrlSmtpPort.Text = taskInfo.nSmtpPort.ToString();

        // The purchase and site links are only for the free edition.
        if ( Program.IsFullVersion ) { // hide full version offer elements
            ctrlSelfLink.Visible = false;
            ctrlPurchaseLink.Visible = false;
            ctrlFullVersionLabel.Visible = false;
            ctrlSelfLinkLabel.Visible = false;

        } //if

        if ( Program.IsFullVersion ) { // setup full version options
            StringBuilder sb   = new StringBuilder();
            bool          bInt = true;
            foreach ( string addr in taskInfo.lstFullReportAddrs ) {
                // bInt suppresses the separator before the first address, so ["a","b"] becomes
                // "a;b" with no leading ';'.
                if ( bInt ) {
                    sb.Append(addr);
                    bInt = false;

                } else {
                    sb.Append(";" + addr);

                } //else

            } //foreach
            ctrlFullReportEx.Text = sb.ToString();
            // Report addresses, the report Save button and its label follow the stored full-report
            // flag.
            ctrlFullReportEx.Enabled      =
            ctrlSaveReport.Enabled        =
            ctrlSaveReportLabel.Enabled   = taskInfo.bFullReport;

            // When the parser reports a changed config the stored flag wins; otherwise the box is
            // checked exactly when some report address exists.
            if ( ReportSettingsParser.ConfigChanged ) {
                ctrlFullReport.Checked = taskInfo.bFullReport;

            } else {
                if ( ctrlFullReportEx.Text != String.Empty ) {
                    ctrlFullReport.Checked = true;

                } else {
                    ctrlFullReport.Checked = false;

                } //else
            } //else

        } else { // disable full version elements
            // The flag is cleared in taskInfo too, so the free edition never carries a true
            // full-report flag into a later save.
            ctrlFullReport.Checked = taskInfo.bFullReport = false;
            ctrlFullReportEx.Enabled =
            ctrlSaveReport.Enabled =
            ctrlSaveReportLabel.Enabled   =
            ctrlFullReport.Enabled = false;

        } //else

        // lstAdminAddrs holds strings; they are joined with AddressSeparators here and split back
        // by StringToArray on save.
        string[] addrs = (string[])taskInfo.lstAdminAddrs.ToArray ( typeof(string) );
                 ctrlAdminAddrs.Text  = string.Join ( AddressSeparators, addrs );

        // Must run after the radio buttons and the full-report box are set, because
        // SetControlsEnabled reads their Checked state.
        SetControlsEnabled(ctrlTaskSchd.Checked);
        TopMost = pTaskInfo.bTopmost;

        ctrlExplorer.TabStop = false; //HLine
        ctrlIcon.Image = (Image)Messages.About.ToBitmap();

        // Focusing the editor loads the row text (EditProcedure); leaving it writes the text back
        // (EditLeave).
        edit.Enter += new EventHandler ( EditProcedure );
        edit.Leave += new EventHandler ( EditLeave );

        // Only the full version gets click-to-edit thresholds; without this handler StartEdit is
        // never reached.
        if ( Program.IsFullVersion )
            ctrlList.MouseClick += new MouseEventHandler ( CtrlList_MouseClick );

        // Set last: this raises CtrlRealTimeCheckedChanged, whose enabling of the task-properties
        // controls must not be overwritten by the SetControlsEnabled call above.
        ctrlRealTime.Checked = taskInfo.bRealtime;
    }
    #endregion


    /// <summary>
    /// Separator used to join addresses in the constructor and to split them in StringToArray and
    /// CtrlVerifyAllMessages.
    /// </summary>
    public static string AddressSeparators = ";";


    #region EditProc
    /// <summary>
    /// The inline editor gets the focus
    /// </summary>
    void EditProcedure( Object sender, EventArgs e ) {

        // Clearing Accept and Cancel keeps Enter and Esc typed in the editor from saving or
        // closing the form.
        AcceptButton = null;
        CancelButton = null;
        // SubItems[1] exists because StartEdit adds it before focusing the editor.
        edit.Text    = ctrlList.Items [ iEdit ].SubItems[1].Text;
        edit.SelectAll();
        return;

    } //EditProcedure


    /// <summary>
    /// The inline editor loses the focus
    /// </summary>
    void EditLeave( Object sender, EventArgs e ) {

        // EditLeave puts the form's default buttons back before storing the row text.
        edit.Hide();
        {
            AcceptButton = ctrlSave;
            CancelButton = ctrlExit;
        }

        // The text is stored as typed into the row of iEdit.
        ctrlList.Items[iEdit].SubItems[1].Text = edit.Text;

        return;
    } //EditLeave


    /// <summary>
    /// Set save and cancel button
    /// </summary>
    private void SetButtons() {

        // Save is the Enter button and Cancel the Esc button.
        AcceptButton = ctrlSave;
        CancelButton = ctrlExit;
        return;

    } //SetButtons


    /// <summary>
    /// Show the inline editor over the threshold column of the item
    /// </summary>
    private void StartEdit ( int index ) {

        // Rows loaded from a file have only a name; EditProcedure reads SubItems[1], so an empty
        // one is added first.
        if ( ctrlList.Items[index].SubItems.Count < 2 )
            ctrlList.Items[index].SubItems.Add ( string.Empty );

        // iEdit must be set before Focus below, since Focus raises Enter and EditProcedure reads
        // iEdit.
        iEdit         = index;
        edit.Parent   = ctrlList;
        // Placed over the recorded rectangle, shifted 4 px right, narrowed to 25 px and made 1 px
        // taller.
        edit.Bounds   = subItemBounds[index];
        edit.Left    += 4;
        edit.Width    = 25;
        edit.Height  += 1;
        edit.Show();
        edit.Focus();

    } //StartEdit


    /// <summary>
    /// Index of the item whose threshold column contains the point, or -1
    /// </summary>
    private int GetSubItemIndex ( Point pt ) {

        // Linear scan over keys 0..Count-1; CtrlRemove_OnClick drops the highest key after a
        // removal to keep them contiguous.
        for ( int i = 0; i < subItemBounds.Count; i++ ) {
            if ( subItemBounds[i].Contains ( pt ) )
                return i;

        } //for

        return -1;

    } //GetSubItemIndex
    #endregion


    #region Controls
    /// <summary>
    /// Set state of controls
    /// </summary>
    protected void SetControlsEnabled ( bool bState ) {

        // Every top-level control first takes bState, then the lines below re-enable the checkbox,
        // Save, Cancel, icon and links, so unchecking scheduling never locks the user out of
        // saving or leaving.
        foreach ( Control w in this.Controls ) {
            w.Enabled =  bState;

        } //foreach

        ctrlTaskSchd.Enabled         =
        ctrlLabelTasks.Enabled       =
        ctrlIcon.Enabled             =
        ctrlSave.Enabled             =
        ctrlExit.Enabled             =
        ctrlFullVersionLabel.Enabled =
        ctrlPurchaseLink.Enabled     =
        ctrlSelfLinkLabel.Enabled    =
        ctrlSelfLink.Enabled         =
        ctrlLabelContactUs.Enabled   = true;

        // A threshold box and its unit label are enabled only when its radio is checked and bState
        // is true.
        ctrlPThreshold.Enabled       =
        ctrlPercentLabel.Enabled     = ctrlPercent.Checked ? bState : false;

        ctrlAbsThreshold.Enabled     =
        ctrlAbsoluteLabel.Enabled    = ctrlAbsolute.Checked ? bState : false;

        // The report address box stays disabled while its checkbox is off, even when bState is
        // true.
        if ( !ctrlFullReport.Checked ) {
            ctrlFullReportEx.Enabled = false;
        } //if

        return;

    } //SetControlsEnabled


    /// <summary>
    /// Disable the options that are available in the full version only
    /// </summary>
    private void DisableFullVersionControls() {

        // Called by the free-edition handlers: forces percent mode and turns off loading,
        // real-time, the absolute radio and the report controls.
        ctrlLoad.Enabled     = false;
        ctrlRealTime.Enabled = false;
        ctrlPercent.Checked  = true;
        ctrlPercent.Enabled  = ctrlAbsolute.Enabled = false;
        ctrlFullReport.Enabled      = false;
        ctrlFullReportEx.Enabled    = false;
        ctrlSaveReport.Enabled      = false;
        ctrlSaveReportLabel.Enabled = false;

    } //DisableFullVersionControls
    #endregion


    #region MenuEvents
    /// <summary>
    /// Cancel and the Cancel button both end here.
    /// </summary>
    void MenuExit(object sender, EventArgs e) {

        Trace.TraceInformation("[Form] Editor exited");
        Close();
        return;
    } //MenuExit


    /// <summary>
    /// Splits on AddressSeparators and drops empty parts without trimming: "a;;b;" gives [a,b] and
    /// " a; b" gives [" a"," b"].
    /// </summary>
    private static ArrayList StringToArray ( string strAdminAddrs ) {

        string[] s = strAdminAddrs.Split( AddressSeparators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries );

        ArrayList al = new ArrayList  ( s );
        return al;

    } //StringToArray


    /// <summary>
    /// Sends the real-time notification text through MailNotifier using the form's taskInfo.
    /// </summary>
    private void NotifyAdministrators() {
        string strMessage = Messages.sRealtimeNotification;
        CTaskInfo TI = taskInfo; //task info object of the profile

        MailNotifier notifier = new MailNotifier ( TI, strMessage );
        notifier.NotifyAdministrators ( taskInfo );
    } //NotifyAdministrators


    /// <summary>
    /// Appends each key plus ',' and strips the last character: keys a,b give "a,b," then "a,b".
    /// With no keys the string is empty and Remove(-1) throws.
    /// </summary>
    private static string KeysToString ( ICollection keys ) {
        string szResult = string.Empty;

        foreach ( object key in keys ) {
            szResult = szResult + key.ToString() + ",";
        } //foreach

        return szResult.Remove ( szResult.Length - 1 );
    } //KeysToString


    /// <summary>
    /// Fills Messages.SettingsTaskInfo; the threshold comes from the first ServerList value, so an
    /// empty server list throws here.
    /// </summary>
    private string GetTaskInfoDescription() {
        string action = taskInfo.bTaskScheduled ? "assigned" : "removed";

        return string.Format( Messages.SettingsTaskInfo, action,
                string.Join (";", (string[])taskInfo.lstAdminAddrs.ToArray(typeof(string))),
                taskInfo.strSmtpServer,
                taskInfo.nSmtpPort.ToString(),
                taskInfo.strSmtpUser,
                taskInfo.strSmtpPass,
                taskInfo.bRealtime? "realtime": "hourly",
                KeysToString(taskInfo.ServerList.Keys), // string that contains the specified server names
                new ArrayList(taskInfo.ServerList.Values)[0].ToString()
                );
    } //GetTaskInfoDescription


    /// <summary>
    /// Normal save path: always continues into SaveProfile.
    /// </summary>
    private bool SaveTaskInfo() {
        return SaveTaskInfo(false);
    } //SaveTaskInfo

    /// <summary>
    /// write settings to profile (app.storage or file) and create task in scheduler
    /// </summary>
    /// <param name="bForceSave">if true - settings are taken from the form only, the profile and the scheduled task are not changed</param>
    /// <returns></returns>
    private bool SaveTaskInfo( bool bForceSave ) {

        {//main
            // The free edition always stores percent mode, whatever the radio shows.
            taskInfo.bTaskScheduled = ctrlTaskSchd.Checked;
            taskInfo.bPercent       = ctrlPercent.Checked || !Program.IsFullVersion;

            NumericTextBox ctrl = taskInfo.bPercent ? ctrlPThreshold : ctrlAbsThreshold;

            int nSmtpPort;
            // The port is parsed before ServerList is cleared, so a bad or empty port leaves the
            // stored server list untouched and returns false.
            if ( !int.TryParse ( ctrlSmtpPort.Text, out nSmtpPort ) ) {
                CloseWindow( Messages.sNoSMTP );
                ctrlSmtpPort.Focus();
                return false;
            } //if

            // ServerList is rebuilt from the list rows on every save.
            taskInfo.ServerList.Clear();

            // i advances when a row is kept or has no name. Removing a duplicate row shifts the
            // next one into position i.
            for ( int i = 0; i < ctrlList.Items.Count; ) {
                // The duplicate check uses the raw text, but the stored key is trimmed and
                // lowercased: with rows "Srv1" and " srv1 ", the second is skipped but kept in the
                // list; an exact second "srv1" row is removed.
                if ( !string.IsNullOrEmpty(ctrlList.Items[i].Text) ) {
                    if ( !taskInfo.ServerList.ContainsKey( ctrlList.Items[i].Text ) ) {

                        string szKey = ctrlList.Items[i].Text.Trim().ToLower();
                        if ( !taskInfo.ServerList.ContainsKey(szKey) )
                            taskInfo.ServerList.Add( szKey, int.Parse(ctrl.Text) );
                        i++;

                    } else {
                        // No i++ here: the next row moves into index i.
                        ctrlList.Items.RemoveAt(i);

                    } //else
                } else {
                    i++;

                } //else

            } //for

            taskInfo.lstAdminAddrs = StringToArray( ctrlAdminAddrs.Text );
            taskInfo.strSmtpServer = ctrlSmtpServer.Text;
            // The port was read above, before any server was stored.
            taskInfo.nSmtpPort     = nSmtpPort;
            taskInfo.strSmtpUser   = ctrlSmtpUser.Text;
        }

        // Real-time and full-report settings are taken only in the full version; otherwise they
        // keep the values already in taskInfo.
        if ( Program.IsFullVersion ) {
            taskInfo.bRealtime             = ctrlRealTime.Checked;
            taskInfo.bFullReport           = ctrlFullReport.Checked;
            taskInfo.lstFullReportAddrs    = StringToArray ( ctrlFullReportEx.Text );
        } //if

        // bForceSave stops after updating taskInfo in memory; CtrlPDFSave_Click uses this to build
        // a report without touching the profile or task.
        if ( bForceSave ) {
            return true;
        } else {
            return SaveProfile();
        }
    } //SaveTaskInfo


    /// <summary>
    /// write settings to profile (app.storage) and create task in scheduler
    /// </summary>
    /// <returns></returns>
    private bool SaveProfile() {
        // Credentials are needed for the scheduled task; cancelling returns false, but taskInfo
        // has already been updated in memory by SaveTaskInfo.
        CredentialForm  credForm = new CredentialForm (Messages.sProduct, Messages.sCredentialPrompt);
        DialogResult    result;
        result = credForm.ShowDialog( this );

        if ( result != DialogResult.OK ) {
            return false;

        } else {
            string                  strErrorMessage = string.Empty;

            // The scheduled task is only touched when the profile write succeeds.
            bool bSaved = CTaskInfo.SaveToProfile ( taskInfo, out strErrorMessage );
            if ( bSaved ) {
                // Real-time mode clears the existing triggers, then uses the overload that also
                // takes a start time of now and two fixed numeric arguments.
                if ( taskInfo.bRealtime ) {
                    CScheduledTaskMaster.ClearTaskTriggers();
                    bSaved = CScheduledTaskMaster.SetScheduledTaskInfo ( ReportSettingsParser.GetProfileFile ( taskInfo ),
                        taskInfo.bTaskScheduled, credForm.ctrlUserName.Text, credForm.ctrlPasswd.Text, DateTime.Now, 10, 1430, ref strErrorMessage
                    );
                }

                else {
                    bSaved = CScheduledTaskMaster.SetScheduledTaskInfo ( ReportSettingsParser.GetProfileFile ( taskInfo ),
                        taskInfo.bTaskScheduled, credForm.ctrlUserName.Text, credForm.ctrlPasswd.Text, ref strErrorMessage
                        );
                }
            } //if

            if ( bSaved ) {
                string      strReqState = string.Empty;

                // A success that still carries an error text means task creation was delayed; a
                // warning is shown, the form stays visible, and true is still returned.
                if ( ( strErrorMessage.Length > 0 ) && taskInfo.bTaskScheduled ) {
                    string strMessage = String.Format( Messages.sTaskCreationDelayed, strErrorMessage );
                    MessageBox.Show ( this, strMessage, Messages.sControlPanelDelayed, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                    strReqState = strMessage;

                } else {
                    // The form is hidden before the confirmation box, and the caller then closes
                    // it.
                    Visible = false;
                    if ( taskInfo.bTaskScheduled ) {
                        Trace.TraceInformation( "[Form] Settings saved, task is scheduled" );
                        MessageBox.Show( this, Messages.mProgramStart, Messages.sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information );

                    } else {
                        Trace.TraceInformation( "[Form] Settings saved" );
                        MessageBox.Show( this, Messages.mSaveSettings, Messages.sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information );

                    } //else

                } //else

            } else {
                // A failed profile or task write is traced and shown in an error box, and false
                // keeps the form open.
                strErrorMessage = String.Format( Messages.sErrorSaveParamFormat, strErrorMessage );
                Trace.TraceError( strErrorMessage );
                CloseWindow( strErrorMessage );
                return false;

            } //else

            return true;
        } //else
    } //SaveProfile


    /// <summary>
    /// check controls data
    /// </summary>
    private bool CheckValid() {
        // for(;;) with break acts as a single pass: the first failing check shows its message and
        // stops, and bInputOk becomes true only when every check passes.
        bool    bInputOk = false;

        string  strUsualAdminAddress;
                strUsualAdminAddress     = ctrlAdminAddrs.Text.Trim();

        string  strUsualFullReportAddr;
                strUsualFullReportAddr  = ctrlFullReportEx.Text.Trim();

        for ( ;; ) {
            // An empty server list is refused.
            if ( ctrlList.Items.Count == 0 ) {
                CloseWindow( Messages.sNoWatchedServers );
                ctrlList.Focus();
                break;
            } //if

            // When both SMTP fields are empty the port gets focus, because its Focus call runs
            // second.
            if ( ctrlSmtpServer.Text.Length == 0 || ctrlSmtpPort.Text.Length == 0 ) {
                CloseWindow( Messages.sNoSMTP );
                if ( ctrlSmtpServer.Text.Length == 0 ) ctrlSmtpServer.Focus();
                if ( ctrlSmtpPort.Text.Length == 0 ) ctrlSmtpPort.Focus();
                break;
            } //if

            // Admin addresses may be blank only when full report is checked and has addresses,
            // e.g. admin "" with report "r@x" checked passes.
            if ( strUsualAdminAddress.Length == 0 && !( ctrlFullReport.Checked && strUsualFullReportAddr.Length != 0 ) ) {
                CloseWindow( Messages.sNoAdminAddresses );
                break;

            } //if

            if ( ctrlSmtpUser.Text.Trim().Length == 0 ) {
                CloseWindow( Messages.sNoSenderAddress );
                break;

            } //if

            // Uses the untrimmed text, so real-time with admin "  " and a filled report box passes
            // here although the trimmed check above saw it as empty.
            if ( ctrlRealTime.Checked && String.IsNullOrEmpty ( ctrlAdminAddrs.Text ) ) {
                CloseWindow ( Messages.sRealTimeAlertError );
                break;

            } //if

            // The free edition is refused above FreeServerLimit rows, for example 11 loaded rows.
            if ( !Program.IsFullVersion && ( ctrlList.Items.Count > FreeServerLimit ) ) {
                CloseWindow ( Messages.sQuotaExceed );
                break;

            } //if

            bInputOk = true;
            break;
        } //for

        // Runs whatever the result: a checked full report with no addresses is unchecked, which
        // raises CtrlPPrintChecked.
        if ( Program.IsFullVersion && ctrlFullReport.Checked && ( ctrlFullReportEx.Text.Trim() == String.Empty ) )
            ctrlFullReport.Checked = false;

        return bInputOk;

    } //CheckValid

    /// <summary>
    /// Shows strError in a modal error box owned by this form and returns; the form stays open.
    /// </summary>
    private void CloseWindow( string strError ) {
        DialogResult result = MessageBox.Show ( this, strError, Messages.sCaption,
            MessageBoxButtons.OK, MessageBoxIcon.Error );
        return;
    } //CloseWindow
    #endregion


    #region WndProc overide (Menu Items)
    /// <summary>
    /// The base handler runs first; a system-menu command with the About id then opens the About
    /// box, and any exception is swallowed so it never escapes the message loop.
    /// </summary>
    protected override void WndProc ( ref Message m ) {

        try {
            base.WndProc( ref m );
            if ( m.Msg == WM_SYSCOMMAND ) {
                if ( m.WParam.ToInt32() == MENU_ABOUT ) {
                    PrivaLio.About.Show();
                }
            }

        } catch ( Exception ) {
        }

    } //WndProc
    #endregion


    /// <summary>
    /// common methods doesn't work with pseudocharacters, thus another method to clear
    /// path from double backslashes.
    /// </summary>
    /// <param name="strInput">path</param>
    /// <param name="chrInput">'\\'</param>
    /// <returns>strInput</returns>
    private string FormatPath(string strInput,char chrInput){
        // Repeats the replacement until no doubled character is left: with 'x', "axxxb" becomes
        // "axxb" and then "axb"; DoLoading uses it to collapse the doubled backslash that appears
        // when FilePath already ends in one.
        string strResult = strInput;
        while ( (strResult.IndexOf ( chrInput.ToString() + chrInput.ToString() ) != -1) ) {
            strResult = strResult.Replace (
                chrInput.ToString() + chrInput.ToString(), chrInput.ToString() );
        } //while
        return strResult;
    } //FormatPath


    /// <summary>
    /// Load servers from file or save them to file
    /// </summary>
    private void DoLoading ( bool bFromFile ) {
        // One OpenFileDialog serves both directions; every exception is traced and dropped.
        try {
            OpenFileDialog OpenFile = new OpenFileDialog();
            OpenFile.Filter   = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            OpenFile.FileName = FormatPath ( FilePath + "\\" + FileName, '\\' );

            if ( bFromFile ) {
                OpenFile.CheckFileExists = true;
                OpenFile.CheckPathExists = true;
                OpenFile.Title = Messages.sTitleLoad;

            } else {
                // For saving, the existence checks are off so a new file name can be typed.
                OpenFile.CheckFileExists = false;
                OpenFile.CheckPathExists = false;
                OpenFile.Title = Messages.sTitleLoadServ;
            }

            if ( OpenFile.ShowDialog()==DialogResult.OK ) {
                // Remember the chosen location for the next dialog.
                FileName = Path.GetFileName(OpenFile.FileName);
                FilePath = Path.GetDirectoryName(OpenFile.FileName);
                if ( bFromFile ) {
                    // Loading replaces the whole list; trimmed lines starting with '#' and blank
                    // lines are skipped, and the rows get no threshold subitem.
                    ctrlList.Items.Clear();
                    StreamReader Stream = new StreamReader(OpenFile.FileName);
                    string       strLine;

                    while ( (strLine = Stream.ReadLine()) != null ) {
                        string strTempLine = strLine.Trim();
                        if ( strTempLine.StartsWith( "#" )  ) continue;
                        if ( !String.IsNullOrEmpty( strTempLine ) )
                            ctrlList.Items.Add( strTempLine );
                    }
                    Stream.Close();

                } else {
                    // Saving creates the folder if needed and overwrites the file in UTF-8 with
                    // one server name per line.
                    if ( !Directory.Exists ( Path.GetDirectoryName ( OpenFile.FileName ) ) )
                        Directory.CreateDirectory ( Path.GetDirectoryName ( OpenFile.FileName ) );

                    StreamWriter Stream = new StreamWriter ( OpenFile.FileName, false, Encoding.UTF8 );
                    for ( int i=0 ; i< ctrlList.Items.Count ; ++i ) {
                        string strLine;
                        strLine = ctrlList.Items[i].Text;
                        Stream.WriteLine ( strLine );

                    }
                    Stream.Flush();
                    Stream.Close();

                } //else
            } //if
        } catch ( Exception ex ) {
            Trace.TraceInformation ( "[Form] Servers list loading error. " + ex.Message + ex.StackTrace );
        }
    }


    #region Events Handlers
    /// <summary>
    /// Saving button press
    /// </summary>
    private void CtrlSave_OnClick(object sender, EventArgs e) {

        // do/while(true) with break is a single pass; validation runs only when scheduling is
        // enabled.
        do {
            if ( ctrlTaskSchd.Checked && !CheckValid() ) break;

            if ( !SaveTaskInfo() ) break;

            // Reads the real-time flag from Program.TaskInfo, not from the form's taskInfo.
            if ( Program.IsFullVersion && Program.TaskInfo.bRealtime && ctrlTaskSchd.Checked ) {
                NotifyAdministrators();
            } //if

            Close();
            break;
        } while ( true );
    } //CtrlSave_OnClick


    /// <summary>
    /// Scheduled task properties button press
    /// </summary>
    private void CtrlTaskProperties_OnClick(object sender, EventArgs e) {
        if ( !CScheduledTaskMaster.ShowPages() ) {
            MessageBox.Show ( Messages.sScheduledTaskPagesError, Messages.sCaption,
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
        } //if
    } //CtrlTaskProperties_OnClick


    /// <summary>
    /// Adding button press
    /// </summary>
    private void CtrlAdd_OnClick(object sender, EventArgs e) {
        try {
            // The free edition can add rows while fewer than FreeServerLimit exist;
            // ServerEntryDialog receives the list view itself.
            if ( Program.IsFullVersion || ctrlList.Items.Count < FreeServerLimit ) {
                (new ServerEntryDialog(this.ctrlList)).ShowDialog(this);

            } else {
                MessageBox.Show ( this, Messages.sAddQuotaExceed, Messages.sCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );

            } //if

        } catch ( Exception ex ) {
            Trace.TraceError ( "[Form] Opening of adding servers window error. " + ex.Message + ex.StackTrace );
        } //catch
    } //CtrlAdd_OnClick

    /// <summary>
    /// Remove button press
    /// </summary>
    private void CtrlRemove_OnClick(object sender, EventArgs e) {
        try {
            if ( ctrlList.SelectedItems.Count == 0 )
                return;

            // MultiSelect is off, so at most one row is selected. Removing the last of 3 rows
            // (index 2) selects index 1; removing index 0 selects the row that moves into 0; a
            // single row leaves nothing selected.
            int topSelected              = ctrlList.SelectedItems[0].Index;
            int topSelectedBeforeRemoval = -1; //index of server that selected after a server removal

            if ( topSelected >= 0 ) {

                if ( ctrlList.Items.Count > 1 ) {
                    if ( topSelected == ctrlList.Items.Count - 1 )
                        topSelectedBeforeRemoval = ctrlList.Items.Count - 2;
                    else
                        topSelectedBeforeRemoval = topSelected;

                } //if

                Trace.TraceInformation ( "[Form] User deleted " + ctrlList.SelectedItems[0].Text );
                ctrlList.SelectedItems[0].Remove();

                // HideSelection is reset to false here as well as in the designer (redraw).
                ctrlList.HideSelection = false; // for redraw issue

                if ( topSelectedBeforeRemoval > -1 )
                    ctrlList.Items[topSelectedBeforeRemoval].Selected = true;

            } //if

            // Drop the rectangle of the index now past the end, keeping subItemBounds keys at
            // 0..Count-1.
            if ( subItemBounds.ContainsKey ( ctrlList.Items.Count ) )
                subItemBounds.Remove ( ctrlList.Items.Count );

        } catch ( Exception ex ) {
            Trace.TraceError ( "[Form] Server removing error. " + ex.Message + ex.StackTrace );
        }

    } //CtrlRemove_OnClick

    /// <summary>
    /// Cancel button press
    /// </summary>
    private void CtrlCancel_OnClick(object sender, EventArgs e) {
        MenuExit ( sender, e );
    } //CtrlCancel_OnClick

    /// <summary>
    /// OpenFileDialog's Load button
    /// </summary>
    private void CtrlLoad_OnClick(object sender, EventArgs e) {
        // The free edition gets a message and the full-version options are disabled instead of a
        // load.
        if ( !Program.IsFullVersion ) {
            MessageBox.Show ( Messages.sFullVersionOnly, Messages.sCaption,
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
            DisableFullVersionControls();
            return;
        } //if

        DoLoading ( true );
    } //CtrlLoad_OnClick

    /// <summary>
    /// Save servers list to file
    /// </summary>
    private void CtrlSave_OnClickToFile(object sender, EventArgs e) {
        DoLoading( false );
    } //CtrlSave_OnClickToFile

    /// <summary>
    /// label click
    /// </summary>
    private void CtrlSelfLinkLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
        try {
            Process.Start( "https://www.vendor.example/" );

        } catch ( Exception ) {
        }
    } //CtrlSelfLinkLinkLinkClicked


    /// <summary>
    /// Bring the form to the front when it is shown
    /// </summary>
    private void FormShown( object sender, EventArgs e ) {

        // Brings the form to the front when it first appears.
        Activate();
        return;
    } //FormShown

    /// <summary>
    /// set visited color to the link
    /// </summary>
    private void CtrlSelfLinkLinkLinkActived(object sender, EventArgs e) {
        // Marks the link visited, then opens the site with the shell; failures are ignored.
        ctrlSelfLink.LinkVisited = true;

        try {
            Process.Start( "https://www.vendor.example/" );
        } catch ( Exception ) {
        }

    } //CtrlSelfLinkLinkLinkActived


    /// <summary>
    /// set visited color to the purchase link
    /// </summary>
    private void CtrlPurchaseLinkClicked(object sender, EventArgs e) {
        // The purchase address comes from Messages.sPurchaseUrl and is opened with the shell.
        ctrlPurchaseLink.LinkVisited = true;

        try {
            Process.Start( Messages.sPurchaseUrl );
        } catch ( Exception ) {
        }

    } //CtrlPurchaseLinkClicked


    /// <summary>
    /// Tell that the option is available in the full version only
    /// </summary>
    private void CtrlFullVersionOnly(object sender, EventArgs e) {
        if ( !Program.IsFullVersion ) {
            MessageBox.Show ( Messages.sFullVersionOnly, Messages.sCaption,
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
        } //if
    } //CtrlFullVersionOnly


    /// <summary>
    /// Real time and absolute options are available in the full version only
    /// </summary>
    private void CtrlFullVersionMouseDown(object sender, MouseEventArgs e) {
        // Attached to the real-time checkbox and the absolute radio: in the free edition the press
        // shows a message and disables the full-version options.
        if ( Program.IsFullVersion )
            return;

        MessageBox.Show ( Messages.sFullVersionOnly, Messages.sCaption,
            MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
        DisableFullVersionControls();
    } //CtrlFullVersionMouseDown


    /// <summary>
    /// Full report is available in the full version only
    /// </summary>
    private void CtrlFullReportMouseDown(object sender, MouseEventArgs e) {
        if ( Program.IsFullVersion )
            return;

        MessageBox.Show ( Messages.sFullVersionOnly, Messages.sCaption,
            MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
        DisableFullVersionControls();
    } //CtrlFullReportMouseDown


    /// <summary>
    /// Full report addresses are available in the full version only
    /// </summary>
    private void CtrlFullReportExTextChanged(object sender, EventArgs e) {
        if ( Program.IsFullVersion )
            return;

        MessageBox.Show ( Messages.sFullVersionOnly, Messages.sCaption,
            MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
        DisableFullVersionControls();
    } //CtrlFullReportExTextChanged


    /// <summary>
    /// report method changes - percent or absolute
    /// </summary>
    private void CtrlThresholdChanged(object sender, EventArgs e) {
        // Wired to ctrlPercent only; both radios are in one group, so switching either one raises
        // this.
        ctrlAbsThreshold.Enabled  = ctrlAbsolute.Checked;
        ctrlPThreshold.Enabled    = ctrlPercent.Checked;
        ctrlPercentLabel.Enabled  = ctrlPercent.Checked;
        ctrlAbsoluteLabel.Enabled = ctrlAbsolute.Checked;

    } //CtrlThresholdChanged


    /// <summary>
    /// all control - enable/disable
    /// </summary>
    private void CtrlTaskSchdCheckedChanged(object sender, EventArgs e) {
        // Re-applies the enable rules whenever the scheduling box changes.
        SetControlsEnabled ( ctrlTaskSchd.Checked );
    } //CtrlTaskSchdCheckedChanged


    /// <summary>
    /// Change state of full report addresses according to the checkbox
    /// </summary>
    private void CtrlFullReportCheckedChanged(object sender, EventArgs e) {
        ctrlFullReportEx.Enabled = ctrlFullReport.Checked;
    } //CtrlFullReportCheckedChanged


    /// <summary>
    /// test all notification
    /// </summary>
    private void CtrlVerifyAllMessages(object sender, EventArgs e) {

        // The admin and, if checked, report addresses are merged, commas become ';', and parts are
        // trimmed and deduplicated in order: "a@x, b@x" plus "b@x" gives "a@x;b@x".
        string strAdminAddrs = ctrlAdminAddrs.Text;

        if ( ctrlFullReport.Checked )
            strAdminAddrs += "," + ctrlFullReportEx.Text;

        strAdminAddrs = strAdminAddrs.Replace( ',', ';' );
        string[] vAA = strAdminAddrs.Split ( AddressSeparators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries );

        for ( int iAAindex = 0; iAAindex < vAA.Length; ++iAAindex ) {
            vAA[iAAindex] = vAA[iAAindex].Trim();
        } //for

        List<string> vAverageAdminAddrs = new List <string>();
        foreach ( string strAA in vAA ) {
            if ( !vAverageAdminAddrs.Contains ( strAA ) )
                vAverageAdminAddrs.Add ( strAA );
        } //for

        strAdminAddrs = string.Join ( ";", ( string[] ) vAverageAdminAddrs.ToArray() );

        // A sender without '@' gets '@' plus taskInfo.strDomainName appended.
        string strUserName = ctrlSmtpUser.Text.Contains( "@" ) ? ctrlSmtpUser.Text : ctrlSmtpUser.Text + "@" + taskInfo.strDomainName;
        VerifyMail.MailVerify ( strAdminAddrs, ctrlSmtpServer.Text, ctrlSmtpPort.Text, strUserName, "Test message from " + Program.ProductRegistryKey );

    } //CtrlVerifyAllMessages


    /// <summary>
    /// Set threshold value of all servers
    /// </summary>
    private void CtrlApplyThreshold_OnClick ( object sender, EventArgs e ) {
        // Copies the percent box text into every row's threshold subitem, adding it where missing.
        for ( int i = 0; i < ctrlList.Items.Count; i++ ) {
            if ( ctrlList.Items[i].SubItems.Count < 2 )
                ctrlList.Items[i].SubItems.Add ( ctrlPThreshold.Text );
            else
                ctrlList.Items[i].SubItems[1].Text = ctrlPThreshold.Text;
        } //for
    } //CtrlApplyThreshold_OnClick


    /// <summary>
    /// Real time alerts exclude the scheduled task properties
    /// </summary>
    private void CtrlRealTimeCheckedChanged(object sender, EventArgs e) {
        // In the free edition a checked real-time box disables the full-version options; otherwise
        // task properties are enabled only while real-time is off.
        if ( !Program.IsFullVersion && ctrlRealTime.Checked ) {
            ctrlTaskProperties.Enabled      = true;
            ctrlTaskPropertiesLabel.Enabled = true;
            DisableFullVersionControls();

        } else {
            ctrlTaskProperties.Enabled      = !ctrlRealTime.Checked;
            ctrlTaskPropertiesLabel.Enabled = ctrlTaskProperties.Enabled;

        } //else
    } //CtrlRealTimeCheckedChanged


    private void CtrlListDrawColumnHeader ( object sender, DrawListViewColumnHeaderEventArgs e ) {
        e.DrawDefault = true;
    } //CtrlListDrawColumnHeader


    /// <summary>
    /// remember the bounds of the threshold column
    /// </summary>
    private void CtrlListDrawItem ( object sender, DrawListViewItemEventArgs e ) {
        // Rows paint normally; the recorded rectangle covers the row minus column 0, e.g. with the
        // 194 px column it starts 194 px right of the row's left edge.
        e.DrawDefault = true;
        subItemBounds[e.ItemIndex] = new Rectangle ( e.Bounds.Left + ctrlList.Columns[0].Width, e.Bounds.Top,
            e.Bounds.Width - ctrlList.Columns[0].Width, e.Bounds.Height );
    } //CtrlListDrawItem


    /// <summary>
    /// A non-empty label is logged and applied by the ListView. Otherwise a row whose text is empty
    /// is removed, and a named row has the edit cancelled so its old name stays. The cursor is
    /// reset in all cases.
    /// </summary>
    private void CtrlListAfterLabelEdit ( object sender, LabelEditEventArgs e ) {
        try {
            try {
                if ( !string.IsNullOrEmpty ( e.Label ) ) {
                    Trace.TraceInformation ( "[Form] Server name changed to " + e.Label );

                } else {
                    if ( ctrlList.Items[e.Item].Text.Length == 0 ) {
                        ctrlList.Items[e.Item].Remove();
                        Trace.TraceInformation ( "[Form] Empty server name removed" );

                    } else if ( ((ListView)sender).Items[e.Item].Text.Length > 0 ) {
                        e.CancelEdit = true;

                    } //else
                } //else

            } catch ( Exception ex ) {
                Trace.TraceError ( "[Form] Server name editing error. " + ex.Message + ex.StackTrace );
            }
        } finally {
            Cursor.Current = Cursors.Default;
        }
    } //CtrlListAfterLabelEdit


    private void CtrlListSelectedIndexChanged ( object sender, EventArgs e ) {
        bSelectionChanged = true;
    } //CtrlListSelectedIndexChanged


    /// <summary>
    /// Click on the threshold column starts editing
    /// </summary>
    private void CtrlList_MouseClick ( object sender, MouseEventArgs e ) {
        // Only a left click on an already selected row's threshold area opens the editor.
        int index = GetSubItemIndex ( e.Location );

        if ( index != -1 && !bSelectionChanged && e.Button == MouseButtons.Left )
            StartEdit ( index );

        bSelectionChanged = false;
    } //CtrlList_MouseClick


    /// <summary>
    /// Delete key removes the selected servers
    /// </summary>
    private void CtrlListKeyDown ( object sender, KeyEventArgs e ) {
        if ( ctrlList.SelectedItems.Count > 0 && e.KeyCode == Keys.Delete ) {
            // The row before the first removed one gets the selection: removing index 3 selects 2,
            // and removing index 0 selects 0.
            int iSelect = Math.Max ( ctrlList.SelectedItems[0].Index - 1, 0 );

            foreach ( ListViewItem lvi in ctrlList.SelectedItems ) {
                ctrlList.Items.Remove ( lvi );
            } //foreach

            if ( ctrlList.Items.Count > 0 ) {
                ctrlList.Items[iSelect].Selected = true;
                ctrlList.FocusedItem = ctrlList.Items[iSelect];
            } //if
        } //if
    } //CtrlListKeyDown


    /// <summary>
    /// Standard designer dispose of the components container before the base form.
    /// </summary>
    protected override void Dispose ( bool disposing ) {
        if ( disposing && ( components != null ) ) {
            components.Dispose();
        }
        base.Dispose ( disposing );
    } //Dispose


    /// <summary>
    /// ILongTask run by ProgressBarF.Do: RunTask scans through the runner and keeps the HTML, and
    /// CancelTask sets the runner's stop flag that CtrlPDFSave_Click checks.
    /// </summary>
    private sealed class ReportTask : ILongTask {
        private ProgressBarF    pbar            = null;
        private CommandRunner   runner          = null;
        private string          strHTMLResult   = String.Empty;

        public ReportTask ( ProgressBarF pbar, CommandRunner runner ) {
            this.runner = runner;
            this.pbar   = pbar;
        } //ReportTask

        public string GetResult() {
            return strHTMLResult;
        } //GetResult

        public void RunTask() {

            // The scanner built with the progress bar is turned into HTML text by the runner.
            ShareScanner scanner = runner.GetINode ( pbar );
            strHTMLResult = runner.DocumentToString ( scanner, true, true );

            // The bar is completed once and the reference dropped, so a second RunTask would not
            // complete it again.
            if ( pbar != null ) {
                pbar.Complete();
                pbar = null;
            }
        } //RunTask

        public void CancelTask() {
            runner.SetStop ( true );
        } //CancelTask

    } //ReportTask


    #endregion


    /// <summary>
    /// Change state of FullReport checkbox in free edition
    /// </summary>
    private void CtrlPPrintChecked ( object sender, EventArgs e ) {

        // Unchecking inside the handler raises it again; the second pass only disables the address
        // box.
        if ( !Program.IsFullVersion && ctrlFullReport.Checked ) {
            DisableFullVersionControls();
            ctrlFullReport.Checked = false;
        } //if

        ctrlFullReportEx.Enabled = ctrlFullReport.Checked;
    } //CtrlPPrintChecked


    /// <summary>
    /// make the report and save it to file
    /// </summary>
    private void CtrlPDFSave_Click ( object sender, EventArgs e ) {

        // The free edition only gets a message, and its full-version options are disabled.
        if ( !Program.IsFullVersion ) {
            MessageBox.Show ( Messages.sFullVersionOnly,
                Messages.sCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
            DisableFullVersionControls();
            return;
        } //if

        // A report needs at least one server row.
        if ( ctrlList.Items.Count == 0 ) {
            MessageBox.Show (
                "Cannot make a report without servers.",
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );

            return;
        } //if


        SaveFileDialog SFD = new SaveFileDialog();
        SFD.AddExtension   = true;
        SFD.CheckFileExists= false;
        SFD.CheckPathExists= true;
        SFD.FileName       = Messages.sPDFSaveReportDialogFileName;
        SFD.Filter         = Messages.sPDFSaveReportDialogFilter;
        SFD.Title          = "Save report";

        if ( SFD.ShowDialog() == DialogResult.OK ) {

            // Pushes the form values into taskInfo without writing the profile; a bad port aborts
            // the export.
            if ( !SaveTaskInfo ( true ) )
                return;

            Cursor bm = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            Program.LoadIndex();

            // The static style is set before the bar is constructed.
            ProgressBarF.pbs = ProgressBarStyle.Marquee;
            ProgressBarF    pbf = new ProgressBarF();
            string          fn  = SFD.FileName;
            bool            bPercent = taskInfo.bPercent;
            // Percent mode is forced for the report run and restored at the end.
            taskInfo.bPercent = true;
            CommandRunner   runner = new CommandRunner ( taskInfo );
            ReportTask      task   = new ReportTask ( pbf, runner );
            // GetResult and GetStop are read after Do returns.
            pbf.Do ( task );
            string          strHTMLResult = task.GetResult();

            if ( runner.GetStop() ) {
                Cursor.Current = bm;
                MessageBox.Show ( Messages.sPDFReportBuildingCanceled, Messages.sCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk );

            } else {

                // An empty result writes no file; otherwise the file is overwritten in UTF-8.
                if ( !string.IsNullOrEmpty ( strHTMLResult ) ) {
                    StreamWriter sw = new StreamWriter ( fn, false, Encoding.UTF8 );
                    sw.Write ( strHTMLResult );
                    sw.Close();
                }

            } //else

            // Whenever the run was not stopped, the chosen file is opened with the shell.
            if ( !runner.GetStop() )
                Process.Start ( fn );

            Cursor.Current = bm;
            taskInfo.bPercent = bPercent;
        } //if

    } //CtrlPDFSave_Click


    #region Designer
    /// <summary>
    /// Designer-built layout and event wiring. Threshold limits are 0–100 for percent,
    /// 0–int.MaxValue for absolute and 0–65535 for the port, with defaults 10, 100 and 25. Apply is
    /// hidden, and the list is owner drawn, single-select and label-editable.
    /// </summary>
    private void InitializeComponent() {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(TaskSettingsForm));
        this.ctrlSave = new Button();
        this.ctrlExit = new Button();
        this.ctrlTaskProperties = new Button();
        this.ctrlTaskSchd = new CheckBox();
        this.ctrlSmtpUserLabel = new Label();
        this.ctrlAdminAddrs = new TextBox();
        this.ctrlSmtpServer = new TextBox();
        this.ctrlSmtpUser = new TextBox();
        this.ctrlSmtpServerLabel = new Label();
        this.ctrlSmtpPortLabel = new Label();
        this.ctrlNotificationLabel = new Label();
        this.ctrlTaskPropertiesLabel = new Label();
        this.ctrlLabelTasks = new Label();
        this.ctrlLabelContactUs = new Label();
        this.ctrlIcon = new PictureBox();
        this.ctrlSelfLink = new LinkLabel();
        this.ctrlAdminAddrsLabel = new Label();
        this.ctrlPurchaseLink = new LinkLabel();
        this.ctrlFullVersionLabel = new Label();
        this.ctrlVerify = new Button();
        this.ctrlSelfLinkLabel = new Label();
        this.ctrlLoad = new Button();
        this.ctrlRemove = new Button();
        this.ctrlAdd = new Button();
        this.ctrlList = new ListView();
        this.ctrlServerColumn = new ColumnHeader();
        this.ctrlListLabel = new Label();
        this.ctrlThresholdLabel = new Label();
        this.ctrlApplyThreshold = new Button();
        this.ctrlPercentLabel = new Label();
        this.ctrlRealTime = new CheckBox();
        this.ctrlAbsoluteLabel = new Label();
        this.ctrlPercent = new RadioButton();
        this.ctrlAbsolute = new RadioButton();
        this.ctrlFullReport = new CheckBox();
        this.ctrlFullReportEx = new TextBox();
        this.ctrlSaveReport = new Button();
        this.ctrlSaveReportLabel = new Label();
        this.ctrlExplorer = new HLine();
        this.ctrlAbsThreshold = new NumericTextBox();
        this.ctrlPThreshold = new NumericTextBox();
        this.ctrlSmtpPort = new NumericTextBox();
        ((ISupportInitialize)(this.ctrlIcon)).BeginInit();
        this.SuspendLayout();
        //
        // ctrlSave
        //
        this.ctrlSave.Location = new Point(161, 560);
        this.ctrlSave.Name = "ctrlSave";
        this.ctrlSave.Size = new Size(75, 23);
        this.ctrlSave.TabIndex = 35;
        this.ctrlSave.Text = "Save";
        this.ctrlSave.UseVisualStyleBackColor = true;
        this.ctrlSave.Click += new EventHandler(this.CtrlSave_OnClick);
        //
        // ctrlExit
        //
        this.ctrlExit.DialogResult = DialogResult.Cancel;
        this.ctrlExit.Location = new Point(242, 560);
        this.ctrlExit.Name = "ctrlExit";
        this.ctrlExit.Size = new Size(75, 23);
        this.ctrlExit.TabIndex = 36;
        this.ctrlExit.Text = "Cancel";
        this.ctrlExit.UseVisualStyleBackColor = true;
        this.ctrlExit.Click += new EventHandler(this.MenuExit);
        //
        // ctrlTaskProperties
        //
        this.ctrlTaskProperties.Location = new Point(242, 366);
        this.ctrlTaskProperties.Name = "ctrlTaskProperties";
        this.ctrlTaskProperties.Size = new Size(75, 23);
        this.ctrlTaskProperties.TabIndex = 19;
        this.ctrlTaskProperties.Text = "Properties...";
        this.ctrlTaskProperties.UseVisualStyleBackColor = true;
        this.ctrlTaskProperties.Click += new EventHandler(this.CtrlTaskProperties_OnClick);
        //
        // ctrlTaskSchd
        //
        this.ctrlTaskSchd.AutoSize = true;
        this.ctrlTaskSchd.Location = new Point(12, 54);
        this.ctrlTaskSchd.Name = "ctrlTaskSchd";
        this.ctrlTaskSchd.Size = new Size(155, 17);
        this.ctrlTaskSchd.TabIndex = 1;
        this.ctrlTaskSchd.Text = "Enable scheduled checking";
        this.ctrlTaskSchd.UseVisualStyleBackColor = true;
        this.ctrlTaskSchd.CheckedChanged += new EventHandler(this.CtrlTaskSchdCheckedChanged);
        //
        // ctrlSmtpUserLabel
        //
        this.ctrlSmtpUserLabel.AutoSize = true;
        this.ctrlSmtpUserLabel.Location = new Point(20, 507);
        this.ctrlSmtpUserLabel.Name = "ctrlSmtpUserLabel";
        this.ctrlSmtpUserLabel.Size = new Size(73, 13);
        this.ctrlSmtpUserLabel.TabIndex = 30;
        this.ctrlSmtpUserLabel.Text = "Sender:";
        //
        // ctrlAdminAddrs
        //
        this.ctrlAdminAddrs.Location = new Point(157, 426);
        this.ctrlAdminAddrs.Name = "ctrlAdminAddrs";
        this.ctrlAdminAddrs.Size = new Size(160, 20);
        this.ctrlAdminAddrs.TabIndex = 23;
        //
        // ctrlSmtpServer
        //
        this.ctrlSmtpServer.Location = new Point(96, 478);
        this.ctrlSmtpServer.Name = "ctrlSmtpServer";
        this.ctrlSmtpServer.Size = new Size(140, 20);
        this.ctrlSmtpServer.TabIndex = 27;
        //
        // ctrlSmtpUser
        //
        this.ctrlSmtpUser.Location = new Point(96, 504);
        this.ctrlSmtpUser.Name = "ctrlSmtpUser";
        this.ctrlSmtpUser.Size = new Size(140, 20);
        this.ctrlSmtpUser.TabIndex = 31;
        //
        // ctrlSmtpServerLabel
        //
        this.ctrlSmtpServerLabel.AutoSize = true;
        this.ctrlSmtpServerLabel.Location = new Point(20, 481);
        this.ctrlSmtpServerLabel.Name = "ctrlSmtpServerLabel";
        this.ctrlSmtpServerLabel.Size = new Size(72, 13);
        this.ctrlSmtpServerLabel.TabIndex = 26;
        this.ctrlSmtpServerLabel.Text = "SMTP server:";
        //
        // ctrlSmtpPortLabel
        //
        this.ctrlSmtpPortLabel.AutoSize = true;
        this.ctrlSmtpPortLabel.Location = new Point(241, 481);
        this.ctrlSmtpPortLabel.Name = "ctrlSmtpPortLabel";
        this.ctrlSmtpPortLabel.Size = new Size(29, 13);
        this.ctrlSmtpPortLabel.TabIndex = 28;
        this.ctrlSmtpPortLabel.Text = "Port:";
        //
        // ctrlNotificationLabel
        //
        this.ctrlNotificationLabel.AutoSize = true;
        this.ctrlNotificationLabel.Location = new Point(9, 398);
        this.ctrlNotificationLabel.Name = "ctrlNotificationLabel";
        this.ctrlNotificationLabel.Size = new Size(173, 13);
        this.ctrlNotificationLabel.TabIndex = 20;
        this.ctrlNotificationLabel.Text = "Notification settings";
        //
        // ctrlTaskPropertiesLabel
        //
        this.ctrlTaskPropertiesLabel.AutoSize = true;
        this.ctrlTaskPropertiesLabel.Location = new Point(9, 371);
        this.ctrlTaskPropertiesLabel.Name = "ctrlTaskPropertiesLabel";
        this.ctrlTaskPropertiesLabel.Size = new Size(148, 13);
        this.ctrlTaskPropertiesLabel.TabIndex = 18;
        this.ctrlTaskPropertiesLabel.Text = "Scheduled task properties:";
        //
        // ctrlLabelTasks
        //
        this.ctrlLabelTasks.Location = new Point(53, 9);
        this.ctrlLabelTasks.Name = "ctrlLabelTasks";
        this.ctrlLabelTasks.Size = new Size(253, 34);
        this.ctrlLabelTasks.TabIndex = 0;
        this.ctrlLabelTasks.Tag = string.Empty;
        this.ctrlLabelTasks.Text = "Specify the servers to check and the notification settings.";
        //
        // ctrlLabelContactUs
        //
        this.ctrlLabelContactUs.AutoSize = true;
        this.ctrlLabelContactUs.Location = new Point(9, 627);
        this.ctrlLabelContactUs.Name = "ctrlLabelContactUs";
        this.ctrlLabelContactUs.Size = new Size(188, 13);
        this.ctrlLabelContactUs.TabIndex = 41;
        this.ctrlLabelContactUs.Text = "Contact us: support@vendor.example";
        //
        // ctrlIcon
        //
        this.ctrlIcon.BackColor = SystemColors.Control;
        this.ctrlIcon.Location = new Point(12, 9);
        this.ctrlIcon.Name = "ctrlIcon";
        this.ctrlIcon.Size = new Size(32, 32);
        this.ctrlIcon.TabIndex = 31;
        this.ctrlIcon.TabStop = false;
        //
        // ctrlSelfLink
        //
        this.ctrlSelfLink.AutoSize = true;
        this.ctrlSelfLink.Location = new Point(114, 608);
        this.ctrlSelfLink.Name = "ctrlSelfLink";
        this.ctrlSelfLink.Size = new Size(90, 13);
        this.ctrlSelfLink.TabIndex = 40;
        this.ctrlSelfLink.TabStop = true;
        this.ctrlSelfLink.Text = "www.vendor.example";
        this.ctrlSelfLink.Click += new EventHandler(this.CtrlSelfLinkLinkLinkActived);
        //
        // ctrlAdminAddrsLabel
        //
        this.ctrlAdminAddrsLabel.AutoSize = true;
        this.ctrlAdminAddrsLabel.Location = new Point(20, 429);
        this.ctrlAdminAddrsLabel.Name = "ctrlAdminAddrsLabel";
        this.ctrlAdminAddrsLabel.Size = new Size(106, 13);
        this.ctrlAdminAddrsLabel.TabIndex = 22;
        this.ctrlAdminAddrsLabel.Text = "Administrator e-mails:";
        //
        // ctrlPurchaseLink
        //
        this.ctrlPurchaseLink.AutoSize = true;
        this.ctrlPurchaseLink.Location = new Point(204, 591);
        this.ctrlPurchaseLink.Name = "ctrlPurchaseLink";
        this.ctrlPurchaseLink.Size = new Size(86, 13);
        this.ctrlPurchaseLink.TabIndex = 38;
        this.ctrlPurchaseLink.TabStop = true;
        this.ctrlPurchaseLink.Text = "Get full version";
        this.ctrlPurchaseLink.Click += new EventHandler(this.CtrlPurchaseLinkClicked);
        //
        // ctrlFullVersionLabel
        //
        this.ctrlFullVersionLabel.AutoSize = true;
        this.ctrlFullVersionLabel.Location = new Point(9, 591);
        this.ctrlFullVersionLabel.Name = "ctrlFullVersionLabel";
        this.ctrlFullVersionLabel.Size = new Size(198, 13);
        this.ctrlFullVersionLabel.TabIndex = 37;
        this.ctrlFullVersionLabel.Text = "More options are in the full version:";
        //
        // ctrlVerify
        //
        this.ctrlVerify.Location = new Point(242, 502);
        this.ctrlVerify.Name = "ctrlVerify";
        this.ctrlVerify.Size = new Size(75, 23);
        this.ctrlVerify.TabIndex = 32;
        this.ctrlVerify.Text = "Verify";
        this.ctrlVerify.UseVisualStyleBackColor = true;
        this.ctrlVerify.Click += new EventHandler(this.CtrlVerifyAllMessages);
        //
        // ctrlSelfLinkLabel
        //
        this.ctrlSelfLinkLabel.AutoSize = true;
        this.ctrlSelfLinkLabel.Location = new Point(9, 608);
        this.ctrlSelfLinkLabel.Name = "ctrlSelfLinkLabel";
        this.ctrlSelfLinkLabel.Size = new Size(108, 13);
        this.ctrlSelfLinkLabel.TabIndex = 39;
        this.ctrlSelfLinkLabel.Text = "More information:";
        //
        // ctrlLoad
        //
        this.ctrlLoad.Location = new Point(242, 152);
        this.ctrlLoad.Name = "ctrlLoad";
        this.ctrlLoad.Size = new Size(75, 23);
        this.ctrlLoad.TabIndex = 6;
        this.ctrlLoad.Text = "Load...";
        this.ctrlLoad.UseVisualStyleBackColor = true;
        this.ctrlLoad.Click += new EventHandler(this.CtrlLoad_OnClick);
        //
        // ctrlRemove
        //
        this.ctrlRemove.Location = new Point(242, 123);
        this.ctrlRemove.Name = "ctrlRemove";
        this.ctrlRemove.Size = new Size(75, 23);
        this.ctrlRemove.TabIndex = 5;
        this.ctrlRemove.Text = "Remove";
        this.ctrlRemove.UseVisualStyleBackColor = true;
        this.ctrlRemove.Click += new EventHandler(this.CtrlRemove_OnClick);
        //
        // ctrlAdd
        //
        this.ctrlAdd.Location = new Point(242, 94);
        this.ctrlAdd.Name = "ctrlAdd";
        this.ctrlAdd.Size = new Size(75, 23);
        this.ctrlAdd.TabIndex = 4;
        this.ctrlAdd.Text = "Add...";
        this.ctrlAdd.UseVisualStyleBackColor = true;
        this.ctrlAdd.Click += new EventHandler(this.CtrlAdd_OnClick);
        //
        // ctrlList
        //
        this.ctrlList.Columns.AddRange(new ColumnHeader[] {
            this.ctrlServerColumn});
        this.ctrlList.FullRowSelect = true;
        this.ctrlList.GridLines = true;
        this.ctrlList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        this.ctrlList.HideSelection = false;
        this.ctrlList.LabelEdit = true;
        this.ctrlList.Location = new Point(12, 94);
        this.ctrlList.MultiSelect = false;
        this.ctrlList.Name = "ctrlList";
        this.ctrlList.OwnerDraw = true;
        this.ctrlList.ShowGroups = false;
        this.ctrlList.Size = new Size(220, 181);
        this.ctrlList.TabIndex = 3;
        this.ctrlList.TabStop = false;
        this.ctrlList.UseCompatibleStateImageBehavior = false;
        this.ctrlList.View = View.Details;
        this.ctrlList.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.CtrlListDrawColumnHeader);
        this.ctrlList.DrawItem += new DrawListViewItemEventHandler(this.CtrlListDrawItem);
        this.ctrlList.AfterLabelEdit += new LabelEditEventHandler(this.CtrlListAfterLabelEdit);
        this.ctrlList.SelectedIndexChanged += new EventHandler(this.CtrlListSelectedIndexChanged);
        this.ctrlList.KeyDown += new KeyEventHandler(this.CtrlListKeyDown);
        //
        // ctrlServerColumn
        //
        this.ctrlServerColumn.Text = "Server";
        this.ctrlServerColumn.Width = 194;
        //
        // ctrlListLabel
        //
        this.ctrlListLabel.AutoSize = true;
        this.ctrlListLabel.Location = new Point(9, 78);
        this.ctrlListLabel.Name = "ctrlListLabel";
        this.ctrlListLabel.Size = new Size(185, 13);
        this.ctrlListLabel.TabIndex = 2;
        this.ctrlListLabel.Text = "Servers to check:";
        //
        // ctrlThresholdLabel
        //
        this.ctrlThresholdLabel.AutoSize = true;
        this.ctrlThresholdLabel.Location = new Point(9, 290);
        this.ctrlThresholdLabel.Name = "ctrlThresholdLabel";
        this.ctrlThresholdLabel.Size = new Size(172, 13);
        this.ctrlThresholdLabel.TabIndex = 8;
        this.ctrlThresholdLabel.Text = "Alert when free space is below:";
        //
        // ctrlApplyThreshold
        //
        this.ctrlApplyThreshold.Location = new Point(242, 252);
        this.ctrlApplyThreshold.Name = "ctrlApplyThreshold";
        this.ctrlApplyThreshold.Size = new Size(75, 23);
        this.ctrlApplyThreshold.TabIndex = 7;
        this.ctrlApplyThreshold.Text = "Apply";
        this.ctrlApplyThreshold.UseVisualStyleBackColor = true;
        this.ctrlApplyThreshold.Visible = false;
        this.ctrlApplyThreshold.Click += new EventHandler(this.CtrlApplyThreshold_OnClick);
        //
        // ctrlPercentLabel
        //
        this.ctrlPercentLabel.AutoSize = true;
        this.ctrlPercentLabel.Location = new Point(277, 290);
        this.ctrlPercentLabel.Name = "ctrlPercentLabel";
        this.ctrlPercentLabel.Size = new Size(43, 13);
        this.ctrlPercentLabel.TabIndex = 11;
        this.ctrlPercentLabel.Text = "%";
        //
        // ctrlRealTime
        //
        this.ctrlRealTime.AutoSize = true;
        this.ctrlRealTime.Location = new Point(12, 344);
        this.ctrlRealTime.Name = "ctrlRealTime";
        this.ctrlRealTime.Size = new Size(160, 17);
        this.ctrlRealTime.TabIndex = 17;
        this.ctrlRealTime.Text = "Real-time alerts";
        this.ctrlRealTime.UseVisualStyleBackColor = true;
        this.ctrlRealTime.MouseDown += new MouseEventHandler(this.CtrlFullVersionMouseDown);
        this.ctrlRealTime.CheckedChanged += new EventHandler(this.CtrlRealTimeCheckedChanged);
        //
        // ctrlAbsoluteLabel
        //
        this.ctrlAbsoluteLabel.AutoSize = true;
        this.ctrlAbsoluteLabel.Location = new Point(277, 316);
        this.ctrlAbsoluteLabel.Name = "ctrlAbsoluteLabel";
        this.ctrlAbsoluteLabel.Size = new Size(41, 13);
        this.ctrlAbsoluteLabel.TabIndex = 13;
        this.ctrlAbsoluteLabel.Text = "MB";
        //
        // ctrlPercent
        //
        this.ctrlPercent.AutoSize = true;
        this.ctrlPercent.Checked = true;
        this.ctrlPercent.Location = new Point(211, 290);
        this.ctrlPercent.Name = "ctrlPercent";
        this.ctrlPercent.Size = new Size(14, 13);
        this.ctrlPercent.TabIndex = 9;
        this.ctrlPercent.TabStop = true;
        this.ctrlPercent.UseVisualStyleBackColor = true;
        this.ctrlPercent.CheckedChanged += new EventHandler(this.CtrlThresholdChanged);
        //
        // ctrlAbsolute
        //
        this.ctrlAbsolute.AutoSize = true;
        this.ctrlAbsolute.Location = new Point(211, 316);
        this.ctrlAbsolute.Name = "ctrlAbsolute";
        this.ctrlAbsolute.Size = new Size(14, 13);
        this.ctrlAbsolute.TabIndex = 10;
        this.ctrlAbsolute.UseVisualStyleBackColor = true;
        this.ctrlAbsolute.MouseDown += new MouseEventHandler(this.CtrlFullVersionMouseDown);
        //
        // ctrlFullReport
        //
        this.ctrlFullReport.AutoSize = true;
        this.ctrlFullReport.Location = new Point(23, 454);
        this.ctrlFullReport.Name = "ctrlFullReport";
        this.ctrlFullReport.Size = new Size(136, 17);
        this.ctrlFullReport.TabIndex = 24;
        this.ctrlFullReport.Text = "Send full report to:";
        this.ctrlFullReport.UseVisualStyleBackColor = true;
        this.ctrlFullReport.MouseDown += new MouseEventHandler(this.CtrlFullReportMouseDown);
        this.ctrlFullReport.CheckedChanged += new EventHandler(this.CtrlPPrintChecked);
        //
        // ctrlFullReportEx
        //
        this.ctrlFullReportEx.Enabled = false;
        this.ctrlFullReportEx.Location = new Point(157, 452);
        this.ctrlFullReportEx.Name = "ctrlFullReportEx";
        this.ctrlFullReportEx.Size = new Size(160, 20);
        this.ctrlFullReportEx.TabIndex = 25;
        this.ctrlFullReportEx.TextChanged += new EventHandler(this.CtrlFullReportExTextChanged);
        //
        // ctrlSaveReport
        //
        this.ctrlSaveReport.Enabled = false;
        this.ctrlSaveReport.Location = new Point(242, 531);
        this.ctrlSaveReport.Name = "ctrlSaveReport";
        this.ctrlSaveReport.Size = new Size(75, 23);
        this.ctrlSaveReport.TabIndex = 34;
        this.ctrlSaveReport.Text = "Save...";
        this.ctrlSaveReport.UseVisualStyleBackColor = true;
        this.ctrlSaveReport.Click += new EventHandler(this.CtrlPDFSave_Click);
        //
        // ctrlSaveReportLabel
        //
        this.ctrlSaveReportLabel.AutoSize = true;
        this.ctrlSaveReportLabel.Enabled = false;
        this.ctrlSaveReportLabel.Location = new Point(9, 536);
        this.ctrlSaveReportLabel.Name = "ctrlSaveReportLabel";
        this.ctrlSaveReportLabel.Size = new Size(230, 13);
        this.ctrlSaveReportLabel.TabIndex = 33;
        this.ctrlSaveReportLabel.Text = "Make the report now and save it to a file:";
        //
        // ctrlExplorer
        //
        this.ctrlExplorer.Location = new Point(181, 406);
        this.ctrlExplorer.Name = "ctrlExplorer";
        this.ctrlExplorer.Size = new Size(138, 2);
        this.ctrlExplorer.TabIndex = 21;
        //
        // ctrlAbsThreshold
        //
        this.ctrlAbsThreshold.Enabled = false;
        this.ctrlAbsThreshold.Location = new Point(231, 313);
        this.ctrlAbsThreshold.SetMaximumValue(int.MaxValue);
        this.ctrlAbsThreshold.SetMinimumValue(0);
        this.ctrlAbsThreshold.Name = "ctrlAbsThreshold";
        this.ctrlAbsThreshold.Size = new Size(43, 20);
        this.ctrlAbsThreshold.TabIndex = 14;
        this.ctrlAbsThreshold.Text = "100";
        this.ctrlAbsThreshold.TextAlign = HorizontalAlignment.Right;
        //
        // ctrlPThreshold
        //
        this.ctrlPThreshold.Location = new Point(231, 287);
        this.ctrlPThreshold.SetMaximumValue(100);
        this.ctrlPThreshold.SetMinimumValue(0);
        this.ctrlPThreshold.Name = "ctrlPThreshold";
        this.ctrlPThreshold.Size = new Size(43, 20);
        this.ctrlPThreshold.TabIndex = 12;
        this.ctrlPThreshold.Text = "10";
        this.ctrlPThreshold.TextAlign = HorizontalAlignment.Right;
        //
        // ctrlSmtpPort
        //
        this.ctrlSmtpPort.Location = new Point(269, 478);
        this.ctrlSmtpPort.SetMaximumValue(65535);
        this.ctrlSmtpPort.SetMinimumValue(0);
        this.ctrlSmtpPort.Name = "ctrlSmtpPort";
        this.ctrlSmtpPort.Size = new Size(47, 20);
        this.ctrlSmtpPort.TabIndex = 29;
        this.ctrlSmtpPort.Text = "25";
        //
        // TaskSettingsForm
        //
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.AutoSize = true;
        this.ClientSize = new Size(328, 643);
        this.Controls.Add(this.ctrlSaveReportLabel);
        this.Controls.Add(this.ctrlSaveReport);
        this.Controls.Add(this.ctrlFullReportEx);
        this.Controls.Add(this.ctrlFullReport);
        this.Controls.Add(this.ctrlAbsolute);
        this.Controls.Add(this.ctrlPercent);
        this.Controls.Add(this.ctrlAbsoluteLabel);
        this.Controls.Add(this.ctrlAbsThreshold);
        this.Controls.Add(this.ctrlExplorer);
        this.Controls.Add(this.ctrlRealTime);
        this.Controls.Add(this.ctrlPercentLabel);
        this.Controls.Add(this.ctrlApplyThreshold);
        this.Controls.Add(this.ctrlPThreshold);
        this.Controls.Add(this.ctrlThresholdLabel);
        this.Controls.Add(this.ctrlListLabel);
        this.Controls.Add(this.ctrlList);
        this.Controls.Add(this.ctrlRemove);
        this.Controls.Add(this.ctrlAdd);
        this.Controls.Add(this.ctrlLoad);
        this.Controls.Add(this.ctrlSelfLinkLabel);
        this.Controls.Add(this.ctrlVerify);
        this.Controls.Add(this.ctrlFullVersionLabel);
        this.Controls.Add(this.ctrlPurchaseLink);
        this.Controls.Add(this.ctrlAdminAddrsLabel);
        this.Controls.Add(this.ctrlSelfLink);
        this.Controls.Add(this.ctrlIcon);
        this.Controls.Add(this.ctrlLabelContactUs);
        this.Controls.Add(this.ctrlLabelTasks);
        this.Controls.Add(this.ctrlTaskSchd);
        this.Controls.Add(this.ctrlTaskPropertiesLabel);
        this.Controls.Add(this.ctrlSave);
        this.Controls.Add(this.ctrlNotificationLabel);
        this.Controls.Add(this.ctrlExit);
        this.Controls.Add(this.ctrlTaskProperties);
        this.Controls.Add(this.ctrlSmtpPort);
        this.Controls.Add(this.ctrlSmtpUser);
        this.Controls.Add(this.ctrlSmtpPortLabel);
        this.Controls.Add(this.ctrlSmtpServerLabel);
        this.Controls.Add(this.ctrlSmtpUserLabel);
        this.Controls.Add(this.ctrlAdminAddrs);
        this.Controls.Add(this.ctrlSmtpServer);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.Name = "TaskSettingsForm";
        this.SizeGripStyle = SizeGripStyle.Hide;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Tag = "Settings";
        this.Text = "Settings";
        this.Shown += new EventHandler(this.FormShown);
        ((ISupportInitialize)(this.ctrlIcon)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    } //InitializeComponent
    #endregion
}
