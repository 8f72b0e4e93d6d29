/*
 * Runs a modal Windows Forms dialog that edits the SQL Server connection settings (server,
 * catalog, SQL login or Windows authentication), two report URLs and optional history-retention
 * values, reading them from a registry subkey and writing them back. The constructor fills the
 * controls through GetData and copies their values into baseline fields; every TextChanged or
 * CheckedChanged handler compares the control with its baseline and clears the static
 * RunWizardFinish flag on any difference. Pressing OK either closes at once (wizard finished),
 * saves without checks (settings checkbox off), or validates, runs ThreadRoutine to fix the URL
 * separator style for the SQL version, runs Connect2DB, and may start report configuration before
 * SetData saves. Editing the server text rebuilds both URLs through ChangeURL, which parses
 * computer, instance and port into fields that persist between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

using System.Data;
using System.Data.SqlClient;

namespace PrivaLio
{
    public class DBSelDialog : Form
    {
        /// <summary>
        /// Product key passed to the registry helper in GetData and SetData and to DB_Utils when
        /// building SQL script paths.
        /// </summary>
        private string DBSelDlg_CurrentProduct;
        /// <summary>
        /// Derived in the constructor from SRSProductFolder and used as the default catalog name
        /// when the registry has no value or no key exists.
        /// </summary>
        private string TempReportServerFolder;
        private string SRSProductFolder;
        /// <summary>
        /// Product id passed to DB_Utils; the value 6 also lets Connect2DB accept a database whose
        /// version query returns no row.
        /// </summary>
        private int RSProduct_Id;
        /// <summary>
        /// Expected database version, appended to the version query in Connect2DB and compared with
        /// the version stored in the database.
        /// </summary>
        private int DB_Version;

        private string Server = string.Empty;
        private string CatalogDB = string.Empty;
        private string CatalogAccount = string.Empty;
        private string CatalogPwd = string.Empty;
        private string ReportServer = string.Empty;
        private string ReportFolder = string.Empty;
        /// <summary>
        /// Registry path used only by SetData for writing, while GetData reads through
        /// SRSProductFolder, so the load and save locations can differ.
        /// </summary>
        private string RegistryPathToWrite = string.Empty;

        /// <summary>
        /// URL prefix used by ChangeURL; ChangeURL overwrites it with whichever of its two prefixes
        /// the current URL starts with, so the last match carries over to later calls.
        /// </summary>
        private string DefaultServer = ResourceLookup.GetResourceString(631238606);
        private string DefaultReportServer = ResourceLookup.GetResourceString(631238637);
        private string DefaultReportManager = ResourceLookup.GetResourceString(631238649);
        /// <summary>
        /// Parts of the server name parsed by ChangeURL. They persist between calls, so a branch
        /// that assigns only some of them leaves the rest as the previous call set them.
        /// </summary>
        private string DBSelDlg_Computer = String.Empty;
        private string DBSelDlg_Instance = String.Empty;
        private string DBSelDlg_Port = String.Empty;
        /// <summary>
        /// ChangeURL receives OldInstanceSeparator while isNETBIOSchecked is true and
        /// InstanceSeparator otherwise; ThreadRoutine uses the same two resource ids when
        /// validating URLs below and from SQL version 10.
        /// </summary>
        private string OldInstanceSeparator = ResourceLookup.GetResourceString(631235430);
        private string InstanceSeparator = ResourceLookup.GetResourceString(631238542);
        /// <summary>
        /// Starts true and is changed only by ThreadRoutine, when the user accepts the URL
        /// correction offered for the detected SQL version.
        /// </summary>
        private bool isNETBIOSchecked = true;

        /// <summary>
        /// When true, the retention controls are shown, validated, loaded from and saved to the
        /// registry; when false, none of that happens.
        /// </summary>
        private bool bShowRetention;
        /// <summary>
        /// When true, the catalog field is hidden, its validation and registry write are skipped,
        /// and OK saves without Connect2DB or report configuration.
        /// </summary>
        private bool MMC_Default;
        /// <summary>
        /// Baseline of the Windows-authentication checkbox, compared in chkbx_CheckedChanged.
        /// </summary>
        private bool CheckWinAuth;

        /// <summary>
        /// Determines that the database configuration wizard was run.
        /// </summary>
        public static bool RunWizardFinish = false;

        /// <summary>
        /// Set by ValidateInput when a URL box is empty or only whitespace and never reset to false
        /// in this class; emptyRS makes OK save without starting report configuration.
        /// </summary>
        public bool emptyRS = false;
        public bool emptyRM = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DBSelDialog(string product, string SRSProductFolder, bool bTopMost, int ProductId, int DBVersion, bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
        {
            // Must run first, because GetData writes into the controls it creates. Setting control
            // text raises the TextChanged handlers while the baselines are still empty, which
            // clears RunWizardFinish for any non-empty value.
            InitializeComponent();
            DBSelDlg_CurrentProduct = product;
            this.SRSProductFolder = SRSProductFolder;
            TempReportServerFolder = SRSProductFolder;
            // If the folder contains the text from resource 631235728, only the part before the
            // first backslash is kept; a second resource text is then replaced by the instance
            // separator.
            if (this.TempReportServerFolder.Contains(ResourceLookup.GetResourceString(631235728)))
            {
                this.TempReportServerFolder = this.TempReportServerFolder.Split('\\')[0];
            }
            if (this.TempReportServerFolder.Contains(ResourceLookup.GetResourceString(631235848)))
            {
                this.TempReportServerFolder = this.TempReportServerFolder.Replace(ResourceLookup.GetResourceString(631235848), ResourceLookup.GetResourceString(631238542));
            }

            this.bShowRetention = bShowRetention;
            GetData();

            // Snapshot of the loaded values; later edits are detected by comparing the controls
            // against these fields.
            Server = txt_server.Text;
            CatalogDB = txt_catalog.Text;
            CatalogAccount = txt_catalogUID.Text;
            CatalogPwd = txt_catalogPwd.Text;
            ReportServer = txtSRSFolder.Text;
            ReportFolder = txtRMFolder.Text;
            CheckWinAuth = chk_useWinAut.Checked;

            // Applies the enabled state for the loaded checkbox value. The CheckedChanged event
            // does not fire when the loaded value equals the designer default of true, so the
            // explicit call covers that case.
            chk_sql_login_CheckedChanged(null, null);

            // Enter triggers the OK handler and Escape the Cancel button, which already carries
            // DialogResult.Cancel.
            AcceptButton = btn_ok;
            CancelButton = btn_cancel;

            this.TopMost = bTopMost;
            txt_server.Focus();


            this.RSProduct_Id = ProductId;
            this.DB_Version = DBVersion;

            this.MMC_Default = MMC_Default;
            this.RegistryPathToWrite = RegistryPathToWrite;

            // The designer creates these three controls hidden; only this branch shows them.
            if (this.bShowRetention)
            {
                this.cbEnableHistoryCleanUp.Visible = true;
                this.txtHistoryCleanUpRetentionPeriod.Visible = true;
                this.lblDataRetentionPeriod.Visible = true;
                
            }
            // The catalog name is not edited when MMC_Default is set, so its label and box are
            // hidden.
            if (MMC_Default)
            {
                this.txt_catalog.Visible = false;
                this.lbl_catalog.Visible = false;
            }
            else
            {
                this.txt_catalog.Visible = true;
                this.lbl_catalog.Visible = true;
            }
        }

        /// <summary>
        /// Validates if all the input fields are filled.
        /// </summary>
        /// <returns>True if all the input fields are filled, false otherwise.</returns>
        private bool ValidateInput()
        {
            // Fields are checked in order: server, catalog (unless MMC_Default), login and
            // password (only without Windows authentication), then retention. The first failure
            // shows a message, focuses the field and returns false.
            if (string.IsNullOrEmpty(txt_server.Text))
            {
                ShowMessage(UiResources.GetText153());
                txt_server.Focus();
                return false;
            }
            if ((!MMC_Default) && (string.IsNullOrEmpty(txt_catalog.Text)))
            {
                ShowMessage(UiResources.GetText150());
                txt_catalog.Focus();
                return false;
            }
            if (!chk_useWinAut.Checked)
            {
                if (string.IsNullOrEmpty(txt_catalogUID.Text))
                {
                    ShowMessage(UiResources.GetText154());
                    txt_catalogUID.Focus();
                    return false;
                }
                if (string.IsNullOrEmpty(txt_catalogPwd.Text))
                {
                    ShowMessage(UiResources.GetText151());
                    txt_catalogPwd.Focus();
                    return false;
                }
            }
            // Empty report URLs are not errors; they only set the flags that btn_configDB_Clicked
            // reads.
            if (string.IsNullOrEmpty(this.txtSRSFolder.Text) || string.IsNullOrEmpty(this.txtSRSFolder.Text.Trim()))
            {
                this.emptyRS = true;
            }
            if (string.IsNullOrEmpty(this.txtRMFolder.Text) || string.IsNullOrEmpty(this.txtRMFolder.Text.Trim()))
            {
                this.emptyRM = true;
            }
            if (this.bShowRetention && (this.cbEnableHistoryCleanUp.Checked))
            {
                if (string.IsNullOrEmpty(this.txtHistoryCleanUpRetentionPeriod.Text))
                {
                    ShowMessage(UiResources.GetText218());
                    txtHistoryCleanUpRetentionPeriod.Focus();
                    return false;
                }
                // The KeyPress filter admits only digits and backspace, so parsing fails mainly on
                // values beyond Int32 range. "0" or "00" parse to 0 and are rejected below, while
                // "5" passes.
                int nRetentionPeriod = default(int);
                if (!Int32.TryParse(this.txtHistoryCleanUpRetentionPeriod.Text.Trim(), out nRetentionPeriod))
                {
                    ShowMessage(UiResources.GetText219());
                    txtHistoryCleanUpRetentionPeriod.Focus();
                    return false;
                }

                if (nRetentionPeriod == 0)
                {
                    ShowMessage(StringResources.GetText3());
                    txtHistoryCleanUpRetentionPeriod.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shared error box with the Hand icon, used by validation and by the database checks.
        /// </summary>
        private void ShowMessage(string message)
        {
            MessageBox.Show(message, UiResources.GetText91(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Connect to the database.
        /// </summary>
        /// <returns>True if the database checks succeeded, false otherwise.</returns>
        private bool Connect2DB()
        {
            // DB_Utils decides first whether the database checks run. If it returns false, the
            // result is false only when DB_Utils.UncompatibleDB holds a message; otherwise true is
            // returned without connecting.
            string ConnString = string.Empty;

            bool bResult = true;
            bool bNew = false;

            bNew = DB_Utils.CheckDBVersionBeforeSaveProductChanges(
                RSProduct_Id,
                SRSProductFolder, 
                txt_server.Text,
                txt_catalog.Text,
                txt_catalogUID.Text,
                txt_catalogPwd.Text,
                chk_useWinAut.Checked);

            if (bNew)
            {
                Cursor cCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                // Try to connect to the Catalog DB.
                SqlConnection conn = null;
                DialogResult MessageDialogResult = System.Windows.Forms.DialogResult.None;

                try
                {
                    // The connection string is built from resource fragments around the server
                    // text; Windows authentication adds one fragment, otherwise the login and
                    // password are inserted between their fragments.
                    ConnString = ResourceLookup.GetResourceString(631238515) + txt_server.Text + ResourceLookup.GetResourceString(631236780);
                    if (chk_useWinAut.Checked)
                    {
                        ConnString = ConnString + ResourceLookup.GetResourceString(631236676);
                    }
                    else
                    {
                        ConnString = ConnString + ResourceLookup.GetResourceString(631236708) + txt_catalogUID.Text + ResourceLookup.GetResourceString(631236725) + txt_catalogPwd.Text + ResourceLookup.GetResourceString(631238436);
                    }
                    conn = new SqlConnection(ConnString);
                    conn.Open();
                }
                catch (SqlException e)
                {
                    string tempString = string.Format(UiResources.GetText20(), txt_server.Text, e.Message);
                    ShowMessage(tempString);
                    bResult = false;
                }

                if (bResult)
                {
                    // Connected ok. Check if need to create db
                    try
                    {
                        SqlCommand cmdlocal = conn.CreateCommand();
                        // Queries whether the catalog exists; HasRows alone decides. The reader is
                        // closed before the next command because a SqlConnection without MARS
                        // allows only one open reader.
                        cmdlocal.CommandText = ResourceLookup.GetResourceString(631236612) + txt_catalog.Text + ResourceLookup.GetResourceString(631237069);
                        SqlDataReader rdr = cmdlocal.ExecuteReader();
                        bool exist = rdr.HasRows;

                        rdr.Close();

                        if (!exist)
                        {
                            string tempString = string.Format(UiResources.GetText24(), txt_catalog.Text, txt_server.Text);
                            // On Yes, two statements are built with the same closing fragment
                            // (631237101) and run; on No, the method fails. A YesNo box returns no
                            // other result.
                            MessageDialogResult = MessageBox.Show(tempString, UiResources.GetText215(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                            if (MessageDialogResult == System.Windows.Forms.DialogResult.Yes)
                            {
                                cmdlocal = conn.CreateCommand();
                                cmdlocal.CommandText = ResourceLookup.GetResourceString(631237077) + txt_catalog.Text + ResourceLookup.GetResourceString(631237101);
                                cmdlocal.ExecuteNonQuery();
                                cmdlocal = conn.CreateCommand();
                                cmdlocal.CommandText = ResourceLookup.GetResourceString(631237109) + txt_catalog.Text + ResourceLookup.GetResourceString(631237101);
                                cmdlocal.ExecuteNonQuery();
                            }
                            else if (MessageDialogResult == System.Windows.Forms.DialogResult.No)
                            {
                                bResult = false;
                            }

                        }
                    }
                    catch (SqlException er)
                    {
                        string tempString = string.Format(UiResources.GetText21(), txt_catalog.Text, txt_server.Text, er.Message);
                        ShowMessage(tempString);
                        bResult = false;
                    }
                }

                if (bResult)
                {
                    try
                    {
                        // Runs the same statement as the second one in the creation branch, then
                        // DB_Utils.CreateDBStructure works on the same open connection.
                        SqlCommand cmdlocal = conn.CreateCommand();
                        cmdlocal.CommandText = ResourceLookup.GetResourceString(631237109) + txt_catalog.Text + ResourceLookup.GetResourceString(631237101);
                        cmdlocal.ExecuteNonQuery();

                        DB_Utils.CreateDBStructure(conn);

                        #region Check database version
                        cmdlocal = conn.CreateCommand();
                        // The expected version number is appended to the query; any returned row
                        // means the database matches.
                        cmdlocal.CommandText = ResourceLookup.GetResourceString(631237113) + this.DB_Version.ToString();
                        SqlDataReader rdr = cmdlocal.ExecuteReader();
                        bool exist = rdr.HasRows;

                        rdr.Close();

                        if (!exist)
                        {
                            // Product id 6 is accepted even when no matching version row exists.
                            if (this.RSProduct_Id == 6)
                            {
                                bResult = true;
                                exist = true;
                            }   
                        }

                        //Check database version
                        if (!exist)
                        {
                            // With no match the result is false, and the stored version is read
                            // from the first row. With DB_Version 12 and a stored 10, a message is
                            // shown; with a stored 14, or no row (-1), nothing is shown but the
                            // result stays false.
                            bResult = false;
                            
                            string QueryString = ResourceLookup.GetResourceString(631236941);
                            SqlDataAdapter dataAdapter = new SqlDataAdapter();
                            dataAdapter.SelectCommand = new SqlCommand(QueryString, conn);
                            DataSet dataSet = new DataSet();
                            dataAdapter.Fill(dataSet, ResourceLookup.GetResourceString(631236871));

                            DataTable dataTable = dataSet.Tables[ResourceLookup.GetResourceString(631236871)];
                            DataRow dataRow = null;

                            if (dataTable.Rows != null)
                            {
                                if (dataTable.Rows.Count > 0)
                                {
                                    dataRow = dataTable.Rows[0];
                                }
                            }

                            int nDBVersion = -1;
                            if (dataRow != null)
                            {
                                nDBVersion = Convert.ToInt32(dataRow[ResourceLookup.GetResourceString(631236871)]);
                            }

                            string sMessage = string.Empty;
                            if (nDBVersion != -1)
                            {
                                if (nDBVersion < this.DB_Version)
                                {
                                    sMessage = string.Format(UiResources.GetText61(), txt_catalog.Text, txt_server.Text);
                                }
                            }

                            if (!string.IsNullOrEmpty(sMessage))
                            {
                                ShowMessage(sMessage);
                            }
                        }

                        #endregion
                    }
                    catch (SqlException er)
                    {
                        string strFilesPath = DB_Utils.GetPathForSQL(DBSelDlg_CurrentProduct);
                        strFilesPath += DB_Utils.GetScriptName();

                        string tempString = string.Format(UiResources.GetText22(), txt_catalog.Text, txt_server.Text, er.Message, strFilesPath);
                        ShowMessage(tempString);
                        bResult = true;
                    }
                }

                Cursor.Current = cCursor;

            }
            else
            {
                if (!string.IsNullOrEmpty(DB_Utils.UncompatibleDB))
                {
                    MessageBox.Show(this, DB_Utils.UncompatibleDB, UiResources.GetText215(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bResult = false;
                }
                
            }

            return bResult;
        }

        private void GetData()
        {
            // Default values: the server from an environment variable in lower case, and both URLs
            // formatted with the machine name. These are used when the registry key or a value is
            // missing.
            string DefaultFolder = string.Format(ResourceLookup.GetResourceString(631237496), Environment.GetEnvironmentVariable(ResourceLookup.GetResourceString(631183962)).ToLower());
            string DefaultSRSFolder = string.Format(ResourceLookup.GetResourceString(631237399), System.Environment.MachineName);
            string DefaultDBReportServerFolder = string.Format(ResourceLookup.GetResourceString(631237438), System.Environment.MachineName);
            string tempReportFolder = string.Empty;

            // When the folder starts with the resource 631231706 prefix, its first eight
            // characters are removed before the registry lookup; SetData applies the same rule to
            // RegistryPathToWrite.
            if (SRSProductFolder.StartsWith(ResourceLookup.GetResourceString(631231706), StringComparison.CurrentCultureIgnoreCase))
            {
                tempReportFolder = SRSProductFolder.Remove(0, 8);
            }
            else
            {
                tempReportFolder = SRSProductFolder;
            }
            // May return null, in which case the defaults branch below fills the controls.
            RegistryKey SubKey = DB_Utils.GetOrCreateWorkedRegistryKey(tempReportFolder, this.DBSelDlg_CurrentProduct);

            if (SubKey != null)
            {
                // Flags are stored as integers; Convert.ToBoolean turns any nonzero value into
                // true. Defaults are 0 for the settings checkbox and 1 for Windows authentication.
                this.chk_useSQLauth.Checked = Convert.ToBoolean(SubKey.GetValue(ResourceLookup.GetResourceString(631231509), 0));
                this.txt_server.Text = SubKey.GetValue(ResourceLookup.GetResourceString(631231723), DefaultFolder).ToString();
                if (!this.MMC_Default)
                {
                    this.txt_catalog.Text = SubKey.GetValue(ResourceLookup.GetResourceString(631231742), TempReportServerFolder).ToString();
                }
                this.txt_catalogUID.Text = SubKey.GetValue(ResourceLookup.GetResourceString(631231631), string.Empty).ToString();
                this.txtSRSFolder.Text = SubKey.GetValue(ResourceLookup.GetResourceString(631231644), DefaultSRSFolder).ToString();
                this.txtRMFolder.Text = SubKey.GetValue(ResourceLookup.GetResourceString(631231656), DefaultDBReportServerFolder).ToString();
                // The password is stored encoded and passes through AD_Utils.DecodeString, the
                // counterpart of EncodeString in SetData.
                this.txt_catalogPwd.Text = AD_Utils.DecodeString(SubKey.GetValue(ResourceLookup.GetResourceString(631231559), string.Empty).ToString());
                this.chk_useWinAut.Checked = Convert.ToBoolean(SubKey.GetValue(ResourceLookup.GetResourceString(631231572), 1));
                if (this.bShowRetention)
                {
                    this.cbEnableHistoryCleanUp.Checked = Convert.ToBoolean(SubKey.GetValue(ResourceLookup.GetResourceString(631231591), 0));
                    // The default retention is the integer 5, while SetData stores the text;
                    // ToString accepts both. An empty stored text is replaced by a resource
                    // default.
                    this.txtHistoryCleanUpRetentionPeriod.Text = SubKey.GetValue(ResourceLookup.GetResourceString(631231603), 5).ToString();
                    if (string.IsNullOrEmpty(this.txtHistoryCleanUpRetentionPeriod.Text))
                    {
                        this.txtHistoryCleanUpRetentionPeriod.Text = ResourceLookup.GetResourceString(631238491);
                    }
                }
                SubKey.Close();
            }
            else
            {
                // Without a key, the login and password boxes keep whatever they already held.
                this.chk_useSQLauth.Checked = false;
                this.txt_server.Text = DefaultFolder;
                this.txt_catalog.Text = TempReportServerFolder;
                this.chk_useWinAut.Checked = true;
                this.txtSRSFolder.Text = DefaultSRSFolder;
                this.txtRMFolder.Text = DefaultDBReportServerFolder;
            }
        }

        /// <summary>
        /// Writes every control value back under the key derived from RegistryPathToWrite; if the
        /// helper returns null, nothing is saved and no error is raised.
        /// </summary>
        private void SetData()
        {
            string tempReportFolder = string.Empty;
            if (RegistryPathToWrite.StartsWith(ResourceLookup.GetResourceString(631231706), StringComparison.CurrentCultureIgnoreCase))
            {
                tempReportFolder = RegistryPathToWrite.Remove(0, 8);
            }
            else
            {
                tempReportFolder = RegistryPathToWrite;
            }
            RegistryKey SubKey = DB_Utils.GetOrCreateWorkedRegistryKey(tempReportFolder, this.DBSelDlg_CurrentProduct);

            if (SubKey != null)
            {
                // Checkbox states are written as 0 or 1 integers so that the Convert.ToBoolean
                // reads in GetData return them unchanged.
                SubKey.SetValue(ResourceLookup.GetResourceString(631231509), Convert.ToInt32(this.chk_useSQLauth.Checked));
                SubKey.SetValue(ResourceLookup.GetResourceString(631231723), this.txt_server.Text);
                if (!this.MMC_Default)
                {
                    SubKey.SetValue(ResourceLookup.GetResourceString(631231742), this.txt_catalog.Text);
                }
                SubKey.SetValue(ResourceLookup.GetResourceString(631231524), 0);
                SubKey.SetValue(ResourceLookup.GetResourceString(631231631), this.txt_catalogUID.Text);
                SubKey.SetValue(ResourceLookup.GetResourceString(631231559), AD_Utils.EncodeString(this.txt_catalogPwd.Text));
                SubKey.SetValue(ResourceLookup.GetResourceString(631231572), (this.chk_useWinAut.Checked) ? 1 : 0);
                SubKey.SetValue(ResourceLookup.GetResourceString(631231644), this.txtSRSFolder.Text);
                SubKey.SetValue(ResourceLookup.GetResourceString(631231656), this.txtRMFolder.Text);
                SubKey.SetValue(ResourceLookup.GetResourceString(631183991), 1);
                // Retention values are written only when the retention controls are shown, leaving
                // existing values untouched otherwise.
                if (this.bShowRetention)
                {
                    SubKey.SetValue(ResourceLookup.GetResourceString(631231591), (this.cbEnableHistoryCleanUp.Checked) ? 1 : 0);
                    SubKey.SetValue(ResourceLookup.GetResourceString(631231603), this.txtHistoryCleanUpRetentionPeriod.Text);
                }
                SubKey.Close();
            }

        }

        /// <summary>
        /// Validates and saves the settings, configuring the reports if needed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_configDB_Clicked(object sender, System.EventArgs e)
        {
            // Decides how OK closes: at once after the wizard, save-only when the settings
            // checkbox is off, or full validation, database check, optional report configuration,
            // then save.
            PrivaLio.SRS.ReportUploadForm frm;
            try
            {
                // A finished wizard closes the dialog with OK without validating or calling
                // SetData here.
                if (RunWizardFinish)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    Close();
                    return;
                }

                // With the settings checkbox off, current values are saved with no validation or
                // connection.
                if (!chk_useSQLauth.Checked)
                {
                    SetData();
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    Close();
                    return;
                }

                if (!ValidateInput()) return;
                // May rewrite the URL boxes before the connection check, after asking the user.
                ThreadRoutine();

                if (!MMC_Default)
                {
                    // A failed database check leaves the dialog open so the user can correct the
                    // input.
                    if (!Connect2DB()) return;
                    bool bConfig = false;
                    frm = new PrivaLio.SRS.ReportUploadForm();
                    // An empty report server URL skips report configuration and only saves.
                    if (emptyRS)
                    {
                        bConfig = true;
                    }
                    else
                    {
                        // The script folder is derived from the SQL path by cutting at the last
                        // occurrence of resource 631235728 and appending a fixed name. If that
                        // text is absent, Remove(-1) throws and the outer catch shows the message.
                        string filesPath = DB_Utils.GetPathForSQL(this.SRSProductFolder.Replace(ResourceLookup.GetResourceString(631217115), string.Empty));
                        string csFolder = filesPath.Remove(filesPath.LastIndexOf(ResourceLookup.GetResourceString(631235728)));
                        csFolder = csFolder + ResourceLookup.GetResourceString(631238499);

                        string dataSourceServer = string.Empty;
                        string dataSourceCatalog = string.Empty;
                        string dataSourceLogin = string.Empty;
                        string dataSourcePwd = string.Empty;

                        bool UseSRSP = false;

                        // Reads the data source connection details; when UseSRSP comes back true,
                        // empty login and password are passed to the upload form.
                        DB_Utils.GetDBConnectString(ResourceLookup.GetResourceString(631238198), this.SRSProductFolder, ref dataSourceServer, ref dataSourceCatalog, ref dataSourceLogin, ref dataSourcePwd, ref UseSRSP);

                        string tempDsSLogin = ResourceLookup.GetResourceString(631238515) + dataSourceServer + ResourceLookup.GetResourceString(631238412) + dataSourceCatalog + ResourceLookup.GetResourceString(631238436);

                        string rsName = DB_Utils.GetDBReportServer(ResourceLookup.GetResourceString(631238198), SRSProductFolder);

                        // The upload form's result decides whether settings are saved; a missing
                        // script folder only warns and still saves.
                        if (Directory.Exists(csFolder))
                        {
                            bConfig = frm.StartSRSConfig(this, rsName, this.SRSProductFolder, ResourceLookup.GetResourceString(631238444), csFolder, tempDsSLogin, UseSRSP ? string.Empty : dataSourceLogin, UseSRSP ? string.Empty : dataSourcePwd);
                        }
                        else
                        {
                            MessageBox.Show(this, UiResources.GetText216(), UiResources.GetText215(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            bConfig = true;
                        }
                    }

                    // Even when bConfig is false, the dialog closes with OK below without saving.
                    if (bConfig)
                    {
                        SetData();
                    }
                }
                else
                {
                    SetData();
                }

                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();

            }
            catch (Exception er)
            {
                MessageBox.Show(this, er.Message, ResourceLookup.GetResourceString(631236554), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Enables or disables the input fields according to the check box.
        /// </summary>
        /// <param name="sender">Database configuration checkbox.</param>
        /// <param name="e"></param>
        private void chk_sql_login_CheckedChanged(object sender, System.EventArgs e)
        {
            // The master checkbox enables or disables every connection and URL control; the
            // credential boxes are then recomputed by chkbx_CheckedChanged.
            txt_server.Enabled = chk_useSQLauth.Checked;
            txt_catalog.Enabled = chk_useSQLauth.Checked;
            txtSRSFolder.Enabled = chk_useSQLauth.Checked;
            txtRMFolder.Enabled = chk_useSQLauth.Checked;
            btn_browserRM.Enabled = chk_useSQLauth.Checked;
            btn_browse_ReportFolderName.Enabled = chk_useSQLauth.Checked;
            chk_useWinAut.Enabled = chk_useSQLauth.Checked;
            chkbx_CheckedChanged(null, null);
        }

        /// <summary>
        /// Opens a fixed resource link; failures to start the process are ignored.
        /// </summary>
        private void llblRSLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.llblRSLink.LinkVisited = true;
            try
            {
                Process.Start(ResourceLookup.GetResourceString(631183884));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern as the link above, with a different resource target.
        /// </summary>
        private void llblHelpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.llblHelpLink.LinkVisited = true;
            try
            {
                Process.Start(ResourceLookup.GetResourceString(631236833));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Login and password are editable only when the settings checkbox is on and Windows
        /// authentication is off. A change from the baseline authentication mode clears
        /// RunWizardFinish.
        /// </summary>
        private void chkbx_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chk_useSQLauth.Checked)
            {
                this.txt_catalogUID.Enabled = !this.chk_useWinAut.Checked;
                this.txt_catalogPwd.Enabled = !this.chk_useWinAut.Checked;
            }
            else
            {
                this.txt_catalogUID.Enabled = false;
                this.txt_catalogPwd.Enabled = false;
            }

            if (this.chk_useWinAut.Checked != this.CheckWinAuth)
            {
                ResetRunWizard();
            }
        }

        private void Main_Load(object sender, System.EventArgs e)
        {
        }

        private void btn_runWizard_Click(object sender, EventArgs e)
        {
            if (!this.TopMost)
            {
                btn_runWizard.Enabled = true;
                bool bWizardFinished = false;
                RunWizardFinish = DB_Utils.ConfigureDB_Wizard(DBSelDlg_CurrentProduct, SRSProductFolder, this.TopMost, RSProduct_Id, DB_Version, this, bShowRetention, MMC_Default, RegistryPathToWrite);
                bWizardFinished = RunWizardFinish;
                GetData();
                Server = txt_server.Text;
                CatalogDB = txt_catalog.Text;
                CatalogAccount = txt_catalogUID.Text;
                CatalogPwd = txt_catalogPwd.Text;
                ReportServer = txtSRSFolder.Text;
                ReportFolder = txtRMFolder.Text;
                CheckWinAuth = chk_useWinAut.Checked;
                RunWizardFinish = bWizardFinished;
                this.Focus();
            }
        }

        /// <summary>
        /// The retention box and its label follow the checkbox; the designer starts them disabled.
        /// </summary>
        private void cbEnableHistoryCleanUp_CheckedChanged(object sender, EventArgs e)
        {
            if (cbEnableHistoryCleanUp.Checked)
            {
                txtHistoryCleanUpRetentionPeriod.Enabled = true;
                lblDataRetentionPeriod.Enabled = true;
            }
            else
            {
                txtHistoryCleanUpRetentionPeriod.Enabled = false;
                lblDataRetentionPeriod.Enabled = false;
            }
        }

        /// <summary>
        /// Suppresses every key except digits and backspace (code 8). For example, 'a' or '-' is
        /// dropped, so negative numbers cannot be typed.
        /// </summary>
        private void txtHistoryCleanUpRetentionPeriod_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    if (e.KeyChar != 8)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the wizard flag on change and, unless the wizard has finished, rebuilds both URLs
        /// from the new server. The host text starts as the server text, or a resource default when
        /// it is empty or equals resource 631231893.
        /// </summary>
        private void txt_server_TextChanged(object sender, EventArgs e)
        {
            if (txt_server.Text != Server)
            {
                ResetRunWizard();
            }

            if (!RunWizardFinish)
            {
                string tempString = string.Empty;

                if (string.IsNullOrEmpty(txt_server.Text))
                {
                    tempString = ResourceLookup.GetResourceString(631231899);
                }
                else if (string.Compare(txt_server.Text, ResourceLookup.GetResourceString(631231893), true) == 0)
                {
                    tempString = ResourceLookup.GetResourceString(631231899);
                }
                else
                {
                    try
                    {
                        // Replacing the text here raises TextChanged again, so the handler runs
                        // nested with the new text before this call continues; the caret is then
                        // moved to the end.
                        if (txt_server.Text.Contains(ResourceLookup.GetResourceString(631231830)))
                        {
                            txt_server.Text = txt_server.Text.Replace(ResourceLookup.GetResourceString(631231830), ResourceLookup.GetResourceString(631235728));
                            txt_server.SelectionStart = txt_server.Text.Length;
                        }

                        // Split always returns at least one element. An empty first segment,
                        // meaning the text starts with '\' or '/', gets the default host prefixed.
                        string[] sTemp = txt_server.Text.Split(new char[] { '\\', '/' });
                        if (sTemp.Length > 0)
                        {
                            if (string.Compare(sTemp[0], string.Empty, true) == 0)
                            {
                                tempString = ResourceLookup.GetResourceString(631231899) + txt_server.Text;
                            }
                            else
                            {
                                tempString = txt_server.Text;
                            }
                        }
                    }
                    catch
                    {
                        tempString = txt_server.Text;
                    }
                }

                // Empty URL boxes are left alone. ChangeURL leaves the result empty when the URL
                // does not start with the known prefix, and an empty result keeps the current
                // text.
                if (!string.IsNullOrEmpty(txtSRSFolder.Text))
                {
                    string rsSFReady = string.Empty;
                    ChangeURL((this.isNETBIOSchecked) ? OldInstanceSeparator : InstanceSeparator, true, tempString, txtSRSFolder.Text, ref rsSFReady);
                    if (!string.IsNullOrEmpty(rsSFReady))
                    {
                        txtSRSFolder.Text = rsSFReady;
                    }
                }

                if (!string.IsNullOrEmpty(txtRMFolder.Text))
                {
                    string rmfReady = string.Empty;
                    ChangeURL((this.isNETBIOSchecked) ? OldInstanceSeparator : InstanceSeparator, false, tempString, txtRMFolder.Text, ref rmfReady);
                    if (!string.IsNullOrEmpty(rmfReady))
                    {
                        txtRMFolder.Text = rmfReady;
                    }
                }

            }
        }

        /// <summary>
        /// Same baseline comparison as the server box: any difference from the value loaded at
        /// construction or after the wizard clears RunWizardFinish.
        /// </summary>
        private void txt_catalog_TextChanged(object sender, EventArgs e)
        {
            if (txt_catalog.Text != CatalogDB)
            {
                ResetRunWizard();
            }
        }

        /// <summary>
        /// Clears the wizard flag when the login differs from its baseline.
        /// </summary>
        private void txt_catalogUID_TextChanged(object sender, EventArgs e)
        {
            if (txt_catalogUID.Text != CatalogAccount)
            {
                ResetRunWizard();
            }
        }

        /// <summary>
        /// Clears the wizard flag when the password differs from its baseline.
        /// </summary>
        private void txt_catalogPwd_TextChanged(object sender, EventArgs e)
        {
            if (txt_catalogPwd.Text != CatalogPwd)
            {
                ResetRunWizard();
            }
        }

        /// <summary>
        /// Also fires when txt_server_TextChanged rewrites this URL, so an automatic rewrite clears
        /// the flag too.
        /// </summary>
        private void txtSRSFolder_TextChanged(object sender, EventArgs e)
        {
            if (txtSRSFolder.Text != ReportServer)
            {
                ResetRunWizard();
            }
        }

        /// <summary>
        /// Clears the wizard flag when the report manager URL differs from its baseline; it also
        /// fires on automatic rewrites.
        /// </summary>
        private void txtRMFolder_TextChanged(object sender, EventArgs e)
        {
            if (txtRMFolder.Text != ReportFolder)
            {
                ResetRunWizard();
            }
        }

        /// <summary>
        /// Runs the URL check first so a corrected URL is opened; start failures are ignored.
        /// </summary>
        private void btn_browse_ReportFolderName_Click(object sender, EventArgs e)
        {
            try
            {
                ThreadRoutine();

                Process.Start(txtSRSFolder.Text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same as the other browse button, for the report manager URL.
        /// </summary>
        private void btn_browserRM_Click(object sender, EventArgs e)
        {
            try
            {
                ThreadRoutine();

                Process.Start(txtRMFolder.Text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// RunWizardFinish is static, so clearing it affects every instance of this dialog.
        /// </summary>
        private void ResetRunWizard()
        {
            RunWizardFinish = false;
        }

        /// <summary>
        /// Runs synchronously on the UI thread. It reads the SQL version through DB_Utils and
        /// checks each URL against the separator expected below version 10 (resource 631235430) or
        /// from version 10 on (631238542). When the connection fails, both links stay valid and no
        /// prompt appears.
        /// </summary>
        private void ThreadRoutine()
        {
            int intDBVersion = 0;
            string strDBServerVersion = string.Empty;

            bool bSqlConnected = DB_Utils.SQLVersion(txt_server.Text, txt_catalogUID.Text, txt_catalogPwd.Text, chk_useWinAut.Checked, ref intDBVersion, ref strDBServerVersion);
            bool bLinkSRSValid = true;
            bool bLinkRMValid = true;
            if ((intDBVersion < 10) && (bSqlConnected))
            {
                bLinkSRSValid = ValidateSRSLink(ResourceLookup.GetResourceString(631235430), txt_server.Text, txtSRSFolder.Text);
                bLinkRMValid = ValidateSRSLink(ResourceLookup.GetResourceString(631235430), txt_server.Text, txtRMFolder.Text);
            }
            else if (bSqlConnected)
            {
                bLinkSRSValid = ValidateSRSLink(ResourceLookup.GetResourceString(631238542), txt_server.Text, txtSRSFolder.Text);
                bLinkRMValid = ValidateSRSLink(ResourceLookup.GetResourceString(631238542), txt_server.Text, txtRMFolder.Text);
            }

            // The prompt text gets the same three resource values in a different order for each
            // version range.
            if ((!bLinkSRSValid) || (!bLinkRMValid))
            {
                string tempString = UiResources.GetText37();
                if (intDBVersion < 10)
                {
                    tempString = string.Format(tempString, ResourceLookup.GetResourceString(631238491), ResourceLookup.GetResourceString(631231958), ResourceLookup.GetResourceString(631231960));
                }
                else
                {
                    tempString = string.Format(tempString, ResourceLookup.GetResourceString(631231970), ResourceLookup.GetResourceString(631231960), ResourceLookup.GetResourceString(631231958));
                }

                DialogResult dr = System.Windows.Forms.MessageBox.Show(this, tempString, UiResources.GetText215(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                // On Yes, only the invalid URLs change: below version 10, '_' becomes '$' and
                // isNETBIOSchecked is set; otherwise, '$' becomes '_' and it is cleared. On No,
                // nothing changes.
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    if (intDBVersion < 10)
                    {
                        isNETBIOSchecked = true;

                        if (!bLinkSRSValid)
                        {
                            txtSRSFolder.Text = txtSRSFolder.Text.Replace('_', '$');
                        }

                        if (!bLinkRMValid)
                        {
                            txtRMFolder.Text = txtRMFolder.Text.Replace('_', '$');
                        }
                    }
                    else
                    {
                        isNETBIOSchecked = false;

                        if (!bLinkSRSValid)
                        {
                            txtSRSFolder.Text = txtSRSFolder.Text.Replace('$', '_');
                        }

                        if (!bLinkRMValid)
                        {
                            txtRMFolder.Text = txtRMFolder.Text.Replace('$', '_');
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Returns false only when the second '/' segment after the prefix is neither of two
        /// accepted names and does not contain expected_1. For "host/a/b", the segment "a" is
        /// tested. Empty input or a single segment counts as valid.
        /// </summary>
        private bool ValidateSRSLink(string expected_1, string expected_2, string url)
        {
            string tempLink = string.Empty;
            if (string.IsNullOrEmpty(url))
            {
                return true;
            }

            // Prefix match ignores case, but Replace removes every occurrence of the prefix text,
            // not just the leading one.
            if (url.StartsWith(ResourceLookup.GetResourceString(631238606), StringComparison.CurrentCultureIgnoreCase))
            {
                tempLink = url.Replace(ResourceLookup.GetResourceString(631238606), string.Empty);
            }
            else if (url.StartsWith(ResourceLookup.GetResourceString(631238620), StringComparison.CurrentCultureIgnoreCase))
            {
                tempLink = url.Replace(ResourceLookup.GetResourceString(631238620), string.Empty);
            }
            else
            {
                tempLink = url;
            }

            if (string.IsNullOrEmpty(tempLink))
            {
                return true;
            }

            string[] tempS;
            tempS = tempLink.Split(new char[] { '/' });
            if (tempS.Length == 0)
            {
                return true;
            }
            else if (tempS.Length == 1)
            {
                return true;
            }
            else if (tempS.Length > 1)
            {
                string second = tempS[1];
                if ((string.Compare(second, ResourceLookup.GetResourceString(631231978), true) == 0) || (string.Compare(second, ResourceLookup.GetResourceString(631231992), true) == 0))
                {
                    return true;
                }
                else if (second.Contains(expected_1))
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns true; the outcome is in resultLink, which stays unchanged when the URL
        /// does not start with a known prefix and becomes empty for an empty server or on an
        /// exception.
        /// </summary>
        private bool ChangeURL(string separator, bool isReportServer, string server, string url, ref string resultLink)
        {
            if (string.IsNullOrEmpty(server))
            {
                resultLink = string.Empty;
                return true;
            }

            try
            {
                string reportServerFormat = ResourceLookup.GetResourceString(631231838);
                string reportManagerFormat = ResourceLookup.GetResourceString(631231867);
                string check_servername = server.Trim();
                bool hasPort = false;
                bool hasInstance = false;
                string[] split_srv_names = check_servername.Split(new char[] { '\\' });
                int portIndex = -1;

                // hasPort is set when either port marker appears anywhere in the name; hasInstance
                // is set when the text from resource 631235728 appears.
                if (check_servername.Contains(ResourceLookup.GetResourceString(631237632)) || check_servername.Contains(ResourceLookup.GetResourceString(631231769)))
                {
                    hasPort = true;
                }
                if (check_servername.Contains(ResourceLookup.GetResourceString(631235728)))
                {
                    hasInstance = true;
                }

                // portIndex is computed only for a port name with exactly one backslash: 1 when
                // the marker is in the computer part, 2 when it is in the part after the
                // backslash.
                if (hasPort && split_srv_names.Length == 2)
                {
                    if (split_srv_names[0].Contains(ResourceLookup.GetResourceString(631231769)) || split_srv_names[0].Contains(ResourceLookup.GetResourceString(631237632)))
                    {
                        portIndex = 1;
                    }
                    else if (split_srv_names[1].Contains(ResourceLookup.GetResourceString(631231769)) || split_srv_names[1].Contains(ResourceLookup.GetResourceString(631237632)))
                    {
                        portIndex = 2;
                    }
                    else
                    {
                        portIndex = -1;
                    }
                }

                // Splitting on '\', ',' and ':' gives one to three parts. Other counts assign
                // nothing, so earlier values remain. For example, "PC\INST,1433" gives
                // ["PC","INST","1433"].
                string[] serverParts = check_servername.Split(new char[] { '\\', ',', ':' });
                if (serverParts.Length == 2)
                {
                    DBSelDlg_Computer = serverParts[0].Trim();
                    // The same substitution as in txt_server_TextChanged: a computer part equal to
                    // resource 631231893 becomes resource 631231899.
                    if (string.Compare(DBSelDlg_Computer, ResourceLookup.GetResourceString(631231893), true) == 0)
                    {
                        DBSelDlg_Computer = ResourceLookup.GetResourceString(631231899);
                    }
                    else
                    {
                        DBSelDlg_Computer = serverParts[0].Trim();
                    }
                    // With two parts, the second is the port if any port marker was found,
                    // otherwise the instance.
                    if (hasPort)
                    {
                        DBSelDlg_Port = serverParts[1].Trim();
                    }
                    else
                    {
                        DBSelDlg_Instance = serverParts[1].Trim();
                    }
                }
                else if (serverParts.Length == 3)
                {
                    DBSelDlg_Computer = serverParts[0].Trim();
                    if (string.Compare(DBSelDlg_Computer, ResourceLookup.GetResourceString(631231893), true) == 0)
                    {
                        DBSelDlg_Computer = ResourceLookup.GetResourceString(631231899);
                    }
                    else
                    {
                        DBSelDlg_Computer = serverParts[0].Trim();
                    }
                    // With portIndex 2, "PC\INST,1433" yields instance "INST" and port "1433";
                    // portIndex 1 swaps the roles of parts 1 and 2; any other value takes instance
                    // from part 1 and port from part 2.
                    if (portIndex == 2)
                    {
                        DBSelDlg_Instance = serverParts[1].Trim();
                        DBSelDlg_Port = serverParts[portIndex].Trim();
                    }
                    else if (portIndex == 1)
                    {
                        DBSelDlg_Instance = serverParts[2].Trim();
                        DBSelDlg_Port = serverParts[portIndex].Trim();
                    }
                    else
                    {
                        DBSelDlg_Instance = serverParts[1].Trim();
                        DBSelDlg_Port = serverParts[2].Trim();
                    }
                }
                else if (serverParts.Length == 1)
                {
                    DBSelDlg_Computer = serverParts[0].Trim();
                    if (string.Compare(DBSelDlg_Computer, ResourceLookup.GetResourceString(631231893), true) == 0)
                    {
                        DBSelDlg_Computer = ResourceLookup.GetResourceString(631231899);
                    }
                    else
                    {
                        DBSelDlg_Computer = serverParts[0].Trim();
                    }
                    DBSelDlg_Instance = string.Empty;
                    DBSelDlg_Port = string.Empty;
                }

                string check_new_url = string.Empty;
                check_new_url = url.Trim();

                // Prefix detection is case-sensitive here, unlike ValidateSRSLink.
                if (check_new_url.StartsWith(ResourceLookup.GetResourceString(631238606)))
                {
                    DefaultServer = ResourceLookup.GetResourceString(631238606);
                }
                else if (check_new_url.StartsWith(ResourceLookup.GetResourceString(631238620)))
                {
                    DefaultServer = ResourceLookup.GetResourceString(631238620);
                }

                if (check_new_url.StartsWith(DefaultServer))
                {
                    string t = string.Empty;

                    // Both formats receive {0} prefix, {1} computer, {2} port marker plus port or
                    // empty, {3} separator or empty, and {4} instance or empty, chosen by the four
                    // hasPort and hasInstance combinations.
                    if (isReportServer)
                    {
                        if (hasPort && hasInstance)
                        {
                            t = string.Format(reportServerFormat,
                                DefaultServer,
                                DBSelDlg_Computer,
                                ResourceLookup.GetResourceString(631231769) + DBSelDlg_Port,
                                separator,
                                DBSelDlg_Instance);
                        }
                        else if (hasPort && !hasInstance)
                        {
                            t = string.Format(reportServerFormat,
                                DefaultServer,
                                DBSelDlg_Computer,
                                ResourceLookup.GetResourceString(631231769) + DBSelDlg_Port,
                                string.Empty,
                                string.Empty);
                        }
                        else if (!hasPort && hasInstance)
                        {
                            t = string.Format(reportServerFormat,
                                DefaultServer,
                                DBSelDlg_Computer,
                                string.Empty,
                                separator,
                                DBSelDlg_Instance);
                        }
                        else
                        {
                            t = string.Format(reportServerFormat,
                                DefaultServer,
                                DBSelDlg_Computer,
                                string.Empty,
                                string.Empty,
                                string.Empty);
                        }
                    }
                    else
                    {
                        if (hasPort && hasInstance)
                        {
                            t = string.Format(reportManagerFormat,
                                DefaultServer,
                                DBSelDlg_Computer,
                                ResourceLookup.GetResourceString(631231769) + DBSelDlg_Port,
                                separator,
                                DBSelDlg_Instance);
                        }
                        else if (hasPort && !hasInstance)
                        {
                            t = string.Format(reportManagerFormat,
                                DefaultServer,
                                DBSelDlg_Computer,
                                ResourceLookup.GetResourceString(631231769) + DBSelDlg_Port,
                                string.Empty,
                                string.Empty);
                        }
                        else if (!hasPort && hasInstance)
                        {
                            t = string.Format(reportManagerFormat,
                                DefaultServer,
                                DBSelDlg_Computer,
                                string.Empty,
                                separator,
                                DBSelDlg_Instance);
                        }
                        else
                        {
                            t = string.Format(reportManagerFormat,
                                DefaultServer,
                                DBSelDlg_Computer,
                                string.Empty,
                                string.Empty,
                                string.Empty);
                        }
                    }

                    resultLink = t;
                }

                return true;
            }
            catch (Exception err)
            {
                // Errors are only traced; an empty result tells the caller to keep the current
                // URL.
                Trace.TraceError(string.Concat(ResourceLookup.GetResourceString(631184360), err));
                resultLink = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// Disposes the designer container if one exists, then releases the form through the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires the handlers: OK runs btn_configDB_Clicked,
        /// six text boxes get baseline TextChanged handlers, and the retention box gets the digit
        /// filter. The settings checkbox starts checked, and the retention controls start hidden,
        /// with the box and its label disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_ok = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.lbl_server = new System.Windows.Forms.Label();
            this.lbl_catalog = new System.Windows.Forms.Label();
            this.lbl_catalogUID = new System.Windows.Forms.Label();
            this.lbl_catalogPwd = new System.Windows.Forms.Label();
            this.chk_useWinAut = new System.Windows.Forms.CheckBox();
            this.txt_server = new System.Windows.Forms.TextBox();
            this.txt_catalog = new System.Windows.Forms.TextBox();
            this.txt_catalogUID = new System.Windows.Forms.TextBox();
            this.txt_catalogPwd = new System.Windows.Forms.TextBox();
            this.lbl_description = new System.Windows.Forms.Label();
            this.llblRSLink = new System.Windows.Forms.LinkLabel();
            this.lbl_RSLinkCaption = new System.Windows.Forms.Label();
            this.txtSRSFolder = new System.Windows.Forms.TextBox();
            this.lblSRSFolder = new System.Windows.Forms.Label();
            this.lblRMFolder = new System.Windows.Forms.Label();
            this.txtRMFolder = new System.Windows.Forms.TextBox();
            this.lblUrlHint = new System.Windows.Forms.Label();
            this.lblReporting = new System.Windows.Forms.Label();
            this.chk_useSQLauth = new System.Windows.Forms.CheckBox();
            this.llblHelpLink = new System.Windows.Forms.LinkLabel();
            this.lblRunWizard = new System.Windows.Forms.Label();
            this.btn_runWizard = new System.Windows.Forms.Button();
            this.btn_browserRM = new System.Windows.Forms.Button();
            this.btn_browse_ReportFolderName = new System.Windows.Forms.Button();
            this.cbEnableHistoryCleanUp = new System.Windows.Forms.CheckBox();
            this.txtHistoryCleanUpRetentionPeriod = new System.Windows.Forms.TextBox();
            this.lblDataRetentionPeriod = new System.Windows.Forms.Label();
            this.lblBottomSeparator = new System.Windows.Forms.Label();
            this.lblButtonsSeparator = new System.Windows.Forms.Label();
            this.hLineReporting = new HLine();
            this.SuspendLayout();
            // 
            // btn_ok
            // 
            this.btn_ok.Location = new System.Drawing.Point(234, 366);
            this.btn_ok.Name = ResourceLookup.GetResourceString(631206691);
            this.btn_ok.Size = new System.Drawing.Size(75, 23);
            this.btn_ok.TabIndex = 21;
            this.btn_ok.Text = ResourceLookup.GetResourceString(631239267);
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_configDB_Clicked);
            // 
            // btn_cancel
            // 
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Location = new System.Drawing.Point(315, 366);
            this.btn_cancel.Name = ResourceLookup.GetResourceString(631184280);
            this.btn_cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_cancel.TabIndex = 22;
            this.btn_cancel.Text = ResourceLookup.GetResourceString(631239173);
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // lbl_server
            // 
            this.lbl_server.AutoSize = true;
            this.lbl_server.Location = new System.Drawing.Point(32, 77);
            this.lbl_server.Name = ResourceLookup.GetResourceString(631239205);
            this.lbl_server.Size = new System.Drawing.Size(70, 13);
            this.lbl_server.TabIndex = 2;
            this.lbl_server.Text = ResourceLookup.GetResourceString(631230466);
            // 
            // lbl_catalog
            // 
            this.lbl_catalog.AutoSize = true;
            this.lbl_catalog.Location = new System.Drawing.Point(32, 103);
            this.lbl_catalog.Name = ResourceLookup.GetResourceString(631230572);
            this.lbl_catalog.Size = new System.Drawing.Size(56, 13);
            this.lbl_catalog.TabIndex = 4;
            this.lbl_catalog.Text = ResourceLookup.GetResourceString(631230579);
            // 
            // lbl_catalogUID
            // 
            this.lbl_catalogUID.AutoSize = true;
            this.lbl_catalogUID.Location = new System.Drawing.Point(44, 152);
            this.lbl_catalogUID.Name = ResourceLookup.GetResourceString(631230543);
            this.lbl_catalogUID.Size = new System.Drawing.Size(61, 13);
            this.lbl_catalogUID.TabIndex = 6;
            this.lbl_catalogUID.Text = ResourceLookup.GetResourceString(631230546);
            // 
            // lbl_catalogPwd
            // 
            this.lbl_catalogPwd.AutoSize = true;
            this.lbl_catalogPwd.Location = new System.Drawing.Point(44, 175);
            this.lbl_catalogPwd.Name = ResourceLookup.GetResourceString(631230633);
            this.lbl_catalogPwd.Size = new System.Drawing.Size(56, 13);
            this.lbl_catalogPwd.TabIndex = 8;
            this.lbl_catalogPwd.Text = ResourceLookup.GetResourceString(631230652);
            // 
            // chk_useWinAut
            // 
            this.chk_useWinAut.AutoSize = true;
            this.chk_useWinAut.Location = new System.Drawing.Point(36, 126);
            this.chk_useWinAut.Name = ResourceLookup.GetResourceString(631230494);
            this.chk_useWinAut.Size = new System.Drawing.Size(140, 17);
            this.chk_useWinAut.TabIndex = 10;
            this.chk_useWinAut.Text = ResourceLookup.GetResourceString(631184297);
            this.chk_useWinAut.UseVisualStyleBackColor = true;
            this.chk_useWinAut.CheckedChanged += new System.EventHandler(this.chkbx_CheckedChanged);
            // 
            // txt_server
            // 
            this.txt_server.Location = new System.Drawing.Point(111, 74);
            this.txt_server.Name = ResourceLookup.GetResourceString(631230616);
            this.txt_server.Size = new System.Drawing.Size(277, 20);
            this.txt_server.TabIndex = 3;
            this.txt_server.TextChanged += new System.EventHandler(this.txt_server_TextChanged);
            // 
            // txt_catalog
            // 
            this.txt_catalog.Location = new System.Drawing.Point(111, 100);
            this.txt_catalog.Name = ResourceLookup.GetResourceString(631230615);
            this.txt_catalog.Size = new System.Drawing.Size(277, 20);
            this.txt_catalog.TabIndex = 5;
            this.txt_catalog.TextChanged += new System.EventHandler(this.txt_catalog_TextChanged);
            // 
            // txt_catalogUID
            // 
            this.txt_catalogUID.Location = new System.Drawing.Point(111, 149);
            this.txt_catalogUID.Name = ResourceLookup.GetResourceString(631230592);
            this.txt_catalogUID.Size = new System.Drawing.Size(277, 20);
            this.txt_catalogUID.TabIndex = 7;
            this.txt_catalogUID.TextChanged += new System.EventHandler(this.txt_catalogUID_TextChanged);
            // 
            // txt_catalogPwd
            // 
            this.txt_catalogPwd.Location = new System.Drawing.Point(111, 175);
            this.txt_catalogPwd.Name = ResourceLookup.GetResourceString(631230716);
            this.txt_catalogPwd.Size = new System.Drawing.Size(277, 20);
            this.txt_catalogPwd.TabIndex = 9;
            this.txt_catalogPwd.UseSystemPasswordChar = true;
            this.txt_catalogPwd.TextChanged += new System.EventHandler(this.txt_catalogPwd_TextChanged);
            // 
            // lbl_description
            // 
            this.lbl_description.Location = new System.Drawing.Point(32, 32);
            this.lbl_description.Name = ResourceLookup.GetResourceString(631232301);
            this.lbl_description.Size = new System.Drawing.Size(304, 17);
            this.lbl_description.TabIndex = 1;
            this.lbl_description.Text = ResourceLookup.GetResourceString(631184207);
            // 
            // llblRSLink
            // 
            this.llblRSLink.Location = new System.Drawing.Point(84, 49);
            this.llblRSLink.Name = ResourceLookup.GetResourceString(631212680);
            this.llblRSLink.Size = new System.Drawing.Size(239, 16);
            this.llblRSLink.TabIndex = 2;
            this.llblRSLink.TabStop = true;
            this.llblRSLink.Text = ResourceLookup.GetResourceString(631184242);
            this.llblRSLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblRSLink_LinkClicked);
            // 
            // lbl_RSLinkCaption
            // 
            this.lbl_RSLinkCaption.AutoSize = true;
            this.lbl_RSLinkCaption.Location = new System.Drawing.Point(32, 49);
            this.lbl_RSLinkCaption.Name = ResourceLookup.GetResourceString(631213749);
            this.lbl_RSLinkCaption.Size = new System.Drawing.Size(55, 13);
            this.lbl_RSLinkCaption.TabIndex = 14;
            this.lbl_RSLinkCaption.Text = ResourceLookup.GetResourceString(631191136);
            // 
            // txtSRSFolder
            // 
            this.txtSRSFolder.Location = new System.Drawing.Point(160, 250);
            this.txtSRSFolder.Name = ResourceLookup.GetResourceString(631232363);
            this.txtSRSFolder.Size = new System.Drawing.Size(177, 20);
            this.txtSRSFolder.TabIndex = 14;
            this.txtSRSFolder.TextChanged += new System.EventHandler(this.txtSRSFolder_TextChanged);
            // 
            // lblSRSFolder
            // 
            this.lblSRSFolder.AutoSize = true;
            this.lblSRSFolder.Location = new System.Drawing.Point(44, 253);
            this.lblSRSFolder.Name = ResourceLookup.GetResourceString(631232334);
            this.lblSRSFolder.Size = new System.Drawing.Size(101, 13);
            this.lblSRSFolder.TabIndex = 13;
            this.lblSRSFolder.Text = ResourceLookup.GetResourceString(631184166);
            // 
            // lblRMFolder
            // 
            this.lblRMFolder.AutoSize = true;
            this.lblRMFolder.Location = new System.Drawing.Point(44, 279);
            this.lblRMFolder.Name = ResourceLookup.GetResourceString(631232414);
            this.lblRMFolder.Size = new System.Drawing.Size(112, 13);
            this.lblRMFolder.TabIndex = 16;
            this.lblRMFolder.Text = ResourceLookup.GetResourceString(631184184);
            // 
            // txtRMFolder
            // 
            this.txtRMFolder.Location = new System.Drawing.Point(160, 276);
            this.txtRMFolder.Name = ResourceLookup.GetResourceString(631232325);
            this.txtRMFolder.Size = new System.Drawing.Size(177, 20);
            this.txtRMFolder.TabIndex = 17;
            this.txtRMFolder.TextChanged += new System.EventHandler(this.txtRMFolder_TextChanged);
            // 
            // lblUrlHint
            // 
            this.lblUrlHint.AutoSize = true;
            this.lblUrlHint.Location = new System.Drawing.Point(157, 301);
            this.lblUrlHint.Name = ResourceLookup.GetResourceString(631232486);
            this.lblUrlHint.Size = new System.Drawing.Size(195, 13);
            this.lblUrlHint.TabIndex = 19;
            this.lblUrlHint.Text = ResourceLookup.GetResourceString(631232501);
            // 
            // lblReporting
            // 
            this.lblReporting.AutoSize = true;
            this.lblReporting.Location = new System.Drawing.Point(32, 226);
            this.lblReporting.Name = ResourceLookup.GetResourceString(631232380);
            this.lblReporting.Size = new System.Drawing.Size(121, 13);
            this.lblReporting.TabIndex = 1;
            this.lblReporting.Text = ResourceLookup.GetResourceString(631178461);
            // 
            // chk_useSQLauth
            // 
            this.chk_useSQLauth.AutoSize = true;
            this.chk_useSQLauth.Checked = true;
            this.chk_useSQLauth.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_useSQLauth.Location = new System.Drawing.Point(16, 12);
            this.chk_useSQLauth.Name = ResourceLookup.GetResourceString(631178480);
            this.chk_useSQLauth.Size = new System.Drawing.Size(99, 17);
            this.chk_useSQLauth.TabIndex = 1;
            this.chk_useSQLauth.Text = ResourceLookup.GetResourceString(631178372);
            this.chk_useSQLauth.UseVisualStyleBackColor = true;
            this.chk_useSQLauth.CheckedChanged += new System.EventHandler(this.chk_sql_login_CheckedChanged);
            // 
            // llblHelpLink
            // 
            this.llblHelpLink.AutoSize = true;
            this.llblHelpLink.Location = new System.Drawing.Point(32, 408);
            this.llblHelpLink.Name = ResourceLookup.GetResourceString(631232010);
            this.llblHelpLink.Size = new System.Drawing.Size(308, 13);
            this.llblHelpLink.TabIndex = 23;
            this.llblHelpLink.TabStop = true;
            this.llblHelpLink.Text = ResourceLookup.GetResourceString(631232037);
            this.llblHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblHelpLink_LinkClicked);
            // 
            // lblRunWizard
            // 
            this.lblRunWizard.AutoSize = true;
            this.lblRunWizard.Location = new System.Drawing.Point(44, 322);
            this.lblRunWizard.Name = ResourceLookup.GetResourceString(631216663);
            this.lblRunWizard.Size = new System.Drawing.Size(112, 13);
            this.lblRunWizard.TabIndex = 19;
            this.lblRunWizard.Text = ResourceLookup.GetResourceString(631178386);
            // 
            // btn_runWizard
            // 
            this.btn_runWizard.Location = new System.Drawing.Point(314, 317);
            this.btn_runWizard.Name = ResourceLookup.GetResourceString(631178417);
            this.btn_runWizard.Size = new System.Drawing.Size(75, 23);
            this.btn_runWizard.TabIndex = 20;
            this.btn_runWizard.Text = ResourceLookup.GetResourceString(631178305);
            this.btn_runWizard.UseVisualStyleBackColor = true;
            this.btn_runWizard.Click += new System.EventHandler(this.btn_runWizard_Click);
            // 
            // btn_browserRM
            // 
            this.btn_browserRM.Location = new System.Drawing.Point(343, 273);
            this.btn_browserRM.Name = ResourceLookup.GetResourceString(631230848);
            this.btn_browserRM.Size = new System.Drawing.Size(46, 24);
            this.btn_browserRM.TabIndex = 18;
            this.btn_browserRM.Text = ResourceLookup.GetResourceString(631230973);
            this.btn_browserRM.UseVisualStyleBackColor = true;
            this.btn_browserRM.Click += new System.EventHandler(this.btn_browserRM_Click);
            // 
            // btn_browse_ReportFolderName
            // 
            this.btn_browse_ReportFolderName.Location = new System.Drawing.Point(343, 248);
            this.btn_browse_ReportFolderName.Name = ResourceLookup.GetResourceString(631230944);
            this.btn_browse_ReportFolderName.Size = new System.Drawing.Size(46, 23);
            this.btn_browse_ReportFolderName.TabIndex = 15;
            this.btn_browse_ReportFolderName.Text = ResourceLookup.GetResourceString(631230973);
            this.btn_browse_ReportFolderName.UseVisualStyleBackColor = true;
            this.btn_browse_ReportFolderName.Click += new System.EventHandler(this.btn_browse_ReportFolderName_Click);
            // 
            // cbEnableHistoryCleanUp
            // 
            this.cbEnableHistoryCleanUp.AutoSize = true;
            this.cbEnableHistoryCleanUp.Location = new System.Drawing.Point(36, 201);
            this.cbEnableHistoryCleanUp.Name = ResourceLookup.GetResourceString(631230786);
            this.cbEnableHistoryCleanUp.Size = new System.Drawing.Size(192, 17);
            this.cbEnableHistoryCleanUp.TabIndex = 24;
            this.cbEnableHistoryCleanUp.Text = ResourceLookup.GetResourceString(631230810);
            this.cbEnableHistoryCleanUp.UseVisualStyleBackColor = true;
            this.cbEnableHistoryCleanUp.Visible = false;
            this.cbEnableHistoryCleanUp.CheckedChanged += new System.EventHandler(this.cbEnableHistoryCleanUp_CheckedChanged);
            // 
            // txtHistoryCleanUpRetentionPeriod
            // 
            this.txtHistoryCleanUpRetentionPeriod.Enabled = false;
            this.txtHistoryCleanUpRetentionPeriod.Location = new System.Drawing.Point(225, 199);
            this.txtHistoryCleanUpRetentionPeriod.Name = ResourceLookup.GetResourceString(631230903);
            this.txtHistoryCleanUpRetentionPeriod.Size = new System.Drawing.Size(72, 20);
            this.txtHistoryCleanUpRetentionPeriod.TabIndex = 25;
            this.txtHistoryCleanUpRetentionPeriod.Visible = false;
            this.txtHistoryCleanUpRetentionPeriod.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtHistoryCleanUpRetentionPeriod_KeyPress);
            // 
            // lblDataRetentionPeriod
            // 
            this.lblDataRetentionPeriod.AutoSize = true;
            this.lblDataRetentionPeriod.Enabled = false;
            this.lblDataRetentionPeriod.Location = new System.Drawing.Point(297, 202);
            this.lblDataRetentionPeriod.Name = ResourceLookup.GetResourceString(631230876);
            this.lblDataRetentionPeriod.Size = new System.Drawing.Size(29, 13);
            this.lblDataRetentionPeriod.TabIndex = 26;
            this.lblDataRetentionPeriod.Text = ResourceLookup.GetResourceString(631230882);
            this.lblDataRetentionPeriod.Visible = false;
            // 
            // lblBottomSeparator
            // 
            this.lblBottomSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBottomSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblBottomSeparator.Location = new System.Drawing.Point(16, 400);
            this.lblBottomSeparator.MinimumSize = new System.Drawing.Size(0, 2);
            this.lblBottomSeparator.Name = ResourceLookup.GetResourceString(631178325);
            this.lblBottomSeparator.Size = new System.Drawing.Size(372, 2);
            this.lblBottomSeparator.TabIndex = 2;
            // 
            // lblButtonsSeparator
            // 
            this.lblButtonsSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblButtonsSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblButtonsSeparator.Location = new System.Drawing.Point(16, 353);
            this.lblButtonsSeparator.MinimumSize = new System.Drawing.Size(0, 2);
            this.lblButtonsSeparator.Name = ResourceLookup.GetResourceString(631178341);
            this.lblButtonsSeparator.Size = new System.Drawing.Size(372, 2);
            this.lblButtonsSeparator.TabIndex = 27;
            // 
            // hLineReporting
            // 
            this.hLineReporting.Location = new System.Drawing.Point(160, 233);
            this.hLineReporting.Name = ResourceLookup.GetResourceString(631178347);
            this.hLineReporting.Size = new System.Drawing.Size(204, 2);
            this.hLineReporting.TabIndex = 12;
            this.hLineReporting.TabStop = false;
            // 
            // DBSelDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(399, 430);
            this.Controls.Add(this.lblButtonsSeparator);
            this.Controls.Add(this.lblBottomSeparator);
            this.Controls.Add(this.lblDataRetentionPeriod);
            this.Controls.Add(this.txtHistoryCleanUpRetentionPeriod);
            this.Controls.Add(this.cbEnableHistoryCleanUp);
            this.Controls.Add(this.btn_browserRM);
            this.Controls.Add(this.btn_browse_ReportFolderName);
            this.Controls.Add(this.btn_runWizard);
            this.Controls.Add(this.lblRunWizard);
            this.Controls.Add(this.llblHelpLink);
            this.Controls.Add(this.chk_useSQLauth);
            this.Controls.Add(this.lblUrlHint);
            this.Controls.Add(this.lblRMFolder);
            this.Controls.Add(this.txtRMFolder);
            this.Controls.Add(this.lblSRSFolder);
            this.Controls.Add(this.txtSRSFolder);
            this.Controls.Add(this.lblReporting);
            this.Controls.Add(this.hLineReporting);
            this.Controls.Add(this.lbl_RSLinkCaption);
            this.Controls.Add(this.llblRSLink);
            this.Controls.Add(this.lbl_description);
            this.Controls.Add(this.txt_catalogPwd);
            this.Controls.Add(this.txt_catalogUID);
            this.Controls.Add(this.txt_catalog);
            this.Controls.Add(this.txt_server);
            this.Controls.Add(this.lbl_catalogPwd);
            this.Controls.Add(this.lbl_catalogUID);
            this.Controls.Add(this.lbl_catalog);
            this.Controls.Add(this.lbl_server);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.chk_useWinAut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceLookup.GetResourceString(631178366);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ResourceLookup.GetResourceString(631178248);
            this.Load += new System.EventHandler(this.Main_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The handlers read these controls' Text and Checked values directly, so between GetData
        /// and SetData they hold the dialog's working state.
        /// </summary>
        private System.Windows.Forms.Button btn_ok;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.Label lbl_server;
        private System.Windows.Forms.Label lbl_catalog;
        private System.Windows.Forms.Label lbl_catalogUID;
        private System.Windows.Forms.Label lbl_catalogPwd;
        private System.Windows.Forms.CheckBox chk_useWinAut;
        private System.Windows.Forms.TextBox txt_server;
        private System.Windows.Forms.TextBox txt_catalog;
        private System.Windows.Forms.TextBox txt_catalogUID;
        private System.Windows.Forms.TextBox txt_catalogPwd;
        private System.Windows.Forms.Label lbl_description;
        private System.Windows.Forms.LinkLabel llblRSLink;
        private System.Windows.Forms.Label lbl_RSLinkCaption;
        private System.Windows.Forms.TextBox txtSRSFolder;
        private System.Windows.Forms.Label lblSRSFolder;
        private System.Windows.Forms.Label lblRMFolder;
        private System.Windows.Forms.TextBox txtRMFolder;
        private System.Windows.Forms.Label lblUrlHint;
        private HLine hLineReporting;
        private System.Windows.Forms.Label lblReporting;
        private System.Windows.Forms.CheckBox chk_useSQLauth;
        private System.Windows.Forms.LinkLabel llblHelpLink;
        private System.Windows.Forms.Label lblRunWizard;
        private System.Windows.Forms.Button btn_runWizard;
        private System.Windows.Forms.Button btn_browserRM;
        private System.Windows.Forms.Button btn_browse_ReportFolderName;
        private System.Windows.Forms.CheckBox cbEnableHistoryCleanUp;
        private System.Windows.Forms.TextBox txtHistoryCleanUpRetentionPeriod;
        private System.Windows.Forms.Label lblDataRetentionPeriod;
        private System.Windows.Forms.Label lblBottomSeparator;
        private System.Windows.Forms.Label lblButtonsSeparator;
    }
}
