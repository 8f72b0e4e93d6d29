/*
 * Shows a fixed-size about dialog that fills its product name, version, logo, license state and
 * support contacts from the static About class and the license helper it holds. The constructor
 * builds the controls and writes the license summary into a read-only rich text box through
 * FillInfo. It then uses SetStateGUI to show or hide the license and ordering controls by product
 * type. Buttons and links open the order or product pages with the system handler, rerun the
 * license dialog, save the automatic update choice or run an update check at once.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace PrivaLio
{
    public class AboutForm : Form
    {
        #region ctor
        /// <summary>
        /// Lazy cache from product type to its display text; it stays null until
        /// GetProductTypesAsString first runs.
        /// </summary>
        private Dictionary<ProductType, string> productTypesAsString;

        public AboutForm()
        {
            // InitializeComponent must run first, because every control used below is null until
            // it creates them. FillInfo runs before SetStateGUI, whose Free branch moves labels to
            // mmoLicense.Top.
            InitializeComponent();
            this.Text = About.title;
            this.lblProductNameAndVersion.Text = About.title + " " + About.version;
            this.label_AboutText.Text = About.productCode;
            this.pictureBox_Logo.Image = About.iconImage;
            // The license link shows the order page address, and mmoLicense_LinkClicked opens
            // whatever this text holds.
            this.mmoLicense.Text = About.urlOrderPage;
            FillInfo();
            SetStateGUI(About.licenseProductType);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Initializing Methods
        /// <summary>
        /// Creates, places and wires all controls. The rich text box opens clicked links and
        /// ignores any failure to do so. The mmoProduct link opens About.urlOrderPage and shows an
        /// error box if that fails.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.ID_CHECK_UPDATE = new System.Windows.Forms.CheckBox();
            this.ID_CHECK_NOW = new System.Windows.Forms.Button();
            this.visitMoreProductsLabel = new System.Windows.Forms.Label();
            this.mmoProduct = new System.Windows.Forms.LinkLabel();
            this.lblProductNameAndVersion = new System.Windows.Forms.Label();
            this.btnChangeLicense = new System.Windows.Forms.Button();
            this.mmoLicense = new System.Windows.Forms.LinkLabel();
            this.pictureBox_Logo = new System.Windows.Forms.PictureBox();
            this.label_AboutText = new System.Windows.Forms.Label();
            this.btnOrder = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.webLinkEvaluationVersion = new System.Windows.Forms.LinkLabel();
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Logo)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.richTextBox1);
            this.groupBox.Controls.Add(this.ID_CHECK_UPDATE);
            this.groupBox.Controls.Add(this.ID_CHECK_NOW);
            this.groupBox.Controls.Add(this.visitMoreProductsLabel);
            this.groupBox.Controls.Add(this.mmoProduct);
            this.groupBox.Controls.Add(this.lblProductNameAndVersion);
            this.groupBox.Controls.Add(this.btnChangeLicense);
            this.groupBox.Controls.Add(this.mmoLicense);
            this.groupBox.Controls.Add(this.pictureBox_Logo);
            this.groupBox.Controls.Add(this.label_AboutText);
            this.groupBox.Location = new System.Drawing.Point(10, 7);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(366, 278);
            this.groupBox.TabIndex = 0;
            this.groupBox.TabStop = false;
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox1.Location = new System.Drawing.Point(10, 63);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextBox1.Size = new System.Drawing.Size(347, 134);
            this.richTextBox1.TabIndex = 2;
            this.richTextBox1.TabStop = false;
            this.richTextBox1.Text = "";
            this.richTextBox1.WordWrap = false;
            this.richTextBox1.LinkClicked += new LinkClickedEventHandler(
                delegate(object o, LinkClickedEventArgs e)
                {
                    try
                    {
                        Process.Start(e.LinkText);
                    }
                    catch { }
                });

            // 
            // ID_CHECK_UPDATE
            // 
            this.ID_CHECK_UPDATE.AutoSize = true;
            this.ID_CHECK_UPDATE.Location = new System.Drawing.Point(10, 247);
            this.ID_CHECK_UPDATE.Name = "ID_CHECK_UPDATE";
            this.ID_CHECK_UPDATE.Size = new System.Drawing.Size(177, 17);
            this.ID_CHECK_UPDATE.TabIndex = 5;
            this.ID_CHECK_UPDATE.Text = "Automatically Check for Updates";
            this.ID_CHECK_UPDATE.UseVisualStyleBackColor = true;
            // 
            // ID_CHECK_NOW
            // 
            this.ID_CHECK_NOW.Location = new System.Drawing.Point(209, 243);
            this.ID_CHECK_NOW.Name = "ID_CHECK_NOW";
            this.ID_CHECK_NOW.Size = new System.Drawing.Size(75, 23);
            this.ID_CHECK_NOW.TabIndex = 6;
            this.ID_CHECK_NOW.Text = "&Check Now";
            this.ID_CHECK_NOW.UseVisualStyleBackColor = true;
            this.ID_CHECK_NOW.Click += new System.EventHandler(this.ID_CHECK_NOW_Click);
            // 
            // visitMoreProductsLabel
            // 
            this.visitMoreProductsLabel.AutoSize = true;
            this.visitMoreProductsLabel.Location = new System.Drawing.Point(73, 200);
            this.visitMoreProductsLabel.Name = "visitMoreProductsLabel";
            this.visitMoreProductsLabel.Size = new System.Drawing.Size(202, 13);
            this.visitMoreProductsLabel.TabIndex = 2;
            this.visitMoreProductsLabel.Text = "To see our other software products, visit";
            // 
            // mmoProduct
            // 
            this.mmoProduct.AutoSize = true;
            this.mmoProduct.Location = new System.Drawing.Point(276, 200);
            this.mmoProduct.Name = "mmoProduct";
            this.mmoProduct.Size = new System.Drawing.Size(81, 13);
            this.mmoProduct.TabIndex = 3;
            this.mmoProduct.TabStop = true;
            this.mmoProduct.Text = "ellavan.com/go";
            this.mmoProduct.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(
                delegate(object sender, LinkLabelLinkClickedEventArgs e)
                {
                    try
                    {
                        this.mmoProduct.LinkVisited = true;
                        Process.Start(About.urlOrderPage);
                    }
                    catch (Exception ex)
                    {
                       MessageBox.Show(UiResources.GetText3(), About.title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                });
            // 
            // lblProductNameAndVersion
            // 
            this.lblProductNameAndVersion.Location = new System.Drawing.Point(69, 43);
            this.lblProductNameAndVersion.Name = "lblProductNameAndVersion";
            this.lblProductNameAndVersion.Size = new System.Drawing.Size(288, 18);
            this.lblProductNameAndVersion.TabIndex = 1;
            this.lblProductNameAndVersion.Tag = "";
            this.lblProductNameAndVersion.Text = "label1";
            // 
            // btnChangeLicense
            // 
            this.btnChangeLicense.Location = new System.Drawing.Point(10, 216);
            this.btnChangeLicense.Name = "btnChangeLicense";
            this.btnChangeLicense.Size = new System.Drawing.Size(103, 23);
            this.btnChangeLicense.TabIndex = 1;
            this.btnChangeLicense.Text = "Change License";
            this.btnChangeLicense.UseVisualStyleBackColor = true;
            this.btnChangeLicense.Click += new System.EventHandler(this.btnChangeLicense_Click);
            // 
            // mmoLicense
            // 
            this.mmoLicense.Location = new System.Drawing.Point(116, 212);
            this.mmoLicense.Name = "mmoLicense";
            this.mmoLicense.Size = new System.Drawing.Size(241, 18);
            this.mmoLicense.TabIndex = 4;
            this.mmoLicense.TabStop = true;
            this.mmoLicense.Text = "mmoLicense";
            this.mmoLicense.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mmoLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mmoLicense_LinkClicked);
            // 
            // pictureBoxLogo
            // 
            this.pictureBox_Logo.Location = new System.Drawing.Point(10, 17);
            this.pictureBox_Logo.Name = "pictureBoxLogo";
            this.pictureBox_Logo.Size = new System.Drawing.Size(40, 40);
            this.pictureBox_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Logo.TabIndex = 2;
            this.pictureBox_Logo.TabStop = false;
            // 
            // label3
            // 
            this.label_AboutText.Location = new System.Drawing.Point(69, 15);
            this.label_AboutText.Name = "label3";
            this.label_AboutText.Size = new System.Drawing.Size(288, 28);
            this.label_AboutText.TabIndex = 0;
            this.label_AboutText.Tag = "";
            this.label_AboutText.Text = "label3";
            // 
            // btnOrder
            // 
            this.btnOrder.Location = new System.Drawing.Point(301, 293);
            this.btnOrder.Name = "btnOrder";
            this.btnOrder.Size = new System.Drawing.Size(75, 23);
            this.btnOrder.TabIndex = 9;
            this.btnOrder.Text = "Order";
            this.btnOrder.UseVisualStyleBackColor = true;
            this.btnOrder.Click += new System.EventHandler(this.btnBuy_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(219, 293);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.ID_OK_Click);
            // 
            // webLinkEvaluationVersion
            // 
            this.webLinkEvaluationVersion.AutoSize = true;
            this.webLinkEvaluationVersion.Location = new System.Drawing.Point(12, 298);
            this.webLinkEvaluationVersion.Name = "webLinkEvaluationVersion";
            this.webLinkEvaluationVersion.Size = new System.Drawing.Size(182, 13);
            this.webLinkEvaluationVersion.TabIndex = 7;
            this.webLinkEvaluationVersion.TabStop = true;
            this.webLinkEvaluationVersion.Text = "More free IT administration solutions";
            this.webLinkEvaluationVersion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.webLink_LinkClicked);
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(387, 325);
            this.Controls.Add(this.webLinkEvaluationVersion);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnOrder);
            this.Controls.Add(this.groupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AboutForm";
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Logo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Helper-Private methods
        /// <summary>
        /// Fills the cache on the first call with three entries: Free, Commercial and Enterprise.
        /// The field is assigned before the Add calls, so their nested calls find it non-null and
        /// return the same dictionary instead of recursing again. Later calls skip the block, so no
        /// key is added twice.
        /// </summary>
        private Dictionary<ProductType, string> GetProductTypesAsString()
        {
            if (productTypesAsString == null)
            {
                productTypesAsString = new Dictionary<ProductType, string>();
                GetProductTypesAsString().Add(ProductType.Free, MessageResources.GetFourthText());
                GetProductTypesAsString().Add(ProductType.Commercial, MessageResources.GetFirstText());
                GetProductTypesAsString().Add(ProductType.Enterprise, MessageResources.GetThirdText());
            }
            return productTypesAsString;
        }

        /// <summary>
        /// Returns an empty string for any type outside the three cached keys, so the license line
        /// then ends right after its label.
        /// </summary>
        private string GetProductTypeAsString(ProductType type)
        {
            if (GetProductTypesAsString().ContainsKey(type))
                return GetProductTypesAsString()[type];

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the rich text box from scratch, indenting lines by four spaces. It writes a
        /// heading and the product type line. For Commercial and Enterprise only, it adds status,
        /// expiry, support and days-or-count lines. The support contacts come last.
        /// </summary>
        private void FillInfo()
        {
            string s1 = "";
            DateTime d1;

            s1 = new string(' ', 4);
            this.richTextBox1.Text = "";
            richTextBox1.Text += MessageResources.GetSeventhText() + "\n";
            this.richTextBox1.Text += s1 + MessageResources.GetEighthText() + this.GetProductTypeAsString(About.licenseProductType) + "\n";
            if (About.licenseProductType == ProductType.Commercial || About.licenseProductType == ProductType.Enterprise)
            {
                // A time-limited license prints fixed status text and the expiry date from the
                // license helper instead of the raw status name.
                if (About.licenseProductStatus == ProductStatus.TimeLimited)
                {
                    richTextBox1.Text += s1 + MessageResources.GetNinthText() + MessageResources.GetTwelfthText() + "\n";
                    d1 = About.licenseHelperInfo.licenseExpired;
                    richTextBox1.Text += s1 + MessageResources.GetSixthText() + d1.ToShortDateString() + "\n";
                }
                else
                    richTextBox1.Text += s1 + MessageResources.GetNinthText() + About.licenseProductStatus + "\n";
                // Support expiry is shown only for non-evaluation licenses in the new format.
                if (About.licenseProductStatus != ProductStatus.Evaluation && About.licenseHelperInfo.bIsNewFormat)
                {
                    richTextBox1.Text += s1 + MessageResources.GetTenthText() + About.licenseHelperInfo.licenseSupportExpired.ToShortDateString() + "\n";
                }
                // Evaluation shows the remaining days; every other status shows the license count.
                if (About.licenseProductStatus == ProductStatus.Evaluation)
                    richTextBox1.Text += s1 + MessageResources.GetSecondText() + About.leftDays + "\n";
                else
                    richTextBox1.Text += s1 + MessageResources.GetFifthText() + About.licenseCount + "\n";
            }
            richTextBox1.Text += "\n";
            richTextBox1.Text += MessageResources.GetEleventhText();

            foreach (TechSupport item in About.listTechSupport)
            {
                richTextBox1.Text += "\n" + s1 + item.ToString();
            }

            // Picks scroll bars by comparing the text's preferred size with the box, which is 347
            // by 134. For example, a preferred size of 400 by 100 exceeds only the width and
            // yields Horizontal. If neither dimension exceeds, the designer's None stays.
            System.Drawing.Size s = this.richTextBox1.GetPreferredSize(new System.Drawing.Size());
            int x = s.Width;
            int z = this.richTextBox1.GetPreferredSize(new System.Drawing.Size()).Height;
            if ((this.richTextBox1.Width < x) && (richTextBox1.Height < z))
            { this.richTextBox1.ScrollBars = RichTextBoxScrollBars.Both; }
            else 
                if (this.richTextBox1.Width < x)
                { this.richTextBox1.ScrollBars = RichTextBoxScrollBars.Horizontal; }
                else
                    if (this.richTextBox1.Height < z)
                    {
                        this.richTextBox1.ScrollBars = RichTextBoxScrollBars.Vertical;
                    }
        }

        /// <summary>
        /// Free hides license change, ordering and the license link, moves OK to Order's left edge
        /// and lifts the product hint and link to the license row. Those two are shown only when
        /// About.bShowThisFullVersionAvailable is true. Every other type shows the license controls
        /// and hides the free-version links.
        /// </summary>
        private void SetStateGUI(ProductType type)
        {
            switch (type)
            {
                case ProductType.Free:
                    {
                        btnChangeLicense.Visible = false;
                        btnOrder.Visible = false;
                        btnOk.Left = btnOrder.Left;
                        mmoLicense.Visible = false;
                        webLinkEvaluationVersion.Visible = true;
                        visitMoreProductsLabel.Top = mmoLicense.Top;
                        mmoProduct.Top = mmoLicense.Top;
                        visitMoreProductsLabel.Visible = About.bShowThisFullVersionAvailable;
                        mmoProduct.Visible = About.bShowThisFullVersionAvailable;
                        break;
                    }
                default:
                    {
                        btnChangeLicense.Visible = true;
                        btnOrder.Visible = true;
                        mmoLicense.Visible = true;
                        webLinkEvaluationVersion.Visible = false;
                        visitMoreProductsLabel.Visible = false;
                        mmoProduct.Visible = false;
                        break;
                    }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Snapshots the evaluation state, name, count and code, runs ChangeLicense2(true), then
        /// compares. If any of the four differ, it warns and closes the dialog. Nothing happens
        /// when the license helper is null.
        /// </summary>
        private void btnChangeLicense_Click(object sender, EventArgs e)
        {
            if (About.licenseHelperInfo == null)
                return;
           
            LicenseHelper helper = About.licenseHelperInfo;

            bool bEval = helper.IsEval();
            string sName = helper.licenseName;
            string sCount = helper.licenseCount;
            string sCode = helper.licenseCode;

            helper.ChangeLicense2(true);

            if (bEval != helper.IsEval() || sName != helper.licenseName || sCount != helper.licenseCount || sCode != helper.licenseCode)
            {
                MessageBox.Show(UiResources.GetText6(), About.title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.Close();
            }
        }

        private void ID_OK_Click(object sender, EventArgs e)
        {
            // The update choice is saved only while the checkbox is visible.
            if (this.ID_CHECK_UPDATE.Visible)
                Updater.SetCheckUpdate(About.licenseHelperInfo.productreg, ID_CHECK_UPDATE.Checked);
            this.Close();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            // Clearing TopMost lets the launched browser window come in front of this dialog.
            this.TopMost = false;
            try
            {
                Process.Start(About.urlOrderPage);
            }
            catch(Exception ex)
            {
                MessageBox.Show(UiResources.GetText3(), About.title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
       
        private void mmoLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.TopMost = false;
            try
            {
                mmoLicense.LinkVisited = true;
                // Opens the link's own text, which the constructor sets to About.urlOrderPage.
                Process.Start(mmoLicense.Text);
                
            }
            catch (Exception exc)
            {
                MessageBox.Show(UiResources.GetText4(), About.title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void webLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.webLinkEvaluationVersion.LinkVisited = true;
                Process.Start(About.urlMoreProducts);
            }
            catch (Exception exc)
            {
                MessageBox.Show(UiResources.GetText4(), About.title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the updater's settings editor with this product's code, version and title.
        /// </summary>
        private void checkUpdatesButton_Click(object sender, EventArgs e)
        {
            Updater updater = new Updater();
            updater.EditUpdateSettings(About.productCode, About.version, About.title);
        }
       

        private void ID_CHECK_NOW_Click(object sender, EventArgs e)
        {
            // The button is disabled and a wait cursor shown for the duration of the check; both
            // are restored at the end.
            this.ID_CHECK_NOW.Enabled = false;
            Cursor cursor;
            cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            Updater updater = new Updater(true, this);
            updater.IgnoreNeverRemind = true;
            // Support counts as expired only when the license has a support expiry and that date
            // has passed.
            if (About.licenseHelperInfo.bIsSupportExpire && DateTime.Now > About.licenseHelperInfo.licenseSupportExpired)
            {
                updater.IsSupportExpired = true;
            }
            // Fetches update info with the product registration before CheckUpdates runs with the
            // same registration and version.
            updater.GetUpdateInfo(About.productCode, About.version, this, About.licenseHelperInfo.productreg);
            updater.CheckUpdates(About.licenseHelperInfo.productreg, About.version, true, true, About.title);
            Cursor.Current = cursor;

            this.ID_CHECK_NOW.Enabled = true;
        }
        #endregion
        #endregion

        
        #region Overridden Methods
        /// <summary>
        /// A WParam of 27 closes the form. Any other value is passed to the base handler, as is a
        /// failure to read WParam, such as the overflow ToInt32 raises for a value beyond 32 bits.
        /// The close path also falls through to the base call.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                if (((IntPtr)msg.WParam).ToInt32() == 27) this.Close();
                else return base.ProcessCmdKey(ref msg, keyData);
            }
            catch
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion
        #region Fields
        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox;
        /// <summary>
        /// These buttons, the update checkbox and the check-now button are public, so code outside
        /// the form can reach them.
        /// </summary>
        public System.Windows.Forms.Button btnChangeLicense;
        public System.Windows.Forms.Button btnOrder;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.LinkLabel mmoLicense;
        private System.Windows.Forms.PictureBox pictureBox_Logo;
        private System.Windows.Forms.Label label_AboutText;
        private System.Windows.Forms.Label lblProductNameAndVersion;
        private System.Windows.Forms.Label visitMoreProductsLabel;
        private System.Windows.Forms.LinkLabel mmoProduct;
        private System.Windows.Forms.LinkLabel webLinkEvaluationVersion;
        public CheckBox ID_CHECK_UPDATE;
        public Button ID_CHECK_NOW;
        #endregion
        private RichTextBox richTextBox1;
    }
}
