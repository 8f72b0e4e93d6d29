/*
 * Edits an inclusive scan range in two address boxes plus a private list of excluded ranges that
 * the Exclude dialog maintains. Initialize loads an existing source; Source builds a new range
 * source from the boxes and a copy of the exclusions on each read, and both validation methods
 * read it and report through message boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
	public class IPRangeUserControl : UserControl, ISharedObjectSourceUserControl
	{
		IContainer components;
		private Button excludeButton;
		private IPAddressControl ipAddress2;
		private Label label1;
		private IPAddressControl ipAddress1;
		private Label label2;
		private List<string> disallowedNames;
		private string errorMessageCaption = "Scan Job Profile Errors";
		private List<IPRange> excIpRanges = new List<IPRange>();

		public IPRangeUserControl()
		{
			this.InitializeComponent();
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
			this.excludeButton = new System.Windows.Forms.Button();
			this.ipAddress2 = new IPAddressControl();
			this.label1 = new System.Windows.Forms.Label();
			this.ipAddress1 = new IPAddressControl();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// excludeButton
			// 
			this.excludeButton.Location = new System.Drawing.Point(322, 3);
			this.excludeButton.Name = "excludeButton";
			this.excludeButton.Size = new System.Drawing.Size(75, 23);
			this.excludeButton.TabIndex = 2;
			this.excludeButton.Text = "Exclude...";
			this.excludeButton.UseVisualStyleBackColor = true;
			this.excludeButton.Click += delegate(object sender, EventArgs e) {
				ExcIpRangeForm f = new ExcIpRangeForm(excIpRanges);
				if (f.ShowDialog() == DialogResult.OK)
					this.excIpRanges = f.IPRanges;
			};
			// 
			// ipAddress2
			// 
			this.ipAddress2.AllowInternalTab = false;
			this.ipAddress2.AutoHeight = true;
			this.ipAddress2.BackColor = System.Drawing.SystemColors.Window;
			this.ipAddress2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ipAddress2.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.ipAddress2.Location = new System.Drawing.Point(208, 5);
			this.ipAddress2.Name = "ipAddress2";
			this.ipAddress2.ReadOnly = false;
			this.ipAddress2.Size = new System.Drawing.Size(108, 20);
			this.ipAddress2.TabIndex = 1;
			this.ipAddress2.Text = "   .   .   .   ";
			this.ipAddress2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.IPRangeUserControl_KeyUp);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(164, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "through";
			// 
			// ipAddress1
			// 
			this.ipAddress1.AllowInternalTab = false;
			this.ipAddress1.AutoHeight = true;
			this.ipAddress1.BackColor = System.Drawing.SystemColors.Window;
			this.ipAddress1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ipAddress1.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.ipAddress1.Location = new System.Drawing.Point(50, 5);
			this.ipAddress1.Name = "ipAddress1";
			this.ipAddress1.ReadOnly = false;
			this.ipAddress1.Size = new System.Drawing.Size(108, 20);
			this.ipAddress1.TabIndex = 0;
			this.ipAddress1.Text = "   .   .   .   ";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(0, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(45, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Include:";
			// 
			// IPRangeUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.excludeButton);
			this.Controls.Add(this.ipAddress2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ipAddress1);
			this.Name = "IPRangeUserControl";
			this.Size = new System.Drawing.Size(400, 29);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region ISharedObjectSourceUserControl Members

		public string ErrorMessageCaption
		{
			get { return this.errorMessageCaption; }
			set { this.errorMessageCaption = value; }
		}

		public void Initialize(IPRangeSource source, List<string> disallowedNames)
		{
			byte[] startIPBytes = source.IncludeRange.StartIP.ToBytes();
			byte[] endIPBytes = source.IncludeRange.EndIP.ToBytes();
			this.ipAddress1.SetAddressBytes(startIPBytes);
			this.ipAddress2.SetAddressBytes(endIPBytes);
			// GetRange over the whole list yields a separate list, so later dialog results replace
			// this control's list without touching the source's.
			this.excIpRanges = source.ExcludeRanges != null ? source.ExcludeRanges.GetRange(0, source.ExcludeRanges.Count) : new List<IPRange>();
			this.disallowedNames = disallowedNames;
		}

		public void Initialize(List<string> disallowedNames)
		{
			this.disallowedNames = disallowedNames;
			// With no disallowed names the Exclude button starts disabled; a key release in the
			// end box re-enables it once the range validates.
			if (disallowedNames.Count == 0)
				this.excludeButton.Enabled = false;
		}

		public SharedObjectSource Source
		{
			get
			{
				return new IPRangeSource(RangeIPRange, this.excIpRanges.GetRange(0, this.excIpRanges.Count));
			}
		}

		public bool ValidateSource()
		{
			string errorMessage = string.Empty;
			bool valid = this.Source.Validate(out errorMessage);
			if (!valid)
			{
				MessageBox.Show(errorMessage, this.ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			// The scope text is lowercased before lookup, so disallowedNames entries only match
			// when stored in lowercase; this runs even after a validation failure.
			if (this.disallowedNames.Contains(this.Source.ToStringEx().ToLower()))
			{
				MessageBox.Show(string.Format(Util.lw, "You already have the specified scope"), this.ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				valid = false;
			}
			return valid;
		}

		public bool ValidateRangeSize(uint max)
		{
			IPRangeSource source = this.Source as IPRangeSource;
			uint startIP = source.IncludeRange.StartIP.UInt;
			uint endIP = source.IncludeRange.EndIP.UInt;
			// The span is the difference of the two UInt values; a span equal to max already
			// counts as large, and answering Yes accepts it.
			bool ok = (endIP - startIP) < max;
			if (!ok)
			{
				DialogResult r = MessageBox.Show("The range is large and the scan job will take a lot of time. Would you like to continue?",
					"Scan Job Profile Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				ok = r == DialogResult.Yes;
			}
			return ok;
		}

		#endregion

		private IPRange RangeIPRange
		{
			get
			{
				return new IPRange(ipAddress1.GetAddressBytes(), ipAddress2.GetAddressBytes());
			}
		}


		/// <summary>
		/// Wired only to the end box's KeyUp, so edits in the start box alone do not refresh the
		/// button.
		/// </summary>
		private void IPRangeUserControl_KeyUp(object sender, EventArgs e)
		{
			if (this.Source.Validate())
				excludeButton.Enabled = true;
			else
				excludeButton.Enabled = false;
		}
	}
}
