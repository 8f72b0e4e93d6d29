/*
 * Edits one name-based source, such as a computer name, file share path or SQL instance, in a text
 * box with an optional Browse button that opens a network folder or computer picker. Initialize
 * sets the labels, the picker and the source type from an existing source; Source then creates a
 * fresh instance of that same type holding only the trimmed text. ValidateSource rejects names
 * found in disallowedNames, ignoring case, before running the source's own validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;
using PrivaLio;

namespace sessioninterfaces.DiscoveryControls
{
	public class NameUserControl : UserControl, ISharedObjectSourceUserControl
	{
		IContainer components;
		private Label hintLabel;
		private Label nameLabel;
		private System.Windows.Forms.TextBox textBox1;
		private Button button1;
		private string errorMessageCaption = "Scan Job Profile Errors";
		private Type sharedObjectSourceType;
		private List<string> disallowedNames;
		private FolderBrowser fb = new FolderBrowser();

		public NameUserControl()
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
			this.hintLabel = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// hintLabel
			// 
			this.hintLabel.AutoSize = true;
			this.hintLabel.Location = new System.Drawing.Point(47, 27);
			this.hintLabel.Name = "hintLabel";
			this.hintLabel.Size = new System.Drawing.Size(345, 13);
			this.hintLabel.TabIndex = 3;
			this.hintLabel.Text = "label1";
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(0, 6);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(38, 13);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Name:";
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(50, 3);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(266, 20);
			this.textBox1.TabIndex = 1;
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point(322, 1);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 2;
			this.button1.Text = "Browse...";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += delegate(object sender, EventArgs e)
			{
				if (fb.ShowDialog(FindForm(), CsIdl.CSIDL_NETWORK) == DialogResult.OK)
					this.textBox1.Text = !string.IsNullOrEmpty(fb.DirectoryPath) ? fb.DirectoryPath : fb.DisplayName;
			};
			// 
			// NameUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.button1);
			this.Controls.Add(this.hintLabel);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.textBox1);
			this.Name = "NameUserControl";
			this.Size = new System.Drawing.Size(397, 46);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region ISharedObjectSourceUserControl Members

		public string ErrorMessageCaption
		{
			get { return this.errorMessageCaption; }
			set { this.errorMessageCaption = value; }
		}

		public void Initialize(NameSource source, List<string> disallowedNames)
		{
			this.disallowedNames = disallowedNames ?? new List<string>();
			this.textBox1.Text = source.Name;
			this.hintLabel.Text = source.Hint;
			this.nameLabel.Text = source is WindowsFileShareSource ? "Path:" : "Name:";
			this.button1.Visible = !(source is SQLInstanceSource);
			// SQL instances hide Browse, so the text box widens to the hint label's width to fill
			// the space.
			if (!this.button1.Visible)
				this.textBox1.Width = this.hintLabel.Width;
			this.sharedObjectSourceType = source.GetType();

			// File shares browse with no flags so folders can be picked; other sources restrict
			// the picker to computers.
			this.fb.Flags = source is WindowsFileShareSource ? 0 : BrowseFlags.BIF_BROWSEFORCOMPUTER;
			if (source is ComputerNameSource)
				this.fb.Title = "Select a Computer";
			else if (source is WindowsFileShareSource)
				this.fb.Title = "Select a Folder";
		}

		public SharedObjectSource Source
		{
			get 
			{
				// Source depends on the type captured by Initialize, and Activator.CreateInstance
				// requires that type to have a public parameterless constructor.
				if (this.sharedObjectSourceType == null)
					throw new Exception("Please call the NameUserControl.Initialize() method to initialize this object.");
				NameSource x = (NameSource)Activator.CreateInstance(this.sharedObjectSourceType);
				x.Name = this.textBox1.Text.Trim();
				return x;
			}
		}

		public bool ValidateSource()
		{
			bool cancel = false;
			foreach (string sName in this.disallowedNames)
				if (String.Equals(sName, (this.Source as NameSource).Name, StringComparison.OrdinalIgnoreCase))
				{
					MessageBox.Show(Util.mx, Util.cl, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					cancel = true;
					break;
				}
			if (cancel)
				return false;
			string errmsg;
			bool valid = this.Source.Validate(out errmsg);
			if (!valid)
				MessageBox.Show(errmsg, this.ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return valid;
		}

		#endregion
	}
}
