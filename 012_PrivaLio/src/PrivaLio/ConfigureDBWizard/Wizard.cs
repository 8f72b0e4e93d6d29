/*
 * Hosts an ordered list of wizard pages in one panel and moves between them with Back, Next, Retry
 * and Finish. Callers fill Pages before the form loads. On load every page is sized to the largest
 * one and the first page is activated. Each navigation button builds WizardPageEventArgs naming a
 * neighbouring page, lets the current page rewrite or cancel it, then SwitchPage activates the
 * named page. Pages set the button row through SetWizardButtons, and the public static fields
 * carry values across pages and across wizard instances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using PrivaLio.ConfigureDBWizard.Pages;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Win32;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;




namespace PrivaLio.ConfigureDBWizard
{
	public class Wizard : System.Windows.Forms.Form
	{
		/// <summary>
		/// These fields are static, so their values are shared by every Wizard in the process and
		/// survive after a wizard closes.
		/// </summary>
		public static string ExMessage = string.Empty;
		public static string ExStackTrace = string.Empty;
		public static bool ExFlag = false;
		public static string CommonMessage = string.Empty;
		public static string TextBoxMessage = string.Empty;
		public static bool SelrbInstall = false;
		public static bool SelrbExisting = false;
		public static bool SelrbLater = false;
		public static bool AutoSetup = false;
		/// <summary>
		/// Set by OnWizardFinish; Wizard_Closing reads it so that a close started by Finish is
		/// never refused there.
		/// </summary>
		private static bool FinishClick = false;
		public static bool DBSetup = false;
		public static bool DBSetupSRSSkip = false;
		public string OpSystem = string.Empty;
		public string ProdName = string.Empty;
		public string m_RegistryPathToWrite = string.Empty;
		public bool UseHighTraceLevel
		{
			get
			{
				return m_UseHighTraceLevel;
			}
			set
			{
				m_UseHighTraceLevel = value;
			}
		}
		/// <summary>
		/// Stays Unknown only until the constructor runs; detection failures fall back to X86.
		/// </summary>
		public OSBits.Platform OSBit = OSBits.Platform.Unknown;

		/// <summary>
		/// Reading Handle here forces the window handle to be created inside the constructor,
		/// before the form is shown, so the system menu and close box can be changed.
		/// </summary>
		public Wizard(bool ShowAbout, object Owner, string ProductName, int ProductId, int DBVersion, bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
		{
			this.InitializeComponent();
            this.m_Picture.Image = UiResources.GetImage1();
            this.CancelButton = (IButtonControl)this.m_CancelButton;
            this.AcceptButton = (IButtonControl)this.m_NextButton;
            ProdName = ProductName;
            VersionDB = DBVersion;
            this.Icon = UiResources.GetIcon1();
            this.ProductId = ProductId;
            this.ShowRetention = bShowRetention;
            this.m_MMC_Default = MMC_Default;
            this.m_RegistryPathToWrite = RegistryPathToWrite;

			// When Owner is not a Form, the designer's CenterParent start position is replaced by
			// CenterScreen.
			Form Parent = Owner as Form;
			if (Parent != null)
				this.Owner = (Form)Owner;
			else
				this.StartPosition = FormStartPosition.CenterScreen;

			try
			{
				OSBits obs = new OSBits();
				OSBit = obs.GetPlatform();
			}
			catch (Exception Exc)
			{
				Trace.TraceError(Exc.ToString());
				OSBit = OSBits.Platform.X86;
			}

			if (ShowAbout)
				About.AppendSystemMenu(this.Handle.ToInt32());
			DisableCloseButton();
		}

		/// <summary>
		/// Same setup as the other constructor, except the About entry is always added to the
		/// system menu.
		/// </summary>
		public Wizard(object Owner, string ProductName, int ProductId, int DBVersion, bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
		{
			InitializeComponent();
            m_Picture.Image = UiResources.GetImage1();
            CancelButton = (IButtonControl)this.m_CancelButton;
            AcceptButton = (IButtonControl)this.m_NextButton;
            ProdName = ProductName;
            VersionDB = DBVersion;
            Icon = UiResources.GetIcon1();
            this.ProductId = ProductId;
            this.ShowRetention = bShowRetention;
            this.m_MMC_Default = MMC_Default;
            this.m_RegistryPathToWrite = RegistryPathToWrite;

			Form Parent = Owner as Form;
			if (Parent != null)
				this.Owner = (Form)Owner;
			else
				this.StartPosition = FormStartPosition.CenterScreen;

			try
			{
				OSBits obs = new OSBits();
				OSBit = obs.GetPlatform();
			}
			catch (Exception Exc)
			{
				Trace.TraceError(Exc.ToString());
				OSBit = OSBits.Platform.X86;
			}
            About.AppendSystemMenu(this.Handle.ToInt32());
			DisableCloseButton();
		}

		private WizardPage m_CurrentPage;
		private IList<WizardPage> m_Pages = new List<WizardPage>();

		private string m_SelectedFile;

		/// <summary>
		/// The setter ignores writes, so only a Finish click changes the value.
		/// </summary>
		public bool isClickFinish
		{
			get { return FinishClick; }
			set { }
		}

		private bool m_Success = true;

        public int VersionDB;
        public int ProductId;
		public bool InstallSuccess = false;
        public bool LocalDBInstalled = false;
		public bool ShowRetention;
		public bool m_MMC_Default;
		private bool m_UseHighTraceLevel = false;

		/// <summary>
		/// Stored and returned unchanged by the two methods below; nothing shown here reads its
		/// contents.
		/// </summary>
		private List<ControlAttributes> colCurrentControls;

		/// <summary>
		/// Describes one control's page, name, location, size, enabled, visible and z-order state.
		/// Null or empty names are stored as empty strings. The six-argument constructor leaves
		/// ZPosition at Default, the enum's zero value.
		/// </summary>
		public sealed class ControlAttributes
		{
			#region properties
			public string PageName
			{
				get
				{
					return m_PageName;
				}
				set
				{
					m_PageName = value;
				}
			}

			public string ControlName
			{
				get
				{
					return m_ControlName;
				}
				set
				{
					m_ControlName = value;
				}
			}

			public Point ControlLocation
			{
				get
				{
					return m_ControlLocation;
				}
				set
				{
					m_ControlLocation = value;
				}
			}

			public Size ControlSize
			{
				get
				{
					return m_ControlSize;
				}
				set
				{
					m_ControlSize = value;
				}
			}

			public bool ControlEnabled
			{
				get
				{
					return m_ControlEnabled;
				}
				set
				{
					m_ControlEnabled = value;
				}
			}

			public bool ControlVisible
			{
				get
				{
					return m_ControlVisible;
				}
				set
				{
					m_ControlVisible = value;
				}
			}

			public ZPosition ControlZPosition
			{
				get
				{
					return  m_ControlZPosition;
				}
				set
				{
					m_ControlZPosition = value;
				}
			}
			#endregion

			#region members
			private string m_PageName = string.Empty;
			private string m_ControlName = string.Empty;
			private Point m_ControlLocation = new Point(0, 0);
			private Size m_ControlSize = new Size(0, 0);
			private bool m_ControlEnabled;
			private bool m_ControlVisible;
			private ZPosition m_ControlZPosition;
			#endregion

			public ControlAttributes(string PageName, string ControlName, Point ControlLocation, Size ControlPosition, bool ControlEnabled, bool ControlVisible)
			{
				this.m_PageName = (string.IsNullOrEmpty(PageName) ? string.Empty : PageName);
				this.m_ControlName = (string.IsNullOrEmpty(ControlName) ? string.Empty : ControlName);
				this.m_ControlLocation = ControlLocation;
				this.m_ControlSize = ControlPosition;
				this.m_ControlEnabled = ControlEnabled;
				this.m_ControlVisible = ControlVisible;
			}

			public ControlAttributes(string PageName, string ControlName, Point ControlLocation, Size ControlPosition, bool ControlEnabled, bool ControlVisible, ZPosition ControlZPosition)
			{
				this.m_PageName = (string.IsNullOrEmpty(PageName) ? string.Empty : PageName);
				this.m_ControlName = (string.IsNullOrEmpty(ControlName) ? string.Empty : ControlName);
				this.m_ControlLocation = ControlLocation;
				this.m_ControlSize = ControlPosition;
				this.m_ControlEnabled = ControlEnabled;
				this.m_ControlVisible = ControlVisible;
				this.m_ControlZPosition = ControlZPosition;
			}

			public enum ZPosition : int
			{
				Default, BringToFront, SendToBack
			}
		}

		public void SetPageControlsPosition(List<ControlAttributes> Controls)
		{
			colCurrentControls = Controls;
		}

		public List<ControlAttributes> GetPageControlsPosition()
		{
			return colCurrentControls;
		}

		public System.Collections.Generic.IList<WizardPage> Pages
		{
			get
			{
				return m_Pages;
			}
		}

		public bool Success
		{
			get
			{
				return m_Success;
			}
			set
			{
				m_Success = value;
			}
		}

		public string SelectedFile
		{
			get
			{
				return m_SelectedFile;
			}
			set
			{
				m_SelectedFile = value;
			}
		}

		public void SetActivePage(WizardPages page)
		{
			SetActivePage((int)page);
		}

		/// <summary>
		/// Back and Cancel follow their own flags. Next, Retry and Finish share one spot at
		/// (310,7), so only one is shown, with Finish taking priority over Next and Next over
		/// Retry. For example, Next|Finish shows only Finish. AcceptButton moves to the visible
		/// button so Enter presses it. With none of the three flags set, Next stays visible but
		/// disabled and AcceptButton is left unchanged.
		/// </summary>
		public void SetWizardButtons(WizardButtons buttons)
		{
			m_Back.Enabled = (buttons & WizardButtons.Back) != 0;
			m_CancelButton.Enabled = (buttons & WizardButtons.Cancel) != 0;
			
            if ((buttons & WizardButtons.Finish) != 0)
            {
                m_Finish.Visible = true;
                m_Finish.Enabled = true;
                m_NextButton.Visible = false;
                m_NextButton.Enabled = false;
                m_RetryButton.Visible = false;
                m_RetryButton.Enabled = false;
                this.AcceptButton = (IButtonControl)this.m_Finish;
            }
			else if ((buttons & WizardButtons.Next) != 0)
			{
                m_NextButton.Visible = true;
				m_NextButton.Enabled = true;
                m_Finish.Visible = false;
                m_Finish.Enabled = false;
                m_RetryButton.Visible = false;
                m_RetryButton.Enabled = false;
                this.AcceptButton = (IButtonControl)this.m_NextButton;
				m_NextButton.Select();
			}
            else if ((buttons & WizardButtons.Retry) != 0)
            {
            
                m_RetryButton.Visible = true;
                m_RetryButton.Enabled = true;
                m_NextButton.Visible = false;
                m_NextButton.Enabled = false;
                m_Finish.Visible = false;
                m_Finish.Enabled = false;
                this.AcceptButton = (IButtonControl)this.m_RetryButton;
                m_RetryButton.Select();
                m_RetryButton.Enabled = true;
            }
			else
			{
				m_NextButton.Visible = true;
				m_NextButton.Enabled = false;
                m_RetryButton.Visible = false;
                m_RetryButton.Enabled = false;
                m_Finish.Visible = false;
                m_Finish.Enabled = false;
            }
		}

		public void DisableCloseButton()
		{
			ControlForm.DisableCloseButton(this.Handle);
		}

		public void EnabledCloseButton()
		{
			ControlForm.EnabledCloseButton(this.Handle);
		}

		/// <summary>
		/// Pages added after Load are not resized or activated here; an empty list only clears the
		/// buttons.
		/// </summary>
		private void OnWizardLoad(object sender, System.EventArgs e)
		{
		
            if (m_Pages.Count > 0)
			{
				ResizeWizard();
				SetActivePage(0);
			}
			else
				SetWizardButtons(WizardButtons.None);
            
            
		}

		private void SetActivePage(int index)
		{
            if (index < 0 || index >= m_Pages.Count)
				throw new ArgumentOutOfRangeException("index");
			
            WizardPage page = m_Pages[index];
			SetPageActive(page);
		}

		/// <summary>
		/// A page joins the panel the first time it is activated. If its OnSetActive cancels, the
		/// page is hidden again and the previous page stays current. The loop then hides every page
		/// except the current one, so when the very first activation is cancelled (previous is
		/// null) no page is left visible.
		/// </summary>
		private void SetPageActive(WizardPage page)
		{
			WizardPage previousPage = this.m_CurrentPage;

			if (!m_panelWizard.Controls.Contains(page))
				m_panelWizard.Controls.Add(page);

			page.Visible = true;
			m_CurrentPage = page;

			CancelEventArgs ce = new CancelEventArgs();
			page.OnSetActive(ce);
			if (ce.Cancel)
			{
				page.Visible = false;
				m_CurrentPage = previousPage;
			}

			foreach (WizardPage w in m_Pages)
			{
				if (w != m_CurrentPage)
				{
					w.Visible = false;
				}
			}
		}

		/// <summary>
		/// The width starts at the button strip's width so pages never end up narrower than the
		/// buttons. diff is the form's size minus the panel's size, which covers the borders,
		/// caption and button row. Example: strip 497 wide, pages 497x334 and 520x300, so maxSize
		/// is 520x334 and the form grows 23 pixels wider while keeping the same non-panel space.
		/// </summary>
		private void ResizeWizard()
		{
			Size maxSize = new Size(m_Buttons.Width, 0);
			foreach (WizardPage page in m_Pages)
			{
				if (page.Width > maxSize.Width)
					maxSize.Width = page.Width;
				if (page.Height > maxSize.Height)
					maxSize.Height = page.Height;
			}
			foreach (WizardPage page in m_Pages)
			{
				page.Size = maxSize;
			}

			Size diff = this.Size;
			diff -= m_panelWizard.Size;

			Size newSize = maxSize + diff;
			this.Size = newSize;
		}

		/// <summary>
		/// The default target is the next page; the current page's OnWizardNext may change NewPage
		/// or set Cancel before SwitchPage acts on it.
		/// </summary>
		private void OnWizardNext(object sender, System.EventArgs e)
		{
			WizardPageEventArgs args = GetPage(1);
			m_CurrentPage.OnWizardNext(args);
			SwitchPage(args);
		}

		private int GetActivePage()
		{
			WizardPage page = CurrentPage;
			for (int i = 0; i < m_Pages.Count; i++)
			{
				if (page == m_Pages[i])
					return i;
			}
			// Returns -1 when the current page is not in the list, for example before any page has
			// been activated.
			return -1;
		}

		private WizardPage CurrentPage
		{
			get
			{
				return m_CurrentPage;
			}
		}

		/// <summary>
		/// Page names are compared exactly; if names repeat, the first match in list order wins.
		/// </summary>
		private WizardPage GetPageByName(string pageName)
		{
			foreach (WizardPage page in m_Pages)
			{
				if (page.Name == pageName)
					return page;
			}
			return null;
		}

		/// <summary>
		/// An unknown name throws a plain Exception rather than ArgumentException.
		/// </summary>
		public void SetActivePage(string newPageName)
		{
			WizardPage newPage = GetPageByName(newPageName);
			if (newPage == null)
				throw new Exception(string.Format("Page \"{0}\" was not found in the wizard", newPageName));
			SetPageActive(newPage);
		}

		/// <summary>
		/// An offset that lands outside the list keeps the current page as the target. For example,
		/// on the last of 4 pages, 3+1=4 is out of range, so NewPage names page 3 itself.
		/// </summary>
		private WizardPageEventArgs GetPage(int directionOffset)
		{
			int current = GetActivePage();
			int index = current + directionOffset;
			if (index >= 0 && index < m_Pages.Count)
			{
				WizardPage newPage = m_Pages[index];
				return new WizardPageEventArgs { NewPage = newPage.Name, Cancel = false };
			}
			index = current;
			WizardPage newPage2 = m_Pages[index];
			return new WizardPageEventArgs { NewPage = newPage2.Name, Cancel = false };
		}

		private void SwitchPage(WizardPageEventArgs e)
		{
			if (!e.Cancel)
				SetActivePage(e.NewPage);
		}

		private void OnWizardBack(object sender, System.EventArgs e)
		{
			WizardPageEventArgs args = GetPage(-1);
			m_CurrentPage.OnWizardBack(args);
			SwitchPage(args);
		}

		private void OnWizardFinish(object sender, System.EventArgs e)
		{
			FinishClick = true;
            CancelEventArgs args = new CancelEventArgs();
			m_CurrentPage.OnWizardFinish(args);
			if (args.Cancel)
				return;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// A close not started by Finish is refused while Finish is enabled and Cancel is disabled;
		/// in every other case this handler leaves e.Cancel unchanged.
		/// </summary>
		private void Wizard_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (!FinishClick)
			{
				if (m_Finish.Enabled)
				{
					if (!m_CancelButton.Enabled)
                        e.Cancel = true;
					else if (!m_Finish.Enabled) //added because on Finish button focus we need to prevent default behavior
					{
						this.OnQueryCancel(e);
					}
				}
			}
		}

		protected virtual void OnQueryCancel(CancelEventArgs e)
		{
			this.m_CurrentPage.OnQueryCancel(e);
		}

		/// <summary>
		/// Default processing runs first. A WM_SYSCOMMAND with command id 775 then opens the About
		/// box, and any exception raised while handling a message is discarded.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			try
			{
				base.WndProc(ref m);

				if (m.Msg == (int)WindowMessages.WM_SYSCOMMAND)
				{
					if (m.WParam.ToInt32() == 775)
						About.Show();
				}
			}
			catch (Exception)
			{

			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region UI Elements
		private System.ComponentModel.IContainer components;
      
        private System.Windows.Forms.Panel m_Buttons;
        private System.Windows.Forms.Button m_Back;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_NextButton;
        private System.Windows.Forms.Button m_RetryButton;
        private System.Windows.Forms.Button m_Finish;
        private HLine m_hLineSeparator;
        private System.Windows.Forms.Panel m_panelWizard;
        private System.Windows.Forms.PictureBox m_Picture;
        #endregion

        /// <summary>
        /// The Cancel click asks the current page's OnQueryCancel and closes only if it was not
        /// cancelled. Retry targets the current page through GetPage(0) and its OnWizardRetry.
        /// </summary>
        private void InitializeComponent()
		{
            this.m_Buttons = new System.Windows.Forms.Panel();
            this.m_Back = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_NextButton = new System.Windows.Forms.Button();
            this.m_RetryButton = new System.Windows.Forms.Button();
            this.m_Finish = new System.Windows.Forms.Button();
            this.m_panelWizard = new System.Windows.Forms.Panel();
            this.m_Picture = new System.Windows.Forms.PictureBox();
            this.m_hLineSeparator = new PrivaLio.HLine();
            this.m_Buttons.SuspendLayout();
            this.m_panelWizard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Picture)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Buttons
            // 
            this.m_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Buttons.Controls.Add(this.m_Back);
            this.m_Buttons.Controls.Add(this.m_CancelButton);
            this.m_Buttons.Controls.Add(this.m_NextButton);
            this.m_Buttons.Controls.Add(this.m_RetryButton);
            this.m_Buttons.Controls.Add(this.m_Finish);
            this.m_Buttons.Location = new System.Drawing.Point(0, 335);
            this.m_Buttons.Name = "m_Buttons";
            this.m_Buttons.Size = new System.Drawing.Size(497, 40);
            this.m_Buttons.TabIndex = 0;
            // 
            // m_Back
            // 
            this.m_Back.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Back.Location = new System.Drawing.Point(229, 7);
            this.m_Back.Name = "m_Back";
            this.m_Back.Size = new System.Drawing.Size(75, 23);
            this.m_Back.TabIndex = 4;
            this.m_Back.Text = "< Back";
            this.m_Back.UseVisualStyleBackColor = true;
            this.m_Back.Click += new System.EventHandler(this.OnWizardBack);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.Location = new System.Drawing.Point(407, 7);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler((object sender, System.EventArgs e) =>
            {
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                m_CurrentPage.OnQueryCancel(args);
                if (args.Cancel)
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
                this.Close();
            });
            // 
            // m_NextButton
            // 
            this.m_NextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_NextButton.Location = new System.Drawing.Point(310, 7);
            this.m_NextButton.Name = "m_NextButton";
            this.m_NextButton.Size = new System.Drawing.Size(75, 23);
            this.m_NextButton.TabIndex = 0;
            this.m_NextButton.Text = "Next >";
            this.m_NextButton.UseVisualStyleBackColor = true;
            this.m_NextButton.Click += new System.EventHandler(this.OnWizardNext);
            // 
            // m_RetryButton
            // 
            this.m_RetryButton.Location = new System.Drawing.Point(310, 7);
            this.m_RetryButton.Name = "m_RetryButton";
            this.m_RetryButton.Size = new System.Drawing.Size(75, 23);
            this.m_RetryButton.TabIndex = 3;
            this.m_RetryButton.Text = "Retry";
            this.m_RetryButton.UseVisualStyleBackColor = true;
            this.m_RetryButton.Click += new System.EventHandler((object sender, EventArgs e) => {
                WizardPageEventArgs args = this.GetPage(0);
                m_CurrentPage.OnWizardRetry(args);
                this.SwitchPage(args);
            });
            // 
            // m_Finish
            // 
            this.m_Finish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Finish.Location = new System.Drawing.Point(310, 7);
            this.m_Finish.Name = "m_Finish";
            this.m_Finish.Size = new System.Drawing.Size(75, 23);
            this.m_Finish.TabIndex = 1;
            this.m_Finish.Text = "Finish";
            this.m_Finish.UseVisualStyleBackColor = true;
            this.m_Finish.Click += new System.EventHandler(this.OnWizardFinish);
            // 
            // m_panelWizard
            // 
            this.m_panelWizard.Controls.Add(this.m_Picture);
            this.m_panelWizard.Location = new System.Drawing.Point(0, 0);
            this.m_panelWizard.Name = "m_panelWizard";
            this.m_panelWizard.Size = new System.Drawing.Size(497, 334);
            this.m_panelWizard.TabIndex = 2;
            // 
            // m_Picture
            // 
            this.m_Picture.BackColor = System.Drawing.SystemColors.Control;
            this.m_Picture.Image = UiResources.GetImage1();
            this.m_Picture.Location = new System.Drawing.Point(0, 0);
            this.m_Picture.Margin = new System.Windows.Forms.Padding(0);
            this.m_Picture.Name = "m_Picture";
            this.m_Picture.Size = new System.Drawing.Size(164, 334);
            this.m_Picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_Picture.TabIndex = 43;
            this.m_Picture.TabStop = false;
            // 
            // m_hLineSeparator
            // 
            this.m_hLineSeparator.Location = new System.Drawing.Point(1, 334);
            this.m_hLineSeparator.Name = "m_hLineSeparator";
            this.m_hLineSeparator.Size = new System.Drawing.Size(491, 2);
            this.m_hLineSeparator.TabIndex = 1;
            this.m_hLineSeparator.TabStop = false;
            // 
            // Wizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(497, 375);
            this.Controls.Add(this.m_panelWizard);
            this.Controls.Add(this.m_hLineSeparator);
            this.Controls.Add(this.m_Buttons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Wizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ellavan Server Database Configuration Wizard";
            this.Load += new System.EventHandler(this.OnWizardLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Wizard_Closing);
            this.m_Buttons.ResumeLayout(false);
            this.m_panelWizard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_Picture)).EndInit();
            this.ResumeLayout(false);

		}
	}
}
