using System;
using System.Diagnostics;
using System.DirectoryServices;
using System.Windows.Forms;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Lists the sites of the Active Directory forest for the user to pick one.
    /// </summary>
    public class SelectSiteForm : Form
    {
        private readonly ListBox lbSites = new ListBox();
        private readonly Label lbError = new Label();
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();

        public SelectSiteForm()
        {
            Text = "Select a Site";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(300, 260);
            lbSites.SetBounds(8, 8, 284, 184);
            lbError.SetBounds(8, 196, 284, 28);
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(136, 228, 75, 23);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(217, 228, 75, 23);
            lbSites.DoubleClick += delegate { if (lbSites.SelectedItem != null) DialogResult = DialogResult.OK; };
            lbSites.SelectedIndexChanged += delegate { btnOk.Enabled = lbSites.SelectedItem != null; };
            btnOk.Enabled = false;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lbSites, lbError, btnOk, btnCancel });
            Load += delegate { LoadSites(); };
        }

        public string SiteName
        {
            get { return lbSites.SelectedItem as string; }
        }

        private void LoadSites()
        {
            try
            {
                string configuration;
                using (DirectoryEntry rootDse = new DirectoryEntry("LDAP://RootDSE"))
                    configuration = (string)rootDse.Properties["configurationNamingContext"].Value;
                using (DirectoryEntry sites = new DirectoryEntry("LDAP://CN=Sites," + configuration))
                using (DirectorySearcher ds = new DirectorySearcher(sites, "(objectClass=site)", new string[] { "name" }, SearchScope.OneLevel))
                using (SearchResultCollection results = ds.FindAll())
                {
                    foreach (SearchResult sr in results)
                        lbSites.Items.Add(sr.Properties["name"][0].ToString());
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("SelectSiteForm: " + e.Message);
                lbError.Text = e.Message;
            }
        }
    }
}
