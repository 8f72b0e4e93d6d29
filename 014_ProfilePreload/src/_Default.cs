/*
 * Serves a web page that imports security question-and-answer profiles for user accounts from an
 * uploaded file. Page_Load branches on a hidden field, ProcessFile, and on an account list kept in
 * Session. The three branches are the initial form (FillForm), parsing and previewing an upload
 * (LoadAccountList then FillTable), and applying the previewed list (SaveProfile then a result
 * table). A file whose first four bytes match SECRETINFO_MAGIC skips parsing and goes whole to
 * SecretManagerWrap.CustomLoad. Problems with single accounts are recorded as error entries on
 * each UserAccount, while whole-run failures go into m_eCommonError and m_strCommonSystemMessage
 * for GetCommonError to render.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PMSERVICELib;


namespace ProfilePreload
{
    public class _Default : System.Web.UI.Page
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy of this static. LoadAccountList and
        /// SaveProfile write it, and the static GetCommonError reads it back while the same request
        /// builds the page.
        /// </summary>
        [ThreadStatic]
        protected static string m_strCommonSystemMessage = "";
        /// <summary>
        /// Accounts parsed from a text upload. Page_Load swaps this for the list held in Session,
        /// so on a later postback it holds the accounts of the previewed file.
        /// </summary>
        protected List<UserAccount> m_listUA = new List<UserAccount>();
        /// <summary>
        /// Accounts whose save threw in SaveProfile, each rebuilt with exactly one AE_SYSTEM error
        /// entry, which Page_Load relies on when it reads index 0.
        /// </summary>
        protected List<UserAccount> m_listUAnotImported = new List<UserAccount>();

        //
        // Fields related to layout
        //
        protected int m_iOverWriteColWidth = 75;
        protected int m_iExpireColWidth = 55;
        /// <summary>
        /// Status column width: 65 by default, raised to 300 by GetStatusColWidth when any account
        /// is not OK, and by the save-error table.
        /// </summary>
        protected int m_iStatusColWidth = 65;

        protected System.Drawing.Color m_ErrorColor = System.Drawing.Color.FromArgb(0xDC, 00, 00);
        protected System.Drawing.Color m_OkColor = System.Drawing.Color.FromArgb(0x00, 0x99, 0x00);
        protected System.Drawing.Color m_TableBorderColor = System.Drawing.Color.FromArgb(0x99, 0x99, 0x99);
        protected System.Drawing.Color m_BackGroundColor = System.Drawing.Color.FromArgb(0xDC, 00, 00);
        /// <summary>
        /// Default title. Page_Load replaces it from the PRMproductname cookie only on a
        /// non-postback request, and the field initializer restores this default on every new page
        /// instance.
        /// </summary>
        protected String m_strTitle = ProfilePreload.Properties.Resources.IDS_PRODUCT_CODE + ": " + ProfilePreload.Properties.Resources.IDS_PROF_PREL;
        /// <summary>
        /// Compared against the first four bytes of the upload, read as a little-endian UInt32 by
        /// BinaryReader, to tell a binary secret file from a text account list.
        /// </summary>
        private const uint SECRETINFO_MAGIC = (0xb110f0b2);

        //
        // Form Fields
        //
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        // 'HeaderInfoTable' control
        protected System.Web.UI.HtmlControls.HtmlTable HeaderInfoTable;

        // 'PageHeading' control
        protected System.Web.UI.HtmlControls.HtmlTableCell PageHeadingText;

        // 'MainTableDescr' control
        protected System.Web.UI.WebControls.Label MainTableDescr;

        // 'MessageLabel' control
        protected System.Web.UI.WebControls.Label MessageLabel;

        // 'TD2' control
        protected System.Web.UI.HtmlControls.HtmlTableCell TD2;

        // 'TD1' control
        protected System.Web.UI.HtmlControls.HtmlTableCell TD1;

        // 'CaptionTable' control
        protected System.Web.UI.WebControls.Table CaptionTable;

        // 'MainTable' control
        protected System.Web.UI.WebControls.Table MainTable;

        // 'SpanSpaces1' control
        protected System.Web.UI.WebControls.Label SpanSpaces1;

        // 'ProfPrelRes' control
        protected System.Web.UI.WebControls.Label ProfPrelRes;

        // 'SpanSpaces' control
        protected System.Web.UI.WebControls.Label SpanSpaces;

        // 'StatOK' control
        protected System.Web.UI.WebControls.Label StatOK;

        // 'StatWarning' control
        protected System.Web.UI.WebControls.Label StatWarning;

        // 'StatError' control
        protected System.Web.UI.WebControls.Label StatError;

        // 'cbOvewrite' control
        protected System.Web.UI.WebControls.CheckBox cbOvewrite;

        // 'cbExpire' control
        protected System.Web.UI.WebControls.CheckBox cbExpire;

        // 'ProcessFile' control
        protected System.Web.UI.HtmlControls.HtmlInputHidden ProcessFile;

        // 'ChooseFile' control
        protected System.Web.UI.WebControls.Label ChooseFile;

        // 'AccountFile' control
        protected System.Web.UI.HtmlControls.HtmlInputFile AccountFile;

        // 'TD3' control
        protected System.Web.UI.HtmlControls.HtmlTableCell TD3;


        // 'ApplyButton' control
        protected System.Web.UI.HtmlControls.HtmlInputImage ApplyButton;

        // 'CancelButton' control
        protected System.Web.UI.HtmlControls.HtmlImage CancelButton;


        /// <summary>
        /// Set by LoadAccountList. When true, Page_Load sends the upload to CustomLoad instead of
        /// previewing a parsed list.
        /// </summary>
        protected bool m_bIsBinFile = false;
        /// <summary>
        /// Whole-run error. It stays CE_NOERROR unless LoadAccountList or SaveProfile fail, and
        /// then it selects the message that FillForm or the result cell shows.
        /// </summary>
        protected CommonErrors m_eCommonError = CommonErrors.CE_NOERROR;
        protected AccountErrors m_eAccountError = AccountErrors.AE_NOERROR;
        /// <summary>
        /// Kept as a field so the catch in LoadAccountList can close the reader if parsing throws
        /// midway.
        /// </summary>
        protected StreamReader m_srAccountList = null;
        private bool m_bOverWrite = false;
        /// <summary>
        /// Number of accounts SaveProfile actually wrote, reported as the OK figure by
        /// GetImportAccountMessage.
        /// </summary>
        protected int m_iSuccessIprotedAccounts = 0;




        protected void Page_Load(object sender, EventArgs e)
        {
            // Session carries the parsed account list between requests. The first time, the page's
            // own empty list is stored; after that the stored list replaces it, so the list built
            // during preview is the one the apply postback saves.
            List<UserAccount> sessionList = Session["ProfilePreload.AccountList"] as List<UserAccount>;
            if (sessionList == null)
                Session["ProfilePreload.AccountList"] = m_listUA;
            else
                m_listUA = sessionList;

            // The apply button is shown on postbacks and hidden on the first GET, when there is no
            // preview to apply yet.
            ApplyButton.Style[HtmlTextWriterStyle.Display] = "";

            if (!Page.IsPostBack)
            {
                ApplyButton.Style[HtmlTextWriterStyle.Display] = "none";

                // A fresh GET empties any list left in Session by an earlier run and resets the
                // step marker to 0.
                m_listUA.Clear();
                ProcessFile.Value = "0";

                System.Web.HttpCookie cookie = Request.Cookies["PRMproductname"];
                if (cookie != null)
                {
                    m_strTitle = DecodeASPCookieString(cookie.Value) + ": " + ProfilePreload.Properties.Resources.IDS_PROF_PREL;
                }
            }

            Head1.Title = m_strTitle;
            PageHeadingText.InnerText = m_strTitle;

            System.Web.UI.WebControls.Label pageMessageLabel = MessageLabel;
            if (pageMessageLabel != null)
                pageMessageLabel.Text = "";

            // Every optional label and checkbox starts hidden on each request. The branches below
            // turn on only what their step needs.
            cbOvewrite.Visible = false;
            cbExpire.Visible = false;
            StatOK.Visible = false;
            MainTableDescr.Visible = false;
            ProfPrelRes.Visible = false;
            StatWarning.Visible = false;
            StatError.Visible = false;

            TD2.Height = "50px";
            TD1.Height = "50px";

            // Apply step: a previewed list exists and the preview branch set the marker back to 0.
            // Profiles are saved, then the page shows either a single summary or error cell, or a
            // table of the accounts that failed.
            if (m_listUA.Count > 0 && ProcessFile.Value == "0")  //Show apply exception list page
            {
                // Marker 1 sends a further postback to the parse branch instead of the apply
                // branch.
                ProcessFile.Value = "1";

                TD2.Height = "30px";

                TD3.ColSpan = 1;

                ApplyButton.Visible = false;
                CancelButton.Src = "images/OK.gif";

                // SaveProfile fills m_listUAnotImported and m_iSuccessIprotedAccounts, which
                // decide the branch and figures below.
                SaveProfile();

                if (m_listUAnotImported.Count == 0)
                {
                    System.Web.UI.WebControls.Table mainTable4 = MainTable;
                    if (mainTable4 is null)
                        return;

                    System.Web.UI.WebControls.TableRow row = new System.Web.UI.WebControls.TableRow();

                    System.Web.UI.WebControls.TableCell cell = new System.Web.UI.WebControls.TableCell();
                    // If SaveProfile failed outside its per-account loop, the common error text
                    // replaces the summary.
                    if (m_eCommonError != CommonErrors.CE_NOERROR)
                    {
                        cell.ForeColor = m_ErrorColor;
                        cell.Text = "<b>" + GetCommonError(m_eCommonError);
                    }
                    else
                    {
                        cell.Text = "<b>" + GetImportAccountMessage(m_iSuccessIprotedAccounts);
                    }
                    DecorateMessageCell(cell);
                    row.Cells.Add(cell);
                    mainTable4.Rows.Add(row);
                }
                else
                {
                    // With per-account failures, the summary goes into MessageLabel and the
                    // failures are listed underneath in a wider status column.
                    MessageLabel.Text = "<b>" + GetImportAccountMessage(m_iSuccessIprotedAccounts);
                    m_iStatusColWidth = 300;
                    TD1.Height = "141px";

                    System.Web.UI.WebControls.Table captionTable1 = CaptionTable;
                    System.Web.UI.WebControls.Table mainTable1 = MainTable;
                    System.Web.UI.WebControls.TableRow row;
                    System.Web.UI.WebControls.TableCell cell;
                    System.Web.UI.WebControls.TableCell cellAccount, cellStatus;

                    row = new System.Web.UI.WebControls.TableRow();

                    cell = new System.Web.UI.WebControls.TableCell();
                    cell.Text = ProfilePreload.Properties.Resources.IDS_ACC_NAME;
                    DecorateCaptionCell(cell);
                    row.Cells.Add(cell);

                    cell = new System.Web.UI.WebControls.TableCell();
                    cell.Text = "<b>" + ProfilePreload.Properties.Resources.IDS_ERROR;
                    cell.Width = m_iStatusColWidth;
                    DecorateCaptionCell(cell);
                    row.Cells.Add(cell);

                    captionTable1.Rows.Add(row);

                    foreach (UserAccount ua in m_listUAnotImported)
                    {
                        row = new System.Web.UI.WebControls.TableRow();

                        cellAccount = new System.Web.UI.WebControls.TableCell();
                        cellAccount.Text = System.Web.HttpUtility.HtmlEncode(ua.GetStrName());
                        DecorateAccountCell(cellAccount);
                        row.Cells.Add(cellAccount);

                        cellStatus = new System.Web.UI.WebControls.TableCell();
                        // Index 0 exists because SaveProfile gives every not-imported account
                        // exactly one error entry.
                        cellStatus.Text = System.Web.HttpUtility.HtmlEncode(ua.GetListAccountErrors().ToArray()[0].GetSystemErrorMessage());
                        cellStatus.Width = m_iStatusColWidth;
                        DecorateStatusCell(cellStatus, ua);
                        row.Cells.Add(cellStatus);

                        mainTable1.Rows.Add(row);
                    }

                    SpanSpaces.Width = Unit.Percentage(63);
                    StatError.Visible = true;
                    StatError.ForeColor = m_ErrorColor;
                    StatError.Text = ProfilePreload.Properties.Resources.IDS_ERRORS + ": " + m_listUAnotImported.Count.ToString();
                }
                AccountFile.Visible = false;
                // Clearing the Session list keeps these accounts from being saved again on a later
                // request.
                m_listUA.Clear();
            }
            else if (ProcessFile.Value == "1")   //Apply file
            {
                // Parse step: LoadAccountList reads the posted file. On failure, FillForm rebuilds
                // the upload form and shows m_eCommonError.
                TD2.Height = "30px";

                if (LoadAccountList())
                {
                    // Must run before FillTable, because FillCaptionTable and FillRow read
                    // m_iStatusColWidth.
                    m_iStatusColWidth = GetStatusColWidth();
                    TD1.Height = "100%";

                    if (m_bIsBinFile)
                    {
                        ProcessFile.Value = "1";

                        TD2.Height = "30px";
                        TD3.ColSpan = 1;

                        ApplyButton.Visible = false;
                        CancelButton.Src = "images/OK.gif";

                        // The binary upload is copied to a temp file because CustomLoad takes a
                        // file name. The finally block deletes it even if CustomLoad throws.
                        string FileName = Path.GetTempFileName();
                        AccountFile.PostedFile.SaveAs(FileName);

                        SecretManagerWrap Obj = new SecretManagerWrap();
                        int iResult;
                        try
                        {
                            iResult = Obj.CustomLoad(FileName);
                        }
                        finally
                        {
                            File.Delete(FileName);
                        }
                        AccountFile.Visible = false;
                        ChooseFile.Visible = false;


                        // The OK count is CustomLoad's return value. Warnings and errors are
                        // written as fixed zeros, since this path produces no per-account results.
                        string test = "<font style='font-family: Verdana; font-size: 8pt;'> Batch enrollment results:</font><br><br>";

                        test = test + "<font color=green style = 'font-family: Verdana; font-size: 8pt;'>" + ProfilePreload.Properties.Resources.IDS_OK + ":" + iResult + "</font>&nbsp;&nbsp;&nbsp;";
                        test = test + "<font style = 'font-family: Verdana; font-size: 8pt;'> " + ProfilePreload.Properties.Resources.IDS_WARNINGS + ": 0 </font>";
                        test = test + @"<font color=red style='font-family: Verdana; font-size: 8pt;'> &nbsp;&nbsp;" + ProfilePreload.Properties.Resources.IDS_ERRORS + ": 0 </font> ";

                        System.Web.UI.WebControls.Table mainTable = MainTable;
                        if (mainTable is null)
                            return;

                        System.Web.UI.WebControls.TableRow row = new System.Web.UI.WebControls.TableRow();

                        System.Web.UI.WebControls.TableCell cell = new System.Web.UI.WebControls.TableCell();
                        cell.Text = test;
                        DecorateMessageCell(cell);
                        row.Cells.Add(cell);
                        mainTable.Rows.Add(row);
                    }
                    else
                    {
                        // Text upload: render the preview of non-OK accounts and show the
                        // overwrite and expire options. Marker 0 together with the non-empty
                        // Session list sends the next postback to the apply step.
                        FillTable();
                        cbOvewrite.Visible = true;
                        cbExpire.Visible = true;

                        ProcessFile.Value = "0";
                    }
                }
                else
                {
                    FillForm();
                }
            }
            else //initial
            {
                // Reached with marker 0 and an empty list, as on the first GET.
                FillForm();
            }
        }

        /// <summary>
        /// Undoes only two encodings: '+' becomes a space and '%2E' a dot, so "My+Tool%2Ex" yields
        /// "My Tool.x". Any other escape sequence passes through unchanged.
        /// </summary>
        public static String DecodeASPCookieString(String strASP)
        {
            String strResult;

            strResult = strASP.Replace("+", " ");
            strResult = strResult.Replace("%2E", ".");

            return strResult;
        }

        //
        //Writing of account list
        //
        protected string GetImportAccountMessage(int iSuccessIprotedAccounts)
        {
            string test = "";

            // Warnings and errors are counted from the statuses set during preview. The OK figure
            // is the argument instead, the number of accounts SaveProfile wrote.
            int iOkCount = 0;
            int iWarningCount = 0;
            int iErrorCount = 0;

            foreach (UserAccount ua in m_listUA)
            {
                if (ua.GetStatus() == AccountStatus.asOK)
                {
                    iOkCount++;
                }
                else if (ua.GetStatus() == AccountStatus.asWarning)
                {
                    iWarningCount++;
                }
                else if (ua.GetStatus() == AccountStatus.asError)
                {
                    iErrorCount++;
                }
            }

            test += "<font style='font-weight: lighter;'>Batch enrollment results:</font><br><br>";
            test = test + "<font color=green style='font-weight: lighter;'>" + ProfilePreload.Properties.Resources.IDS_OK + ":" + iSuccessIprotedAccounts + "</font>&nbsp;&nbsp;&nbsp;";
            test = test + "<font style='font-weight: lighter;'>" + ProfilePreload.Properties.Resources.IDS_WARNINGS + ": " + iWarningCount + "</font> ";
            test = test + @"&nbsp;&nbsp;<font color=red style='font-weight: lighter;'>" + ProfilePreload.Properties.Resources.IDS_ERRORS + ": " + iErrorCount + "</font> ";

            return test;
        }


        /// <summary>
        /// Clears and refills m_listUA from the posted file and reports whether the caller can go
        /// on. Returns false when no file was posted, when a text file yields no accounts
        /// (CE_FILE_IS_EMPTY), or when anything outside the per-account lookups throws (CE_SYSTEM).
        /// A binary file returns true with the list left empty.
        /// </summary>
        protected bool LoadAccountList()
        {
            m_listUA.Clear();

            try
            {
                SecretManagerWrap Obj = new SecretManagerWrap();

                HtmlInputFile accountFile = AccountFile;
                if (accountFile.PostedFile == null)
                    return false;

                Stream spostedFile = accountFile.PostedFile.InputStream;

                if (spostedFile == null)
                    return false;

                BinaryReader br = new BinaryReader(spostedFile);
                {
                    // Reading four bytes throws EndOfStreamException for a shorter file, and the
                    // outer catch turns that into CE_SYSTEM.
                    m_bIsBinFile = (br.ReadUInt32() == SECRETINFO_MAGIC);
                }

                if (!m_bIsBinFile)
                {
                    // Rewind so the text reader also sees the four bytes used by the magic check.
                    // StreamReader(Stream) reads UTF-8 and honours a byte order mark.
                    spostedFile.Position = 0;
                    m_srAccountList = new StreamReader(spostedFile);

                    String strLine;

                    while ((strLine = m_srAccountList.ReadLine()) != null)
                    {
                        strLine = strLine.Trim();
                        if (strLine.Length != 0)
                        {
                            // Example: "user1, Q1=A1, Q2=A2, mail" gives name user1, email "mail"
                            // and two question pairs. With "user1,Q1=A1", the last field contains
                            // '=', so it stays a question and no email is set.
                            List<String> lineList = new List<String>(strLine.Split(new char[] { ',' }));
                            if (lineList.Count != 0)
                            {
                                String strLast = lineList[lineList.Count - 1];

                                UserAccount ua = new UserAccount(lineList[0].Trim());
                                // A last field without '=' is taken as the email and removed
                                // before pair parsing. With no email and email verification on,
                                // the account gets a warning instead.
                                if (lineList.Count > 1 && strLast.IndexOf("=") == -1)
                                {
                                    ua.SetStrEmail(strLast.Trim());
                                    lineList.Remove(strLast);
                                }
                                else
                                {
                                    SecretManagerWrap secretManager = new SecretManagerWrap();

                                    if (secretManager.UseEmailVerification())
                                    {
                                        UserAccountErrors uaError = new UserAccountErrors(AccountStatus.asWarning, AccountErrors.AE_WRONG_NO_EMAIL);
                                        ua.GetListAccountErrors().Add(uaError);
                                    }
                                }

                                ua.GetListQAs().Clear();
                                for (int i = 1; i < lineList.Count; i++)
                                {
                                    // A field that does not split into exactly two parts on '=' is
                                    // dropped without an error, so "a=b=c" adds nothing.
                                    String[] arrayPair = lineList[i].Split(new char[] { '=' });
                                    if (arrayPair.Length == 2)
                                    {
                                        UserQA uqa = new UserQA(arrayPair[0].Trim(), arrayPair[1].Trim());
                                        ua.GetListQAs().Add(uqa);
                                    }
                                }
                                // An account with no usable pairs, including a line holding only a
                                // name, is kept in the list as an error. SaveProfile later skips
                                // it.
                                if (ua.GetListQAs().Count == 0) //no questions
                                {
                                    UserAccountErrors uaError = new UserAccountErrors(AccountStatus.asError, AccountErrors.AE_WRONG_FORMAT);
                                    ua.GetListAccountErrors().Add(uaError);

                                    m_listUA.Add(ua);
                                }
                                else
                                {
                                    bool bFoundEmpty = false;

                                    foreach (UserQA uqa in ua.GetListQAs())
                                    {
                                        // Any question or answer that is blank after trimming
                                        // marks the whole account as a format error.
                                        if (uqa.GetStrQ().Length == 0 || uqa.GetStrA().Length == 0)
                                        {
                                            bFoundEmpty = true;
                                            break;
                                        }
                                    }

                                    if (bFoundEmpty)
                                    {
                                        UserAccountErrors uaError = new UserAccountErrors(AccountStatus.asError, AccountErrors.AE_WRONG_FORMAT);
                                        ua.GetListAccountErrors().Add(uaError);

                                        m_listUA.Add(ua);
                                    }
                                    else
                                    {
                                        // FindUserAccount only sees earlier lines, since this
                                        // account is not added yet. A case-insensitive repeat is
                                        // only a warning, so the account is still resolved and
                                        // saved.
                                        UserAccount uaFind = FindUserAccount(ua.GetStrName());

                                        if (uaFind != null) //found user with same name
                                        {
                                            UserAccountErrors uaError = new UserAccountErrors(AccountStatus.asWarning, AccountErrors.AE_DUPLICATE_USERNAME);
                                            ua.GetListAccountErrors().Add(uaError);
                                        }

                                        String strSID;
                                        try
                                        {
                                            strSID = Obj.GetSidByLogin(ua.GetStrName());
                                        }
                                        catch (Exception e)
                                        {
                                            UserAccountErrors uaError = null;
                                            // The upper-cased error text picks the error kind, and
                                            // unrecognised messages are kept verbatim for display.
                                            // The account is listed, and parsing moves on to the
                                            // next line.
                                            switch (e.Message.ToUpper())
                                            {
                                                case "STRADMRESTRICT":
                                                    uaError = new UserAccountErrors(AccountStatus.asError, AccountErrors.AE_ADM_RESTRICT);
                                                    break;

                                                case "STRCANTRESOLVENOMAPPING":
                                                    uaError = new UserAccountErrors(AccountStatus.asError, AccountErrors.AE_CANT_RESOLVE);
                                                    break;

                                                default:
                                                    uaError = new UserAccountErrors(AccountStatus.asError, AccountErrors.AE_SYSTEM);
                                                    uaError.SetSystemErrorMessage(e.Message);
                                                    break;
                                            }
                                            ua.GetListAccountErrors().Add(uaError);

                                            m_listUA.Add(ua);
                                            continue;
                                        }

                                        // An existing profile is only a warning here; SaveProfile
                                        // uses the overwrite checkbox to decide whether to replace
                                        // it. A failing check is also recorded only as a warning.
                                        try
                                        {
                                            bool bResult = Obj.IsSecretExist(strSID);
                                            if (bResult)
                                            {
                                                UserAccountErrors uaError = new UserAccountErrors(AccountStatus.asWarning, AccountErrors.AE_PROFILE_EXISTS);
                                                ua.GetListAccountErrors().Add(uaError);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            UserAccountErrors uaError = null;
                                            switch (e.Message.ToUpper())
                                            {
                                                default:
                                                    uaError = new UserAccountErrors(AccountStatus.asWarning, AccountErrors.AE_SYSTEM);
                                                    uaError.SetSystemErrorMessage(e.Message);
                                                    break;
                                            }
                                            ua.GetListAccountErrors().Add(uaError);
                                        }

                                        m_listUA.Add(ua);
                                    }
                                }
                            }
                        }
                    }
                    m_srAccountList.Close();
                    m_srAccountList = null;
                }

                // A binary file leaves the list empty, so the empty-file error applies to text
                // uploads only.
                if (m_listUA.Count == 0 && !m_bIsBinFile)
                {
                    m_eCommonError = CommonErrors.CE_FILE_IS_EMPTY;
                    return false;
                }


            }
            catch (Exception e)
            {
                // Closes the reader if parsing stopped after it was opened but before the normal
                // close above.
                if (m_srAccountList != null)
                {
                    m_srAccountList.Close();
                    m_srAccountList = null;
                }

                m_strCommonSystemMessage = e.Message;
                m_eCommonError = CommonErrors.CE_SYSTEM;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes secrets for each previewed account without an error entry; warnings do not block
        /// saving. Each SID is resolved again, and a secret is written only when none exists or
        /// overwrite is checked, so an existing profile without overwrite is neither counted nor
        /// listed. A failure on one account adds a fresh one-error copy to m_listUAnotImported and
        /// moves on. A failure outside the loop sets CE_SYSTEM and returns false.
        /// </summary>
        protected bool SaveProfile()
        {
            try
            {
                SecretManagerWrap Obj = new SecretManagerWrap();

                m_iSuccessIprotedAccounts = 0;
                m_listUAnotImported.Clear();

                foreach (UserAccount ua in m_listUA)
                {
                    try
                    {
                        if (ua.HasError()) { continue; }

                        String strSID = Obj.GetSidByLogin(ua.GetStrName());

                        bool bResult = Obj.IsSecretExist(strSID);
                        if (!bResult || cbOvewrite.Checked) //profile doesn't exists or user selected "overwrite"
                        {
                            String strQ = ua.GetStrQAr();
                            String strA = ua.GetStrAAr();
                            // The expire checkbox is passed as the final flag. The email is
                            // written in a separate call, and only when the file supplied one.
                            Obj.SetSecretPreloadAspNet(strSID, strQ, strA, cbExpire.Checked);
                            if (ua.GetStrEmail() != null)
                            {
                                Obj.SetVerEmail(strSID, ua.GetStrEmail());
                            }
                            m_iSuccessIprotedAccounts += 1;
                        }
                    }
                    catch (Exception e)
                    {
                        UserAccount newUA = new UserAccount(ua.GetStrName());
                        UserAccountErrors uaError = new UserAccountErrors(AccountStatus.asError, AccountErrors.AE_SYSTEM);
                        uaError.SetSystemErrorMessage(e.Message);
                        newUA.GetListAccountErrors().Add(uaError);

                        m_listUAnotImported.Add(newUA);
                    }
                }
            }
            catch (Exception e)
            {
                m_strCommonSystemMessage = e.Message;
                m_eCommonError = CommonErrors.CE_SYSTEM;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns 300 as soon as any account has warning or error status; otherwise it keeps the
        /// current width, 65 unless already changed.
        /// </summary>
        protected int GetStatusColWidth()
        {
            foreach (UserAccount ua in m_listUA)
            {
                if (ua.GetStatus() != AccountStatus.asOK)
                {
                    return 300; // non-OK Status length
                }
            }
            return m_iStatusColWidth;
        }

        /// <summary>
        /// Lower-cases both names and returns the first match in m_listUA, or null. With "Bob" and
        /// then "bob", the second finds the first.
        /// </summary>
        public UserAccount FindUserAccount(string strAccountName)
        {
            strAccountName = strAccountName.ToLower();
            foreach (UserAccount ua in m_listUA)
            {
                if (strAccountName.CompareTo(ua.GetStrName().ToLower()) == 0)
                {
                    return ua;
                }
            }
            return null;
        }


        /// <summary>
        /// Picks an encoding from the first bytes: EF BB BF gives UTF-8, FF FE gives UTF-16
        /// little-endian (Encoding.Unicode), and anything else or a non-seekable stream gives
        /// Encoding.Default. Up to four bytes are read and the position is not restored, so a
        /// caller must rewind before reading text.
        /// </summary>
        protected Encoding DetectEncoding(Stream st)
        {
            Encoding encResult = Encoding.Default;

            if (st.CanSeek)
            {
                byte[] bom = new byte[4];
                st.Read(bom, 0, bom.Length);
                if (bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
                {
                    encResult = Encoding.UTF8;
                }
                if (bom[0] == 0xFF && bom[1] == 0xFE)
                {
                    encResult = Encoding.Unicode;
                }
            }

            return encResult;
        }

        /// <summary>
        /// Builds the upload screen: format instructions and an example go into the caption table.
        /// The main table then gets one message row: the common error in red if one was set during
        /// this request, otherwise the load prompt.
        /// </summary>
        protected void FillForm()
        {
            System.Web.UI.WebControls.Table captionTable = CaptionTable;
            if (captionTable is null)
                return;

            captionTable.BorderStyle = BorderStyle.None;

            System.Web.UI.WebControls.TableRow row;
            System.Web.UI.WebControls.TableCell cell;

            row = new System.Web.UI.WebControls.TableRow();
            cell = new System.Web.UI.WebControls.TableCell();
            cell.HorizontalAlign = HorizontalAlign.Center;
            cell.Text = ProfilePreload.Properties.Resources.IDS_FILE_FORMAT_MSG;
            cell.BorderStyle = BorderStyle.None;
            cell.CssClass = "body_text";
            row.Cells.Add(cell);
            captionTable.Rows.Add(row);

            row = new System.Web.UI.WebControls.TableRow();
            cell = new System.Web.UI.WebControls.TableCell();
            cell.HorizontalAlign = HorizontalAlign.Left;
            cell.Text = ProfilePreload.Properties.Resources.IDS_FILE_ROMAT_EXAMPLE;
            cell.BorderStyle = BorderStyle.None;
            cell.CssClass = "body_text";
            row.Cells.Add(cell);
            captionTable.Rows.Add(row);

            System.Web.UI.WebControls.Table mainTable = MainTable;
            if (mainTable is null)
                return;

            mainTable.BorderStyle = BorderStyle.None;
            row = new System.Web.UI.WebControls.TableRow();
            ChooseFile.Text = "Choose the file to import user accounts from:";

            cell = new System.Web.UI.WebControls.TableCell();
            if (m_eCommonError != CommonErrors.CE_NOERROR)
            {
                cell.ForeColor = m_ErrorColor;
                cell.Text = GetCommonError(m_eCommonError);
            }
            else
            {
                cell.Text = ProfilePreload.Properties.Resources.IDS_LOAD_ACCLIST_MSG;
            }

            cell.BorderStyle = BorderStyle.None;
            cell.CssClass = "body_text";
            row.Cells.Add(cell);
            mainTable.Rows.Add(row);
        }

        /// <summary>
        /// Static, reading the static message field. CE_SYSTEM returns the stored exception message
        /// HTML-encoded, and any value not listed falls back to the unknown-error text.
        /// </summary>
        public static String GetCommonError(CommonErrors eError)
        {
            switch (eError)
            {
                case CommonErrors.CE_NOERROR:
                    return ProfilePreload.Properties.Resources.IDS_NOERROR;

                case CommonErrors.CE_FILE_NOT_UNICODE:
                    {
                        return ProfilePreload.Properties.Resources.IDS_FILE_NOT_UNICODE;
                    }
                case CommonErrors.CE_FILE_IS_EMPTY:
                    {
                        return ProfilePreload.Properties.Resources.IDS_FILE_IS_EMPTY;
                    }
                case CommonErrors.CE_SYSTEM:
                    {
                        return System.Web.HttpUtility.HtmlEncode(m_strCommonSystemMessage);
                    }
            }
            return ProfilePreload.Properties.Resources.IDS_UNKNOWN_ERROR;
        }

        /// <summary>
        /// Counts accounts by status and adds a table row only for warning and error accounts, so
        /// OK accounts appear only in the OK total. The header row goes into the separate
        /// CaptionTable after the rows are built.
        /// </summary>
        protected bool FillTable()
        {
            int iOkCount = 0;
            int iWarningCount = 0;
            int iErrorCount = 0;

            foreach (UserAccount ua in m_listUA)
            {
                if (ua.GetStatus() == AccountStatus.asOK)
                {
                    iOkCount++;
                }
                else
                {
                    if (ua.GetStatus() == AccountStatus.asWarning)
                    {
                        iWarningCount++;
                    }

                    if (ua.GetStatus() == AccountStatus.asError)
                    {
                        iErrorCount++;
                    }

                    FillRow(ua);
                }
            }

            FillCaptionTable();

            StatOK.Visible = true;
            StatOK.ForeColor = m_OkColor;
            StatOK.Text = ProfilePreload.Properties.Resources.IDS_OK + ": " + iOkCount.ToString();

            ProfPrelRes.Visible = true;
            ProfPrelRes.Text = "Batch enrollment results preview:";
            MainTableDescr.Visible = true;
            MainTableDescr.Text = "The following errors occured during batch accounts imports:";

            StatWarning.Visible = true;
            StatWarning.Text = ProfilePreload.Properties.Resources.IDS_WARNINGS + ": " + iWarningCount.ToString();
            StatError.Visible = true;
            StatError.ForeColor = m_ErrorColor;
            StatError.Text = ProfilePreload.Properties.Resources.IDS_ERRORS + ": " + iErrorCount.ToString();

            AccountFile.Visible = false;
            ChooseFile.Visible = false;

            return true;
        }

        /// <summary>
        /// Header row for the preview. Its status width matches the rows because both read
        /// m_iStatusColWidth.
        /// </summary>
        protected bool FillCaptionTable()
        {
            System.Web.UI.WebControls.Table captionTable2 = CaptionTable;
            if (CaptionTable is null)
                return false;

            System.Web.UI.WebControls.TableRow row = new System.Web.UI.WebControls.TableRow();

            System.Web.UI.WebControls.TableCell cell = new System.Web.UI.WebControls.TableCell();
            cell.Text = ProfilePreload.Properties.Resources.IDS_ACC_NAME;
            DecorateCaptionCell(cell);
            row.Cells.Add(cell);

            cell = new System.Web.UI.WebControls.TableCell();
            cell.Text = ProfilePreload.Properties.Resources.IDS_STATUS;
            cell.Width = m_iStatusColWidth;
            DecorateCaptionCell(cell);
            row.Cells.Add(cell);

            captionTable2.Rows.Add(row);

            return true;
        }

        /// <summary>
        /// The account name is HTML-encoded, while the status text from GetStrStatus is inserted as
        /// it is.
        /// </summary>
        protected bool FillRow(UserAccount ua)
        {
            if (ua is null)
                return false;

            System.Web.UI.WebControls.Table mainTable2 = MainTable;
            if (mainTable2 is null)
                return false;

            System.Web.UI.WebControls.TableRow row = new System.Web.UI.WebControls.TableRow();

            System.Web.UI.WebControls.TableCell accountCell = new System.Web.UI.WebControls.TableCell();
            accountCell.Text = System.Web.HttpUtility.HtmlEncode(ua.GetStrName());
            DecorateAccountCell(accountCell);
            row.Cells.Add(accountCell);

            System.Web.UI.WebControls.TableCell statusCell = new System.Web.UI.WebControls.TableCell();
            statusCell.Text = ua.GetStrStatus();
            statusCell.Width = m_iStatusColWidth;

            DecorateStatusCell(statusCell, ua);
            row.Cells.Add(statusCell);

            mainTable2.Rows.Add(row);

            return true;
        }

        protected bool DecorateAccountCell(System.Web.UI.WebControls.TableCell AccountCell)
        {
            if (AccountCell is null)
                return false;

            AccountCell.BorderStyle = BorderStyle.Solid;
            AccountCell.BorderWidth = 1;
            AccountCell.BorderColor = m_TableBorderColor;
            AccountCell.CssClass = "body_text";

            return true;
        }

        /// <summary>
        /// Colours the status text by account status: OK is green, error is red, and warning keeps
        /// the default colour.
        /// </summary>
        protected bool DecorateStatusCell(System.Web.UI.WebControls.TableCell StatusCell, UserAccount ua)
        {
            if (StatusCell is null)
                return false;

            if (ua is null)
                return false;

            StatusCell.BorderStyle = BorderStyle.Solid;
            StatusCell.BorderWidth = 1;
            StatusCell.BorderColor = m_TableBorderColor;
            StatusCell.CssClass = "body_text";

            switch (ua.GetStatus())
            {
                case AccountStatus.asOK:
                    StatusCell.ForeColor = m_OkColor;
                    break;

                case AccountStatus.asError:
                    StatusCell.ForeColor = m_ErrorColor;
                    break;

                case AccountStatus.asWarning:
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Gives the cell the shared solid grey border only, without the body_text class.
        /// </summary>
        protected bool DecorateOverWriteCell(System.Web.UI.WebControls.TableCell OverWriteCell)
        {
            if (OverWriteCell is null)
                return false;

            OverWriteCell.BorderStyle = BorderStyle.Solid;
            OverWriteCell.BorderWidth = 1;
            OverWriteCell.BorderColor = m_TableBorderColor;

            return true;
        }
        /// <summary>
        /// Same border-only styling as DecorateOverWriteCell.
        /// </summary>
        protected bool DecorateExpireCell(System.Web.UI.WebControls.TableCell ExpireCell)
        {
            if (ExpireCell is null)
                return false;

            ExpireCell.BorderStyle = BorderStyle.Solid;
            ExpireCell.BorderWidth = 1;
            ExpireCell.BorderColor = m_TableBorderColor;

            return true;
        }

        /// <summary>
        /// Header cells get the same border and body_text class as account cells.
        /// </summary>
        protected bool DecorateCaptionCell(System.Web.UI.WebControls.TableCell CaptionCell)
        {
            if (CaptionCell is null)
                return false;

            CaptionCell.BorderStyle = BorderStyle.Solid;
            CaptionCell.BorderWidth = 1;
            CaptionCell.BorderColor = m_TableBorderColor;
            CaptionCell.CssClass = "body_text";

            return true;
        }

        /// <summary>
        /// Summary and error message cells get the same border and body_text class.
        /// </summary>
        protected bool DecorateMessageCell(System.Web.UI.WebControls.TableCell MessageCell)
        {
            if (MessageCell is null)
                return false;

            MessageCell.BorderStyle = BorderStyle.Solid;
            MessageCell.BorderWidth = 1;
            MessageCell.BorderColor = m_TableBorderColor;
            MessageCell.CssClass = "body_text";

            return true;
        }

    }

}
