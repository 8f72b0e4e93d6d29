/*
 * Lets the user edit a task's custom rules on copies and write them back only on OK. The
 * constructor clones each rule of the TaskInfo into the private list, and FillRulesList shows only
 * Custom rules. Each row's Tag points to its rule object, so the checkbox, Properties and Remove
 * handlers all act on that object. Add and Properties open a RuleProp dialog with the existing
 * rule names and pass the free-version flag in and read it back out. OK replaces the task's whole
 * rule collection with the list, while Cancel just closes and leaves the task's rules as they
 * were.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using EventManager.Languages;
using PrivaLio;

namespace EventManager
{
	public partial class FormRules : Form
	{
		/// <summary>
		/// Working copies of all the task's rules, including non-Custom ones that get no row but
		/// are still written back on OK.
		/// </summary>
		private readonly List<ELMLib.Rule> rules;
		private readonly ELMLib.TaskInfo taskInfo;
		/// <summary>
		/// Passed into each RuleProp dialog and read back after it closes, so the flag persists
		/// across dialogs opened from this form.
		/// </summary>
		private bool isFreeVerWindowShowed = false;
		public bool IsFreeVerWindowShowed
		{
			get
			{
				return this.isFreeVerWindowShowed;
			}
			set
			{
				this.isFreeVerWindowShowed = value;
			}
		}

		/// <summary>
		/// Виджжет правила
		/// </summary>
		public FormRules(ELMLib.TaskInfo taskInfo)
		{
			InitializeComponent();
			this.lblMessage.Text = InternationalInformation.GetMessageText(InternationalCodes.A_RULES_2, null);
			this.taskInfo = taskInfo;
			// Rules are cloned so that edits made before Cancel never reach taskInfo.
			this.rules = new List<ELMLib.Rule>(this.taskInfo.RuleCollection.Count);
			foreach (ELMLib.Rule rule in this.taskInfo.RuleCollection)
			{
				this.rules.Add((ELMLib.Rule)rule.Clone());
			}
			this.AcceptButton = this.OK;
			this.CancelButton = this.Cancel;
			FillRulesList();
			MakeRulesEnabled();
			this.btnRemove.Enabled = this.btnProps.Enabled = this.lvRules.SelectedItems.Count > 0;
		}

		private void FillRulesList()
		{
			this.lvRules.Items.Clear();
			foreach (ELMLib.Rule rule in this.rules)
			{
				// Only Custom rules get a row; rules of other types stay in the list untouched.
				if (rule.Type == ELMLib.RuleType.Custom)
				{
					AddRuleToList(rule);
				}
			}
			MakeRulesEnabled();
		}


		private void AddRuleToList(ELMLib.Rule rule)
		{
			ListViewItem item = this.lvRules.Items.Add(rule.Name);
			item.SubItems.Add(rule.Description);

			// добавить к правилу список email-ов администраторов
			// если рассылка не выбрана - пустая строка
			// если выбраны дефолтные админские email-ы - текст
			// если что-то отличное от дефолтного - список email-ов
			if (!rule.SendAlerts)
				item.SubItems.Add(EmptyStrAdmins);
			else if (rule.UseDefaultAdmin)
				item.SubItems.Add(InternationalInformation.GetMessageText(InternationalCodes.A_RULES_7));
			else
				item.SubItems.Add(string.Join(", ", rule.AdminEmails.ToArray()));
	
			// Tag is assigned after Checked, so if ItemCheck fires here OnLVItemCheck finds a null
			// Tag and leaves the rule alone.
			item.Checked = rule.Enabled;
			item.Tag = rule;
		}

		private void MakeRulesEnabled()
		{
			bool rulesExist = this.lvRules.Items.Count != 0;
			this.btnRemove.Enabled = rulesExist;
			this.btnProps.Enabled = rulesExist;
			// Calling the selection handler last overrides the two assignments above, so the
			// buttons end up enabled only while a row is selected.
			OnLVSelectedIndexChanged(null, null);
		}


		private void OnBtnAddClick(object sender, EventArgs e)
		{
			ELMLib.Rule rule = new ELMLib.Rule();
			rule.SendAlerts = true;
			// Marking the rule Custom makes it appear in the list after the list is rebuilt.
			rule.Type = ELMLib.RuleType.Custom;
			RuleProp dlg = new RuleProp(rule, this.taskInfo);
			dlg.ExistingNames = GetRuleNames(this.rules);
			dlg.IsFreeVerWindowShowed = this.IsFreeVerWindowShowed;
			// The new rule is kept only when the dialog returns OK; otherwise it is dropped.
			if (DialogResult.OK == dlg.ShowDialog())
			{
				this.rules.Add(rule);
				AddRuleToList(rule);				
			}
			this.IsFreeVerWindowShowed = dlg.IsFreeVerWindowShowed;
			MakeRulesEnabled();
		}


		private void OnBtnPropsClick(object sender, EventArgs e)
		{
			if (0 == this.lvRules.SelectedItems.Count) return;
			ELMLib.Rule rule = (ELMLib.Rule)lvRules.SelectedItems[0].Tag;
			RuleProp dlg = new RuleProp(rule, this.taskInfo);
			dlg.ExistingNames = GetRuleNames(this.rules);
			// The list then holds only the other rules' names.
			dlg.ExistingNames.Remove(rule.Name);
			dlg.IsFreeVerWindowShowed = this.IsFreeVerWindowShowed;
			if (DialogResult.OK == dlg.ShowDialog())
			{
				AddRuleToList(rule);
			}
			this.IsFreeVerWindowShowed = dlg.IsFreeVerWindowShowed;
			// Rebuilding the whole list refreshes the edited row's texts and drops any duplicate
			// row added above.
			FillRulesList();
		}


		private void OnBtnRemoveClick(object sender, EventArgs e)
		{
			if (0 == this.lvRules.SelectedItems.Count) return;
			ELMLib.Rule rule = (ELMLib.Rule)this.lvRules.SelectedItems[0].Tag;
			// The row's Tag is the same object held in rules, so Remove finds it by reference.
			this.rules.Remove(rule);
			this.lvRules.Items.Remove(this.lvRules.SelectedItems[0]);
			MakeRulesEnabled();
		}

		private void OnBtnOkClick(object sender, EventArgs e)
		{
			bool userChangeRuleStatus = false;

			// The result is OK when at least one listed rule is enabled and No otherwise; for
			// example, two unchecked rows give No, yet the rules are still saved.
			foreach (ListViewItem item in this.lvRules.Items)
				if (((ELMLib.Rule)item.Tag).Enabled)
				{
					userChangeRuleStatus = true;
					break;
				}

			// Every rule in the list, Custom or not, replaces the task's collection.
			this.taskInfo.RuleCollection.Clear();
			foreach (ELMLib.Rule rule in this.rules)
			{
				this.taskInfo.RuleCollection.Add(rule);
			}
			this.DialogResult = userChangeRuleStatus ? DialogResult.OK : DialogResult.No;
			this.Close();
		}

		private void OnBtnCancelClick(object sender, EventArgs e)
		{
			this.Close();
		}

		private void OnLVItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (this.lvRules.Items[e.Index].Tag == null) return;
			bool isChecked = e.NewValue == System.Windows.Forms.CheckState.Checked;

			((ELMLib.Rule)this.lvRules.Items[e.Index].Tag).Enabled = isChecked;
			// A rule's filters follow its checked state.
			foreach (ELMLib.Filter filter in ((ELMLib.Rule)this.lvRules.Items[e.Index].Tag).IncludingFilters)
			{
				filter.Enabled = isChecked;
			}
		}

		private void OnLVSelectedIndexChanged(object sender, EventArgs e)
		{
			bool rulesSelected = this.lvRules.SelectedItems.Count > 0;
			this.btnProps.Enabled = this.btnRemove.Enabled = rulesSelected;
		}

		private void OnLVEnabledChanged(object sender, EventArgs e)
		{
			// When the list is re-enabled while empty, the buttons are refreshed and stay
			// disabled.
			if ((sender as Control).Enabled)
				if ((sender as ListView).Items.Count == 0)
					MakeRulesEnabled();

		}
		private List<string> GetRuleNames(List<ELMLib.Rule> rules)
		{
			List<string> names = new List<string>(rules.Count);
			foreach (ELMLib.Rule rule in rules)
			{
				names.Add(rule.Name);
			}
			return names;
		}
	}
}
