/*
 * Builds the rules dialog: a checkbox list view with name, description and recipient columns, the
 * Add, Properties and Remove buttons, and OK and Cancel. It also fills in localized texts and
 * wires the event handlers that FormRules uses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EventManager.Languages;
using System.Collections.Generic;

namespace EventManager
{
	partial class FormRules
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRules));
			this.lvRules = new System.Windows.Forms.ListView();
			this.lvRulesColumnRuleName = new System.Windows.Forms.ColumnHeader();
			this.lvRulesColumnRuleDescription = new System.Windows.Forms.ColumnHeader();
			this.lvRulesColumnAddEmail = new System.Windows.Forms.ColumnHeader();
			this.btnProps = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.label21 = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lvRules
			// 
			this.lvRules.CheckBoxes = true;
			this.lvRules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.lvRulesColumnRuleName,
            this.lvRulesColumnRuleDescription,
            this.lvRulesColumnAddEmail});
			this.lvRules.FullRowSelect = true;
			this.lvRules.GridLines = true;
			this.lvRules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvRules.HideSelection = false;
			this.lvRules.Location = new System.Drawing.Point(13, 66);
			this.lvRules.MultiSelect = false;
			this.lvRules.Name = "lvRules";
			this.lvRules.Size = new System.Drawing.Size(441, 134);
			this.lvRules.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lvRules.TabIndex = 1;
			this.lvRules.UseCompatibleStateImageBehavior = false;
			this.lvRules.View = System.Windows.Forms.View.Details;
			this.lvRules.EnabledChanged += new System.EventHandler(this.OnLVEnabledChanged);
			this.lvRules.SelectedIndexChanged += new System.EventHandler(this.OnLVSelectedIndexChanged);
			this.lvRules.ItemCheck += new ItemCheckEventHandler(this.OnLVItemCheck);
			// 
			// lvRulesColumnRuleName
			// 
			this.lvRulesColumnRuleName.Text = InternationalInformation.GetMessageText(InternationalCodes.A_RULE_TASK_NAME);
			this.lvRulesColumnRuleName.Width = 140;
			// 
			// lvRulesColumnRuleDescription
			// 
			this.lvRulesColumnRuleDescription.Text = InternationalInformation.GetMessageText(InternationalCodes.A_RULES_6);
			this.lvRulesColumnRuleDescription.Width = 130;
			// 
			// lvRulesColumnAddEmail
			// 
			this.lvRulesColumnAddEmail.Text = InternationalInformation.GetMessageText(InternationalCodes.A_RULES_8);
			this.lvRulesColumnAddEmail.Width = 149;
			// 
			// btnProps
			// 
			this.btnProps.Location = new System.Drawing.Point(460, 95);
			this.btnProps.Name = "btnProps";
			this.btnProps.Size = new System.Drawing.Size(75, 23);
			this.btnProps.TabIndex = 4;
			this.btnProps.Text = InternationalInformation.GetCaptionText(InternationalCodes.A_COMMON_PROPERTIES);
			this.btnProps.UseVisualStyleBackColor = true;
			this.btnProps.Click += new System.EventHandler(this.OnBtnPropsClick);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(460, 124);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 3;
			this.btnRemove.Text = InternationalInformation.GetCaptionText(InternationalCodes.A_COMMON_REMOVE);
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.OnBtnRemoveClick);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(460, 66);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 2;
			this.btnAdd.Text = InternationalInformation.GetCaptionText(InternationalCodes.A_COMMON_ADD);
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.OnBtnAddClick);
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(10, 50);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(82, 13);
			this.label21.TabIndex = 0;
			this.label21.Text = InternationalInformation.GetCaptionText(InternationalCodes.A_COMMON_RULES_ASSIGNED);
			// 
			// OK
			// 
			this.OK.Location = new System.Drawing.Point(379, 206);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(75, 23);
			this.OK.TabIndex = 5;
			this.OK.Text = "OK";
			this.OK.UseVisualStyleBackColor = true;
			this.OK.Click += new System.EventHandler(this.OnBtnOkClick);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(460, 206);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 23);
			this.Cancel.TabIndex = 6;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			this.Cancel.Click += new System.EventHandler(this.OnBtnCancelClick);
			// 
			// label1
			// 
			this.lblMessage.Location = new System.Drawing.Point(10, 9);
			this.lblMessage.Margin = new System.Windows.Forms.Padding(0);
			this.lblMessage.Name = "label1";
			this.lblMessage.Size = new System.Drawing.Size(525, 30);
			this.lblMessage.TabIndex = 7;
			this.lblMessage.Tag = string.Empty;
			this.lblMessage.Text = InternationalInformation.GetCaptionText(InternationalCodes.A_RULES_1);
			// 
			// FormRules
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(547, 241);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lvRules);
			this.Controls.Add(this.btnProps);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.label21);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormRules";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = InternationalInformation.GetWindowText(InternationalCodes.AT_RULES, EventManager.Languages.InternationalConsts.Msgs_EventManager);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Checkbox list sorted by name; each item's Tag holds the rule it shows.
		/// </summary>
		private ListView lvRules;
		private ColumnHeader lvRulesColumnRuleName;
		private ColumnHeader lvRulesColumnRuleDescription;
		private Label lblMessage;
		private Button btnProps;
		private Button btnRemove;
		private Button btnAdd;
		private Label label21;
		private Button OK;
		private Button Cancel;
		private ColumnHeader lvRulesColumnAddEmail;
	}
}
