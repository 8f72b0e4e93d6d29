/*
 * Small fixed dialog showing an animated progress indicator, a read-only description box and a
 * Cancel button that is hidden by default. It has no control box, and the indicator stops when the
 * form closes. KeyPreview lets the form notice Alt+F4, so the close that key press starts is
 * cancelled. Owners use DescriptionText, ShowCancel, and CancelClicked or ClosingForm to drive it.
 */
using System;
using System.Windows.Forms;

namespace sessioninterfaces
{
	public class WaitingForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private ProgressIndicator progressIndicator1;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.TextBox tbSingleText;
		/// <summary>
		/// Set by Alt+F4 and cleared by the next FormClosing, so it affects only one close.
		/// </summary>
		private bool forceClosing = false;

		public WaitingForm()
		{
			InitializeComponent();
			// Added after InitializeComponent, so this handler runs after WaitingForm_FormClosing.
			this.FormClosing += StopProgressOnClosing;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{ components.Dispose(); } base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitingForm));
			this.label1 = new System.Windows.Forms.Label();
			this.btCancel = new System.Windows.Forms.Button();
			this.progressIndicator1 = new ProgressIndicator();
			this.tbSingleText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label1.Location = new System.Drawing.Point(84, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 21);
			this.label1.TabIndex = 3;
			this.label1.Text = "Please Wait";
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(219, 72);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 0;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Visible = false;
			// 
			// progressIndicator1
			// 
			this.progressIndicator1.AnimationSpeed = 50;
			this.progressIndicator1.AutoStart = true;
			this.progressIndicator1.BackColor = System.Drawing.SystemColors.Control;
			this.progressIndicator1.CircleColor = System.Drawing.Color.FromArgb(0, 51, 153);
			this.progressIndicator1.Location = new System.Drawing.Point(3, 12);
			this.progressIndicator1.Name = "progressIndicator1";
			this.progressIndicator1.Size = new System.Drawing.Size(76, 76);
			this.progressIndicator1.TabIndex = 2;
			this.progressIndicator1.Text = "progressIndicator1";
			// 
			// tbSingleText
			// 
			this.tbSingleText.Location = new System.Drawing.Point(88, 33);
			this.tbSingleText.Multiline = true;
			this.tbSingleText.Name = "tbSingleText";
			this.tbSingleText.ReadOnly = true;
			this.tbSingleText.ScrollBars = ScrollBars.Vertical;
			this.tbSingleText.Size = new System.Drawing.Size(206, 33);
			this.tbSingleText.TabIndex = 4;
			// 
			// WaitingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(299, 102);
			this.ControlBox = false;
			this.Controls.Add(this.tbSingleText);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.progressIndicator1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaitingForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Processing...";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WaitingForm_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WaitingForm_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void StopProgressOnClosing(object sender, FormClosingEventArgs e)
		{
			this.progressIndicator1.Stop();
		}

		public string DescriptionText
		{
			get { return tbSingleText.Text; }
			set { tbSingleText.Text = value; }
		}

		/// <summary>
		/// Handlers attach directly to the button's Click event.
		/// </summary>
		public event System.EventHandler CancelClicked
		{
			add { btCancel.Click += value; }
			remove { btCancel.Click -= value; }
		}

		/// <summary>
		/// Handlers attach directly to the form's FormClosing event, alongside the two internal
		/// handlers.
		/// </summary>
		public event System.Windows.Forms.FormClosingEventHandler ClosingForm
		{
			add { this.FormClosing += value; }
			remove { this.FormClosing -= value; }
		}

		public bool ShowCancel
		{
			get { return btCancel.Visible; }
			// Showing the button also moves focus to it.
			set
			{
				btCancel.Visible = value;
				btCancel.Focus();
			}
		}

		private void WaitingForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// For Alt+F4, KeyDown sets the flag, and then this close, with reason UserClosing, is
			// cancelled. The flag is cleared either way.
			if (this.forceClosing)
			{
				if (e.CloseReason == CloseReason.UserClosing)
					e.Cancel = true;
				this.forceClosing = false;
			}
		}

		private void WaitingForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.Alt && e.KeyCode == Keys.F4)
				this.forceClosing = true;
		}
	}
}
