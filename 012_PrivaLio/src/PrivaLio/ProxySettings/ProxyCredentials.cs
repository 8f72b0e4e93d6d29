using System;
using System.Net;
using System.Windows.Forms;

namespace PrivaLio.ProxySettings
{
    /// <summary>
    /// Proxy server and the account to pass it, as entered in ProxyCredentials.
    /// </summary>
    public class ProxyServerSettings
    {
        public string Address = string.Empty;
        public int Port;
        public string UserName = string.Empty;
        public string Password = string.Empty;

        /// <summary>
        /// Null when no address is entered; the credentials are set only when a user name is.
        /// </summary>
        public WebProxy GetProxy()
        {
            if (string.IsNullOrEmpty(Address))
                return null;
            WebProxy proxy = Port > 0 ? new WebProxy(Address, Port) : new WebProxy(Address);
            if (!string.IsNullOrEmpty(UserName))
                proxy.Credentials = new NetworkCredential(UserName, Password);
            return proxy;
        }
    }

    /// <summary>
    /// Asks for the proxy server and its account when a download needs proxy authentication.
    /// </summary>
    public class ProxyCredentials : Form
    {
        private Label lblTopText;
        private Label lblAddress;
        private TextBox txtAddress;
        private Label lblPort;
        private NumericUpDown numPort;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private CheckBox chbRemind;
        private Button btnOK;
        private Button btnCancel;

        private ProxyServerSettings settings = new ProxyServerSettings();

        public ProxyCredentials()
        {
            InitializeComponent();
        }

        public string TopTextLabel
        {
            get { return lblTopText.Text; }
            set { lblTopText.Text = value; }
        }

        /// <summary>
        /// The settings as they were when the dialog was last closed with OK.
        /// </summary>
        public ProxyServerSettings Settings
        {
            get { return settings; }
        }

        public bool IsCheckedRemind
        {
            get { return chbRemind.Checked; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            settings = new ProxyServerSettings();
            settings.Address = txtAddress.Text.Trim();
            settings.Port = (int)numPort.Value;
            settings.UserName = txtUserName.Text;
            settings.Password = txtPassword.Text;
        }

        private void InitializeComponent()
        {
            this.lblTopText = new Label();
            this.lblAddress = new Label();
            this.txtAddress = new TextBox();
            this.lblPort = new Label();
            this.numPort = new NumericUpDown();
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.chbRemind = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            this.SuspendLayout();
            this.lblTopText.Location = new System.Drawing.Point(12, 9);
            this.lblTopText.Size = new System.Drawing.Size(330, 40);
            this.lblAddress.AutoSize = true;
            this.lblAddress.Location = new System.Drawing.Point(12, 58);
            this.lblAddress.Text = "Proxy server:";
            this.txtAddress.Location = new System.Drawing.Point(100, 55);
            this.txtAddress.Size = new System.Drawing.Size(150, 20);
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(258, 58);
            this.lblPort.Text = "Port:";
            this.numPort.Location = new System.Drawing.Point(290, 55);
            this.numPort.Maximum = 65535;
            this.numPort.Size = new System.Drawing.Size(52, 20);
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(12, 86);
            this.lblUserName.Text = "User name:";
            this.txtUserName.Location = new System.Drawing.Point(100, 83);
            this.txtUserName.Size = new System.Drawing.Size(242, 20);
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 114);
            this.lblPassword.Text = "Password:";
            this.txtPassword.Location = new System.Drawing.Point(100, 111);
            this.txtPassword.Size = new System.Drawing.Size(242, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            this.chbRemind.AutoSize = true;
            this.chbRemind.Location = new System.Drawing.Point(15, 142);
            this.chbRemind.Text = "Do not remind me again";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(186, 170);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(267, 170);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(354, 205);
            this.Controls.AddRange(new Control[] { this.lblTopText, this.lblAddress, this.txtAddress, this.lblPort, this.numPort,
                this.lblUserName, this.txtUserName, this.lblPassword, this.txtPassword, this.chbRemind, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Proxy Settings";
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
