/*
 * First wizard page, offering install, use-existing and a hidden later option as radio buttons.
 * When activated it preselects a radio from a stored setting, but only the first time. It then
 * pushes the radio state into the static Wizard flags and enables Back, Next and Finish. On Next
 * it picks the next page name from the checked radio, with a separate path when the wizard form is
 * TopMost. The install path also classifies the OS and may mark the wizard unsuccessful.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PrivaLio.Common;
using PrivaLio.ConfigureDBWizard;

namespace PrivaLio.ConfigureDBWizard.Pages
{
	public class StepOnePage : InternalWizardPage
	{
		/// <summary>
		/// Page name used on Next when rbExisting is checked.
		/// </summary>
		private string strNextPage = "WelcomePage";
		private string localellavandb = string.Empty;
		/// <summary>
		/// Keeps the stored setting from overwriting the user's choice when the page is revisited.
		/// </summary>
		private bool bload = false ;

		private IContainer components;
		private Label lbTitle;
		private RadioButton rbInstall;
		private RadioButton rbExisting;
		private RadioButton rbLater;
		private Label lbInstall;
		private Label lbExisting;
		private Label lbcaption;

        #region Constructors and Initializers

        public StepOnePage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Replaces the designer text and shows the caption label, which starts hidden.
		/// </summary>
		public StepOnePage(string caption, string lbInsatall, string lbExist)
		{
			InitializeComponent();
			lbcaption.Text= caption;
			lbcaption.Visible =true;
			lbInstall.Text = lbInsatall;
			lbExisting.Text = lbExist;
		}
		
        #region Event Handlers

		private void StepOnePage_SetActive(object sender, CancelEventArgs e)
		{
			try
			{
				// A value of 0 preselects rbExisting; any other value selects rbInstall.
				int showDialog = DB_Utils.GetShowDBConfigureDialog(ResourceLookup.GetResourceString(631238198), GetWizard().ProdName);
				if (!bload)
				{
					rbExisting.Checked = showDialog == 0;
					rbInstall.Checked = !rbExisting.Checked;
					bload = true;
				}

				// Calls the handlers directly because setting Checked to its current value raises
				// no CheckedChanged. Without this the Wizard flags could stay stale, for example
				// with rbInstall left at its designer default.
				rbLater_CheckedChanged(this, EventArgs.Empty);
				rbExisting_CheckedChanged(this, EventArgs.Empty);
				rbInstall_CheckedChanged(this, EventArgs.Empty);

				SetWizardButtons(WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish);
			}
			catch (Exception ex)
			{
				// Any failure marks the wizard unsuccessful and jumps straight to the finish page.
				Trace.TraceError(ResourceLookup.GetResourceString(631196630) + ex.Message + ResourceLookup.GetResourceString(631196643) + ex.StackTrace);
				GetWizard().Success = false;
				GetWizard().SetActivePage(WizardPages.Finish);
			}
		}

		private void StepOnePage_WizardNext(object sender, WizardPageEventArgs e)
		{
			if (GetWizard().TopMost)
			{
				if (rbInstall.Checked)
				{
					MessageBox.Show(UiResources.GetText164(), UiResources.GetText215(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					SetWizardButtons(WizardButtons.None);
					// Uses the same resource key as this page's own Name in InitializeComponent.
					e.NewPage = ResourceLookup.GetResourceString(631196671);
				}
				// The radios share one container and uncheck each other, so at most one of these
				// assignments applies.
				if (rbExisting.Checked)
					e.NewPage = strNextPage;
				if (rbLater.Checked)
					e.NewPage = ResourceLookup.GetResourceString(631212699);

				SetWizardButtons(WizardButtons.None);
				return;
			}

			if (rbExisting.Checked)
				e.NewPage = strNextPage;
			if (rbLater.Checked)
				e.NewPage = ResourceLookup.GetResourceString(631212699);

			// NewPage is left as given here. A vista-class result records failure and the OS
			// string on the wizard.
			if (rbInstall.Checked)
			{
				string osPlatform = RetriveOSPlatform();
				// Both casings are checked because RetriveOSPlatform can return either.
				if (osPlatform == "vista" || osPlatform == "Vista")
				{
					GetWizard().Success = false;
					GetWizard().OpSystem = osPlatform;
				}
			}
			SetWizardButtons(WizardButtons.None);
		}

		/// <summary>
		/// These three handlers keep the Wizard flags exclusive. AutoSetup is true only while
		/// install is selected.
		/// </summary>
		private void rbInstall_CheckedChanged(object sender, EventArgs e)
		{
			if (rbInstall.Checked)
			{
				Wizard.SelrbInstall = true;
				Wizard.AutoSetup = true;
				Wizard.SelrbLater = false;
				Wizard.SelrbExisting = false;
			}
			else
			{
				Wizard.SelrbInstall = false;
				Wizard.AutoSetup = false;
			}
		}

		private void rbLater_CheckedChanged(object sender, EventArgs e)
		{
			if(rbLater.Checked)
			{
				Wizard.SelrbLater=true;
			    Wizard.SelrbInstall=false;
			    Wizard.SelrbExisting=false;
			    Wizard.AutoSetup =false;
            }
			else
				Wizard.SelrbLater=false;
		}

		private void rbExisting_CheckedChanged(object sender, EventArgs e)
		{
            if (rbExisting.Checked)
            {
                Wizard.SelrbExisting = true;
                Wizard.AutoSetup = false;
                Wizard.SelrbLater = false;
                Wizard.SelrbInstall = false;
            }
            else
                Wizard.SelrbExisting = false;
		}

		/// <summary>
		/// Maps the OS name to "vista", "Vista", "" or the name unchanged. An empty name gives
		/// "Vista" when the major version is at least 6. A lower-cased name containing "vista" or
		/// "xp" gives "vista", and one with both "server" and "2008" gives "Vista". A name exactly
		/// "windows 7" depends on major version, and any other name is returned as is. For example,
		/// "Microsoft Windows XP" gives "vista".
		/// </summary>
		private string RetriveOSPlatform()
		{ 
			string oSPlatform=string.Empty;
			string retOSPlatform = string.Empty;
			try
			{
				oSPlatform = Diagnostics.OSInfo.Name;
				
				if(String.IsNullOrEmpty(oSPlatform))
				{
                    if (Environment.OSVersion.Version.Major >= 6)
                        retOSPlatform = "Vista";
                    else
						retOSPlatform = string.Empty;
				}
				else 
				{
					string ssValue=oSPlatform.ToLower();

                    if (ssValue.Contains("vista"))
						retOSPlatform = "vista";
                    else if (ssValue.Contains("server") && ssValue.Contains("2008"))
						retOSPlatform="Vista";
					else if( ssValue.Contains("xp"))
						retOSPlatform ="vista";
					else if(String.Compare(ssValue, "windows 7", true) == 0)
					{
                        if (Environment.OSVersion.Version.Major < 6)
							oSPlatform = string.Empty;
						else
                            oSPlatform = "Vista";

						retOSPlatform = oSPlatform;
					}
					else
						retOSPlatform = oSPlatform;
				}
			}
			catch(Exception ex)
			{
				Trace.TraceError("StepOnePage. RetriveOSPLatform. "+ex.Message);
				Trace.TraceError("StepOnePage. RetriveOSPLatform. "+ex.StackTrace);
				retOSPlatform = string.Empty;
			}
			
			return retOSPlatform;
		}
		#endregion
		/// <summary>
		/// Returns null when the page has no parent form and throws if the parent is not a Wizard.
		/// </summary>
		protected Wizard GetWizard()
		{
			Wizard wiz =(Wizard)this.ParentForm;
			return wiz;
		}

		/// <summary>
		/// Clicking the description label selects its radio.
		/// </summary>
		private void lbInstall_Click(object sender, EventArgs e)
		{
			rbInstall.Checked=true;
		}

		private void lbExisting_Click(object sender, EventArgs e)
		{
			rbExisting.Checked=true;
		}
       

		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// rbInstall starts checked and rbLater starts invisible, so a new page defaults to
		/// install.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(StepOnePage));
			this.lbTitle = new Label();
			this.rbInstall = new RadioButton();
			this.rbExisting = new RadioButton();
			this.rbLater = new RadioButton();
			this.lbInstall = new Label();
			this.lbExisting = new Label();
			this.lbcaption = new Label();
			this.SuspendLayout();
			// 
			// lbTitle
			// 
			this.lbTitle.Font = new Font(ResourceLookup.GetResourceString(631239789), 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.lbTitle.Location = new Point(168, 12);
			this.lbTitle.Name = ResourceLookup.GetResourceString(631239205);
			this.lbTitle.Size = new Size(315, 31);
			this.lbTitle.TabIndex = 35;
			this.lbTitle.Text = ResourceLookup.GetResourceString(631196497);
			// 
			// rbInstall
			// 
			this.rbInstall.AutoSize = true;
			this.rbInstall.Checked = true;
			this.rbInstall.Location = new Point(171, 77);
			this.rbInstall.Name = ResourceLookup.GetResourceString(631196521);
			this.rbInstall.Size = new Size(265, 17);
			this.rbInstall.TabIndex = 40;
			this.rbInstall.TabStop = true;
			this.rbInstall.Text = ResourceLookup.GetResourceString(631196537);
			this.rbInstall.UseVisualStyleBackColor = true;
			this.rbInstall.CheckedChanged += new EventHandler(this.rbInstall_CheckedChanged);
			// 
			// rbExisting
			// 
			this.rbExisting.AutoSize = true;
			this.rbExisting.Location = new Point(171, 174);
			this.rbExisting.Name = ResourceLookup.GetResourceString(631196471);
			this.rbExisting.Size = new Size(183, 17);
			this.rbExisting.TabIndex = 41;
			this.rbExisting.TabStop = true;
			this.rbExisting.Text = ResourceLookup.GetResourceString(631190726);
			this.rbExisting.UseVisualStyleBackColor = true;
			this.rbExisting.CheckedChanged += new EventHandler(this.rbExisting_CheckedChanged);
			// 
			// rbLater
			// 
			this.rbLater.AutoSize = true;
			this.rbLater.Location = new Point(171, 258);
			this.rbLater.Name = ResourceLookup.GetResourceString(631190767);
			this.rbLater.Size = new Size(188, 17);
			this.rbLater.TabIndex = 42;
			this.rbLater.TabStop = true;
			this.rbLater.Text = ResourceLookup.GetResourceString(631190781);
			this.rbLater.UseVisualStyleBackColor = true;
			this.rbLater.Visible = false;
			this.rbLater.CheckedChanged += new EventHandler(this.rbLater_CheckedChanged);
			// 
			// lbInstall
			// 
			this.lbInstall.AutoSize = true;
			this.lbInstall.Location = new Point(196, 101);
			this.lbInstall.Name = ResourceLookup.GetResourceString(631230572);
			this.lbInstall.Size = new Size(289, 65);
			this.lbInstall.TabIndex = 43;
			this.lbInstall.Text = resources.GetString(ResourceLookup.GetResourceString(631190685));
			this.lbInstall.Click += new EventHandler(this.lbInstall_Click);
			// 
			// lbExisting
			// 
			this.lbExisting.AutoSize = true;
			this.lbExisting.Location = new Point(195, 197);
			this.lbExisting.Name = ResourceLookup.GetResourceString(631230543);
			this.lbExisting.Size = new Size(287, 52);
			this.lbExisting.TabIndex = 44;
			this.lbExisting.Text = resources.GetString(ResourceLookup.GetResourceString(631190703));
			this.lbExisting.Click += new EventHandler(this.lbExisting_Click);
			// 
			// lbcaption
			// 
			this.lbcaption.Location = new Point(169, 43);
			this.lbcaption.Name = ResourceLookup.GetResourceString(631190713);
			this.lbcaption.Size = new Size(313, 31);
			this.lbcaption.TabIndex = 45;
			this.lbcaption.Visible = false;
			// 
			// StepOnePage
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.Controls.Add(this.lbcaption);
			this.Controls.Add(this.lbExisting);
			this.Controls.Add(this.lbInstall);
			this.Controls.Add(this.rbLater);
			this.Controls.Add(this.rbExisting);
			this.Controls.Add(this.rbInstall);
			this.Controls.Add(this.lbTitle);
			this.Name = ResourceLookup.GetResourceString(631196671);
			this.Size = new Size(497, 334);
			this.SetActive += new CancelEventHandler(this.StepOnePage_SetActive);
			this.WizardNext += new WizardPageEventHandler(this.StepOnePage_WizardNext);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
