/*
 * Shows a fixed-border "Configuration Completed" dialog whose body comes from an info control
 * chosen by HelpDialogType and built from DialogResources. The constructor stores both values,
 * builds the designer controls and then calls InitializeControls, which adds the chosen control to
 * panelControl. It also shows the More Info button only when a link is set. The chosen control's
 * size drives the form size through its Resize handler. The Close button and Esc both close the
 * form, and callers can read the "do not show" checkbox through IsDoNotShowSelected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls;
using System.Diagnostics;

namespace PrivaLio.EndConfigurationHelpInfo
{
	public class InfoDialog : System.Windows.Forms.Form
	{
		private readonly HelpDialogType m_DialogType;
		private IContainer components;
		protected DialogResources m_DialogResources;
		#region Controls
		private Label label1;
		private PictureBox pictureBox;
		private CheckBox chbIsDoNotShowSelected;
		protected Panel panelControl;
		protected Button btnClose;
		protected Button btnMoreInfo;

        protected PrivaLio.EndConfigurationHelpInfo.Forms.Controls.EndConfigurationInfoControl m_EndConfigurationInfoControl;
		#endregion

        /// <summary>
        /// Padding added to the embedded control's size to get the whole dialog size, so the
        /// margins, header and buttons fit around it.
        /// </summary>
        private System.Drawing.Size m_DialogMinSize = new Size(33, 127);

		public InfoDialog(HelpDialogType _HelpDialogType, DialogResources _DialogResources)
		{
            // This size is replaced when InitializeComponent sets ClientSize and again when the
            // Resize handler runs, so the final size comes from the control.
            Size = this.m_DialogMinSize;
			this.m_DialogType = _HelpDialogType;
			this.m_DialogResources = _DialogResources;
			this.InitializeComponent();

		    // Must run after InitializeComponent, because it uses panelControl and btnMoreInfo,
		    // which exist only after that call.
		    this.InitializeControls();
		}

		public HelpDialogType DialogType
		{
			get
			{
				return m_DialogType;
			}
		}

		/// <summary>
		/// Virtual, so a subclass can change how the body is filled. It runs from the constructor,
		/// before any subclass constructor body.
		/// </summary>
		protected virtual void InitializeControls()
		{
            EndConfigurationInfoControl currControl = this.getProperControl();
            if (currControl != null)
            {
                panelControl.Controls.Add(currControl);
            }

            // A null or empty MoreInfo keeps the button hidden, which is its designer default.
            btnMoreInfo.Visible = !string.IsNullOrEmpty(m_DialogResources.MoreInfo);
		}

        /// <summary>
        /// Maps each of the four dialog types to one control class. Any other value leaves the
        /// field null, so no control is added and the dialog keeps its designer size.
        /// </summary>
        private EndConfigurationInfoControl getProperControl()
        {
            switch (this.DialogType)
            {
                case HelpDialogType.StandardStartManually:

                    m_EndConfigurationInfoControl = new EndConfigurationPanel(m_DialogResources);
                    break;
                case HelpDialogType.StandardStartAutomatically:

                    m_EndConfigurationInfoControl = new TaskInfoControl(m_DialogResources);
                    break;
                case HelpDialogType.EnterpriseStartAutomatically:

                    m_EndConfigurationInfoControl = new ManagedObjectInfoControl(m_DialogResources);
                    break;
                case HelpDialogType.EnterpriseStartManually:

                    m_EndConfigurationInfoControl = new EndConfigurationPanel2(m_DialogResources);

                    break;
                default:
                    break;

            }
            if (m_EndConfigurationInfoControl != null)
            {
                // Sizes the form once at the current control size, then tracks later changes. For
                // example, a 300x200 control gives a 333x327 dialog.
                this.m_EndConfigurationInfoControl_Resize(this, EventArgs.Empty);
                this.m_EndConfigurationInfoControl.Resize += new EventHandler(m_EndConfigurationInfoControl_Resize);
            }

            return m_EndConfigurationInfoControl;
        }
        
        protected void m_EndConfigurationInfoControl_Resize(object sender, EventArgs e)
        {
            // Reads the field rather than the sender, so it is called directly with the form as
            // sender.
            this.Size = new Size(this.m_DialogMinSize.Width + this.m_EndConfigurationInfoControl.Size.Width,
                                 this.m_DialogMinSize.Height + this.m_EndConfigurationInfoControl.Size.Height);
        }

		private void btnMoreInfo_Click(object sender, EventArgs e)
		{
			try
			{
				// MoreInfo is handed to the shell as is, so a URL or a file path is opened by its
				// registered handler.
				Process.Start(m_DialogResources.MoreInfo);
			}
			catch (Exception _Exc)
			{
				// A failed launch is only traced, and the dialog stays open.
				Trace.TraceError(_Exc.ToString());
			}
		}

		private void Button_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void pictureBox_Paint(object sender, PaintEventArgs e)
		{
			// Draws the stock information icon at the picture box origin instead of using a stored
			// image.
			e.Graphics.DrawIcon(SystemIcons.Information, 0, 0);
		}

		public bool IsDoNotShowSelected
		{
			get
			{
				return chbIsDoNotShowSelected.Checked;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.panelControl = new System.Windows.Forms.Panel();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.btnMoreInfo = new System.Windows.Forms.Button();
			this.chbIsDoNotShowSelected = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("BatangChe", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World, ((byte)(204)));
			this.label1.Location = new System.Drawing.Point(54, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(174, 15);
			this.label1.TabIndex = 1;
			this.label1.Text = "Configuration Completed";
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(280, 64);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 30;
			this.btnClose.Text = "&Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.Button_Click);
			// 
			// panelControl
			// 
			this.panelControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelControl.AutoSize = true;
			this.panelControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelControl.Location = new System.Drawing.Point(12, 57);
			this.panelControl.Name = "panelControl";
			this.panelControl.Size = new System.Drawing.Size(0, 0);
			this.panelControl.TabIndex = 2;
			// 
			// pictureBox
			// 
			this.pictureBox.Location = new System.Drawing.Point(12, 12);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(36, 36);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox.TabIndex = 21;
			this.pictureBox.TabStop = false;
			this.pictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Paint);
			// 
			// btnMoreInfo
			// 
			this.btnMoreInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnMoreInfo.Location = new System.Drawing.Point(199, 64);
			this.btnMoreInfo.Name = "btnMoreInfo";
			this.btnMoreInfo.Size = new System.Drawing.Size(75, 23);
			this.btnMoreInfo.TabIndex = 20;
			this.btnMoreInfo.Text = "&More Info...";
			this.btnMoreInfo.UseVisualStyleBackColor = true;
			this.btnMoreInfo.Visible = false;
			this.btnMoreInfo.Click += new EventHandler(this.btnMoreInfo_Click);
			// 
			// chbIsDoNotShowSelected
			// 
			this.chbIsDoNotShowSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chbIsDoNotShowSelected.AutoSize = true;
			this.chbIsDoNotShowSelected.Location = new System.Drawing.Point(15, 68);
			this.chbIsDoNotShowSelected.Name = "chbIsDoNotShowSelected";
			this.chbIsDoNotShowSelected.Size = new System.Drawing.Size(182, 17);
			this.chbIsDoNotShowSelected.TabIndex = 26;
			this.chbIsDoNotShowSelected.Text = "Do not show this dialog next time";
			this.chbIsDoNotShowSelected.UseVisualStyleBackColor = true;
			// 
			// InfoDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(367, 99);
			this.Controls.Add(this.chbIsDoNotShowSelected);
			this.Controls.Add(this.btnMoreInfo);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.panelControl);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "InfoDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
