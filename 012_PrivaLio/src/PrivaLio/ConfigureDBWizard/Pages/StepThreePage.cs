using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PrivaLio.ConfigureDBWizard.Pages
{
	/// <summary>
	/// Database page: the SQL Server, database and account to use. Next creates the database when
	/// it is missing and stores the settings where DB_Utils reads them; the outcome is shown on the
	/// finish page.
	/// </summary>
	public class StepThreePage : InternalWizardPage
	{
		private string _workedRegistrySubKey = ResourceLookup.GetResourceString(631238198);
		private bool bload = false;

		private IContainer components;
		private Label lbTitle;
		private Label lbServer;
		private TextBox txtServer;
		private Label lbDatabase;
		private TextBox txtDatabase;
		private CheckBox chkWinAuth;
		private Label lbUser;
		private TextBox txtUser;
		private Label lbPassword;
		private TextBox txtPassword;

		public StepThreePage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The fields are filled from the stored settings only on the first showing.
		/// </summary>
		private void StepThreePage_SetActive(object sender, CancelEventArgs e)
		{
			if (!bload)
			{
				string server = string.Empty;
				string db = string.Empty;
				string user = string.Empty;
				string pwd = string.Empty;
				bool integrated = true;
				DB_Utils.GetDBConnectString(_workedRegistrySubKey, GetWizard().ProdName, ref server, ref db, ref user, ref pwd, ref integrated);
				txtServer.Text = server;
				txtDatabase.Text = db;
				txtUser.Text = user;
				txtPassword.Text = pwd;
				chkWinAuth.Checked = integrated;
				bload = true;
			}
			txtDatabase.Enabled = !GetWizard().m_MMC_Default;
			chkWinAuth_CheckedChanged(this, EventArgs.Empty);
			SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
		}

		private void StepThreePage_WizardNext(object sender, WizardPageEventArgs e)
		{
			Wizard wiz = GetWizard();
			if (string.IsNullOrEmpty(txtServer.Text.Trim()) ||
				(!wiz.m_MMC_Default && string.IsNullOrEmpty(txtDatabase.Text.Trim())) ||
				(!chkWinAuth.Checked && string.IsNullOrEmpty(txtUser.Text.Trim())))
			{
				MessageBox.Show(this, "Enter the server, the database and the account to use.", wiz.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.Cancel = true;
				return;
			}

			Cursor current = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				if (!wiz.m_MMC_Default)
				{
					DB_Utils.CreateDB2(txtServer.Text.Trim(), txtDatabase.Text.Trim(), txtUser.Text, txtPassword.Text, chkWinAuth.Checked,
						wiz.ProdName, wiz.ProductId, wiz.VersionDB);
					DB_Utils.SetSQLDatabase(_workedRegistrySubKey, wiz.m_RegistryPathToWrite, txtDatabase.Text.Trim());
				}
				DB_Utils.SetSQLServer(_workedRegistrySubKey, wiz.m_RegistryPathToWrite, txtServer.Text.Trim());
				DB_Utils.SetDBIntegratedSecurity(_workedRegistrySubKey, wiz.m_RegistryPathToWrite, chkWinAuth.Checked);
				DB_Utils.SetDBUserName(_workedRegistrySubKey, wiz.m_RegistryPathToWrite, chkWinAuth.Checked ? string.Empty : txtUser.Text);
				DB_Utils.SetDBPassword(_workedRegistrySubKey, wiz.m_RegistryPathToWrite, AD_Utils.EncodeString(chkWinAuth.Checked ? string.Empty : txtPassword.Text));
				// From now on the settings dialog is shown instead of the wizard.
				DB_Utils.SetShowDBConfigureDialog(_workedRegistrySubKey, wiz.m_RegistryPathToWrite, 0);
				Wizard.DBSetup = true;
				wiz.Success = true;
			}
			catch (Exception ex)
			{
				wiz.Success = false;
				Wizard.ExFlag = true;
				Wizard.ExMessage = ex.Message;
				Wizard.ExStackTrace = ex.StackTrace;
			}
			finally
			{
				Cursor.Current = current;
			}
			SetWizardButtons(WizardButtons.None);
			e.NewPage = "FinishPage";
		}

		private void chkWinAuth_CheckedChanged(object sender, EventArgs e)
		{
			txtUser.Enabled = !chkWinAuth.Checked;
			txtPassword.Enabled = !chkWinAuth.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lbTitle = new Label();
			this.lbServer = new Label();
			this.txtServer = new TextBox();
			this.lbDatabase = new Label();
			this.txtDatabase = new TextBox();
			this.chkWinAuth = new CheckBox();
			this.lbUser = new Label();
			this.txtUser = new TextBox();
			this.lbPassword = new Label();
			this.txtPassword = new TextBox();
			this.SuspendLayout();
			// 
			// lbTitle
			// 
			this.lbTitle.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.lbTitle.Location = new Point(168, 12);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new Size(315, 31);
			this.lbTitle.TabIndex = 0;
			this.lbTitle.Text = "Database settings";
			// 
			// lbServer
			// 
			this.lbServer.AutoSize = true;
			this.lbServer.Location = new Point(171, 64);
			this.lbServer.Name = "lbServer";
			this.lbServer.Text = "SQL Server:";
			// 
			// txtServer
			// 
			this.txtServer.Location = new Point(171, 80);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new Size(300, 20);
			this.txtServer.TabIndex = 1;
			// 
			// lbDatabase
			// 
			this.lbDatabase.AutoSize = true;
			this.lbDatabase.Location = new Point(171, 110);
			this.lbDatabase.Name = "lbDatabase";
			this.lbDatabase.Text = "Database:";
			// 
			// txtDatabase
			// 
			this.txtDatabase.Location = new Point(171, 126);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.Size = new Size(300, 20);
			this.txtDatabase.TabIndex = 2;
			// 
			// chkWinAuth
			// 
			this.chkWinAuth.AutoSize = true;
			this.chkWinAuth.Location = new Point(171, 160);
			this.chkWinAuth.Name = "chkWinAuth";
			this.chkWinAuth.TabIndex = 3;
			this.chkWinAuth.Text = "Use Windows authentication";
			this.chkWinAuth.UseVisualStyleBackColor = true;
			this.chkWinAuth.CheckedChanged += new EventHandler(this.chkWinAuth_CheckedChanged);
			// 
			// lbUser
			// 
			this.lbUser.AutoSize = true;
			this.lbUser.Location = new Point(171, 190);
			this.lbUser.Name = "lbUser";
			this.lbUser.Text = "User name:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new Point(171, 206);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new Size(300, 20);
			this.txtUser.TabIndex = 4;
			// 
			// lbPassword
			// 
			this.lbPassword.AutoSize = true;
			this.lbPassword.Location = new Point(171, 236);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new Point(171, 252);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new Size(300, 20);
			this.txtPassword.TabIndex = 5;
			// 
			// StepThreePage
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.Controls.Add(this.lbTitle);
			this.Controls.Add(this.lbServer);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lbDatabase);
			this.Controls.Add(this.txtDatabase);
			this.Controls.Add(this.chkWinAuth);
			this.Controls.Add(this.lbUser);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.lbPassword);
			this.Controls.Add(this.txtPassword);
			this.Name = "StepThreePage";
			this.Size = new Size(497, 334);
			this.SetActive += new CancelEventHandler(this.StepThreePage_SetActive);
			this.WizardNext += new WizardPageEventHandler(this.StepThreePage_WizardNext);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
