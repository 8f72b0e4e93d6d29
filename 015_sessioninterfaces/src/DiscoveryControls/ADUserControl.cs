/*
 * Edits one Active Directory computer source (domain, site or OU). Initialize binds an ADSource
 * and a list of names already in use, and fills the name box and computer-type checkboxes from
 * that source. Browse opens a picker chosen by the source's concrete type, and the picked path is
 * turned into a canonical name before it goes into the text box. ValidateSource checks the entries
 * and reports the first problem in a message box, and Source writes the entries back into the
 * bound object. Initialize must run before Source or ValidateSource, since both read the fields it
 * sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.Windows.Forms;
using PrivaLio;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    // ReSharper disable once UnusedMember.Global
    public class ADUserControl : UserControl, ISharedObjectSourceUserControl
    {
        #region Variables
        private const int DSBI_EXPANDONOPEN = 0x00040000;
        private const int DSBI_ENTIREDIRECTORY = 0x00090000;
        private const int DSBI_RETURNOBJECTCLASS = 0x01000000;

        private IContainer components = null;

        private Label lbName;
        private CheckBox cbDCs;
        private CheckBox cbMS;
        private CheckBox cbWS;
        private TextBox tbName;
        private Button btnBrowse;
        private Label lbHint;

        private string _errorMessageCaption = "Error";
        private ADSource _source;
        /// <summary>
        /// Names already in use. ValidateSource compares the trimmed, lower-cased entry against
        /// this list, so a match is found only for names stored in that same form.
        /// </summary>
        private List<string> _disallowedNames;
        #endregion

        #region Constructor
        public ADUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.lbName = new System.Windows.Forms.Label();
            this.cbDCs = new System.Windows.Forms.CheckBox();
            this.cbMS = new System.Windows.Forms.CheckBox();
            this.cbWS = new System.Windows.Forms.CheckBox();
            this.tbName = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lbHint = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(3, 6);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(75, 13);
            this.lbName.TabIndex = 0;
            this.lbName.Text = "Domain Name:";
            // 
            // cbDCs
            // 
            this.cbDCs.AutoSize = true;
            this.cbDCs.Location = new System.Drawing.Point(6, 52);
            this.cbDCs.Name = "cbDCs";
            this.cbDCs.Size = new System.Drawing.Size(113, 17);
            this.cbDCs.TabIndex = 3;
            this.cbDCs.Text = "Domain Controllers";
            this.cbDCs.UseVisualStyleBackColor = true;
            // 
            // cbMS
            // 
            this.cbMS.AutoSize = true;
            this.cbMS.Location = new System.Drawing.Point(125, 52);
            this.cbMS.Name = "cbMS";
            this.cbMS.Size = new System.Drawing.Size(101, 17);
            this.cbMS.TabIndex = 4;
            this.cbMS.Text = "Member Servers";
            this.cbMS.UseVisualStyleBackColor = true;
            // 
            // cbWS
            // 
            this.cbWS.AutoSize = true;
            this.cbWS.Location = new System.Drawing.Point(232, 52);
            this.cbWS.Name = "cbWS";
            this.cbWS.Size = new System.Drawing.Size(88, 17);
            this.cbWS.TabIndex = 5;
            this.cbWS.Text = "Workstations";
            this.cbWS.UseVisualStyleBackColor = true;
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(103, 3);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(212, 20);
            this.tbName.TabIndex = 1;
            // 
            // btnBrowse
            // 
            this.btnBrowse.AutoSize = true;
            this.btnBrowse.Location = new System.Drawing.Point(324, 2);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lbHint
            // 
            this.lbHint.AutoSize = true;
            this.lbHint.Location = new System.Drawing.Point(3, 29);
            this.lbHint.Name = "lbHint";
            this.lbHint.Size = new System.Drawing.Size(26, 13);
            this.lbHint.TabIndex = 6;
            this.lbHint.Text = "Hint";
            // 
            // ADUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbHint);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.cbDCs);
            this.Controls.Add(this.cbMS);
            this.Controls.Add(this.cbWS);
            this.Controls.Add(this.tbName);
            this.Name = "ADUserControl";
            this.Size = new System.Drawing.Size(402, 72);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #endregion

        public void Initialize(ADSource source, List<string> disallowedNames)
        {
            _source = source;

            _disallowedNames = disallowedNames;

            // The label takes the source's type name; for example, a SourceTypeName of Domain
            // shows "Domain Name: ".
            lbName.Text = source.SourceTypeName + @" Name: ";
            tbName.Text = source.Name;
            cbDCs.Checked = ComputerTypeHelper.IsSet(source.ComputerType, ComputerType.DomainControllers);
            cbMS.Checked = ComputerTypeHelper.IsSet(source.ComputerType, ComputerType.MemberServers);
            cbWS.Checked = ComputerTypeHelper.IsSet(source.ComputerType, ComputerType.Workstations);

            // Only these three source types get a hint; any other ADSource subtype keeps the
            // designer's placeholder text.
            if (source is ADDomainSource)
            {
                lbHint.Text = @"* Type the DNS name of the Active Directory domain whose computers you want to scan.";
            }
            else if (source is ADSiteSource)
            {
                // Sites are fixed to domain controllers: the boxes are set and then disabled so
                // the user can't change them, which keeps Source reporting only DomainControllers
                // for a site.
                cbDCs.Checked = true;
                cbMS.Checked = cbWS.Checked = false;
                cbDCs.Enabled = cbMS.Enabled = cbWS.Enabled = false;
                lbHint.Text = @"* Only Domain Controllers will be added for Active Directory sites.";
            }
            else if (source is OUSource)
            {
                lbHint.Text = @"* Type the distinguished name of the OU whose objects you want to scan.";
            }
        }

        public void ClearTxtBox()
        {
            tbName.Clear();
        }

        public string ErrorMessageCaption
        {
            get { return _errorMessageCaption; }
            set { _errorMessageCaption = value; }
        }

        /// <summary>
        /// Rebuilds the flag value from the three checkboxes; for example, Domain Controllers and
        /// Workstations checked gives DomainControllers | Workstations. It stores that value and
        /// the trimmed name into the same _source object it returns, so the caller's ADSource
        /// instance is changed in place.
        /// </summary>
        public SharedObjectSource Source
        {
            get
            {
                var type = ComputerType.None;
                type |= cbDCs.Checked ? ComputerType.DomainControllers : ComputerType.None;
                type |= cbMS.Checked ? ComputerType.MemberServers : ComputerType.None;
                type |= cbWS.Checked ? ComputerType.Workstations : ComputerType.None;
                _source.ComputerType = type;
                _source.Name = tbName.Text.Trim();
                return _source;
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, each with its own message: empty
        /// name, no computer type checked, then a name already in the disallowed list. The
        /// emptiness test uses the untrimmed text.
        /// </summary>
        public bool ValidateSource()
        {
            if (String.IsNullOrEmpty(tbName.Text))
            {
                ShowErrorMsg(String.Format("You must specify the name of the {0} and select at least one object type.", _source.SourceTypeName));
                return false;
            }

            if (!cbDCs.Checked && !cbMS.Checked && !cbWS.Checked)
            {
                ShowErrorMsg("You must select at least one type of computers.");
                return false;
            }

            if (_disallowedNames.Contains(tbName.Text.Trim().ToLower()))
            {
                ShowErrorMsg(String.Format("This {0} has already been added.", _source.SourceTypeName));
                return false;
            }

            return true;
        }

        private void ShowErrorMsg(string msg)
        {
            // Uses a Stop icon with only an OK button; ErrorMessageCaption defaults to "Error" and
            // can be set by the host.
            MessageBox.Show(msg, ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        /// <summary>
        /// Nothing happens for a source of any other type.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (_source is ADDomainSource)
            {
                BrowseForDomain();
            }
            else if (_source is ADSiteSource)
            {
                BrowseForSite();
            }
            else if (_source is OUSource)
            {
                BrowseForOU();
            }
        }

        #region Browsie

        /// <summary>
        /// Shows the directory picker again and again until the user picks an object whose class is
        /// organizationalUnit or leaves the dialog; each retry adds the expand-on-open flag. The
        /// code treats a result of 1 as a completed selection, shows an error box for -1, and
        /// returns without touching the text box on any other result.
        /// </summary>
        void BrowseForOU()
        {
            var dsInfo = new DsBrowseForContainer.DSBrowseInfo();
            dsInfo.dlgOwner = Handle;
            dsInfo.caption = "Select an Organizational Unit";
            dsInfo.title = "You can only select \"Organizational Unit\" objects";
            dsInfo.flags = DSBI_RETURNOBJECTCLASS;
            dsInfo.flags |= DSBI_ENTIREDIRECTORY;

            var res = DsBrowseForContainer.ShowDialog(ref dsInfo, out string path);

            while (!dsInfo.objectClass.Equals("organizationalUnit") && res == 1)
            {
                MessageBox.Show(
                    this,
                    "You can only select \"Organizational Unit\" objects",
                    "Invalid selection",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);

                dsInfo.flags |= DSBI_EXPANDONOPEN;
                res = DsBrowseForContainer.ShowDialog(ref dsInfo, out path);
            }

            if (res == -1)
            {
                MessageBox.Show(
                    "Error",
                    "Invalid selection",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }

            if (res != 1)
            {
                return;
            }

            // If the canonical-name lookup yields nothing, the text box keeps its previous value.
            if (!String.IsNullOrEmpty(path))
            {
                var convertedPath = ConvertDnToEx(path);

                if (!String.IsNullOrEmpty(convertedPath))
                {
                    tbName.Text = convertedPath;
                }
            }
        }

        /// <summary>
        /// Same loop as BrowseForOU, but accepts only domainDNS objects.
        /// </summary>
        void BrowseForDomain()
        {
            var dsInfo = new DsBrowseForContainer.DSBrowseInfo();
            dsInfo.dlgOwner = Handle;
            dsInfo.caption = "Select an Domain";
            dsInfo.title = "You can only select \"Domain\" objects";
            dsInfo.flags = DSBI_RETURNOBJECTCLASS;
            dsInfo.flags |= DSBI_ENTIREDIRECTORY;

            var res = DsBrowseForContainer.ShowDialog(ref dsInfo, out string path);

            while (!dsInfo.objectClass.Equals("domainDNS") && res == 1)
            {
                MessageBox.Show(
                    this,
                    "You can only select \"Domain\" objects",
                    "Invalid selection",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);

                dsInfo.flags |= DSBI_EXPANDONOPEN;
                res = DsBrowseForContainer.ShowDialog(ref dsInfo, out path);
            }

            if (res == -1)
            {
                MessageBox.Show(
                    "Error",
                    "Invalid selection",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }

            if (res != 1)
            {
                return;
            }

            if (!String.IsNullOrEmpty(path))
            {
                var convertedPath = ConvertDnToEx(path);

                if (!String.IsNullOrEmpty(convertedPath))
                {
                    // Keeps only the part before the first slash of the canonical name, so
                    // "ad.example.com/" becomes "ad.example.com", the DNS name the domain hint
                    // asks for.
                    convertedPath = convertedPath.Remove(convertedPath.IndexOf('/'));
                    tbName.Text = convertedPath;
                }
            }
        }

        /// <summary>
        /// Sites come from SelectSiteForm rather than the directory picker; the text box is filled
        /// only when that dialog returns OK.
        /// </summary>
        void BrowseForSite()
        {
            var sitesForm = new SelectSiteForm();

            sitesForm.StartPosition = FormStartPosition.CenterParent;
            var dialogResult = sitesForm.ShowDialog(this);

            if (dialogResult == DialogResult.OK)
            {
                tbName.Text = sitesForm.SiteName;
            }
        }

        /// <summary>
        /// Converts distinquished name to external name.
        /// </summary>
        /// <param name="pathDN">Distinquised name.</param>
        private string ConvertDnToEx(string pathDN)
        {
            // Stays empty when pathDN is empty, when the lookup throws, or when the result lacks
            // canonicalName or name; callers treat empty as no selection.
            var path = String.Empty;

            if (!String.IsNullOrEmpty(pathDN))
            {
                try
                {
                    var entry = new DirectoryEntry(pathDN);

                    var props = new string[]
                    {
                        "name",
                        "distinguishedName",
                        "canonicalName"
                    };

                    // A base-scope search reads only the object at pathDN itself, not its
                    // children.
                    var ds = new DirectorySearcher(
                        entry,
                        "(objectClass=*)",
                        props,
                        SearchScope.Base);

                    var sr = ds.FindOne();

                    if (sr != null && sr.Properties.Contains("canonicalName") && sr.Properties.Contains("name"))
                    {
                        path = sr.Properties["canonicalName"][0].ToString();
                    }
                }
                catch
                {}
            }

            return path;
        }

        #endregion
    }
}
