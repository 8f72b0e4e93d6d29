/*
 * Edits the event logs, including filters, excluding filters and use-filter flag of the Filters
 * object handed to the constructor. Each list view item keeps its EventLog or Filter in Tag, and
 * add, edit and delete handlers change the Filters object at once before updating the list. Cancel
 * only closes the form, so changes already made stay in the Filters object; OK writes only
 * UseFilter. Button states are recomputed after each change by UpdateOK, UpdateControls and the
 * selection handlers. Static name lists are rebuilt just before each child dialog opens.
 */
namespace CollectFilterLib
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
   using CollectFilterLib.Filters;
   using EventCollectorLib;
   using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for FormFilters.
	/// </summary>
	public class FormFilters : Form
	{
		private IContainer components;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private Button buttonLogAdd;
		private Button buttonLogDelete;
		private Button buttonOk;
		private Button buttonCancel;
		private Label label1;
		private CheckBox checkBoxUseFilter;
		private Label label2;
		private Button buttonExcludeEdit;
		private Button buttonExcludeDelete;
		private Button buttonExcludeAdd;
		private Button buttonIZdalChange;
		private Button buttonIncludeChange;
		private Button buttonIncludeDelete;
		private ListView listViewBlock;
		private ListView listViewUnblock;
		private Label LabelBlock;
		private ListView listViewLogs;
		private ColumnHeader columnName;
		private ColumnHeader columnFilterInfo;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnFilter;
		private ColumnHeader columnHeader2;
		/// <summary>
		/// Every add and remove goes through this object, so it is changed while the dialog is
		/// still open.
		/// </summary>
		private EventCollectorLib.Filters filters;
		
      /// <summary>
      /// Lowercased display names of the current excluding or including filters. FillNamesList
      /// recreates both lists on each call but fills only one of them.
      /// </summary>
      public static List<String> e_fil_names;
      public static List<String> i_fil_names;
      /// <summary>
      /// Assigned only by Fill_AV_EL.
      /// </summary>
      public static ArrayList Available_Event_logs;
      /// <summary>
      /// Lowercased names of the listed logs, rebuilt each time the add-log button is clicked.
      /// </summary>
      public static List<String> l_logs;
      /// <summary>
      /// InitializeComponent must run first because every later step uses its controls. Setting
      /// Checked raises CheckedChanged only if the value changes, and UpdateControls is then called
      /// again explicitly.
      /// </summary>
      public FormFilters(EventCollectorLib.Filters Filters)
		{
			InitializeComponent();
			this.filters=Filters;
			
			AcceptButton=buttonOk;
			CancelButton=buttonCancel;

			foreach(EventLog eventLog in filters.EventLogs)
				AddLog(eventLog);
			checkBoxUseFilter.Checked=filters.UseFilter;

			FillListBox();
         FormFilterProp.is_rule_filter= false;
         FormFilterProp.is_NCM_filter = false;
         UpdateControls();

         // No item is selected yet, so these lines disable the delete and edit buttons that
         // UpdateControls may have enabled.
         buttonLogDelete.Enabled=listViewLogs.SelectedItems.Count > 0;
         buttonIncludeChange.Enabled = buttonIZdalChange.Enabled = listViewBlock.SelectedItems.Count > 0;
         buttonExcludeDelete.Enabled = buttonExcludeEdit.Enabled = listViewUnblock.SelectedItems.Count > 0;
			}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		

		#region Windows Form Designer generated code
	
		/// <summary>
		/// Besides layout, this wires several inline handlers. Leaving the log list re-evaluates
		/// the log delete button. buttonIncludeChange, captioned as delete, removes the selected
		/// including filter by Guid. buttonIncludeDelete, captioned as add, opens the add dialog.
		/// Cancel simply closes the form.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFilters));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.LabelBlock = new System.Windows.Forms.Label();
            this.listViewLogs = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.buttonLogDelete = new System.Windows.Forms.Button();
            this.buttonLogAdd = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listViewUnblock = new System.Windows.Forms.ListView();
            this.columnFilter = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.listViewBlock = new System.Windows.Forms.ListView();
            this.columnFilterInfo = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.buttonExcludeEdit = new System.Windows.Forms.Button();
            this.buttonExcludeDelete = new System.Windows.Forms.Button();
            this.buttonExcludeAdd = new System.Windows.Forms.Button();
            this.buttonIZdalChange = new System.Windows.Forms.Button();
            this.buttonIncludeChange = new System.Windows.Forms.Button();
            this.buttonIncludeDelete = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxUseFilter = new System.Windows.Forms.CheckBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(360, 366);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.LabelBlock);
            this.tabPage1.Controls.Add(this.listViewLogs);
            this.tabPage1.Controls.Add(this.buttonLogDelete);
            this.tabPage1.Controls.Add(this.buttonLogAdd);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(352, 340);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Источники";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // LabelBlock
            // 
            this.LabelBlock.AutoSize = true;
            this.LabelBlock.Location = new System.Drawing.Point(6, 3);
            this.LabelBlock.Name = "LabelBlock";
            this.LabelBlock.Size = new System.Drawing.Size(64, 13);
            this.LabelBlock.TabIndex = 4;
            this.LabelBlock.Text = "Добавление";
            // 
            // listViewLogs
            // 
            this.listViewLogs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName});
            this.listViewLogs.FullRowSelect = true;
            this.listViewLogs.GridLines = true;
            this.listViewLogs.HideSelection = false;
            this.listViewLogs.Location = new System.Drawing.Point(6, 19);
            this.listViewLogs.MultiSelect = false;
            this.listViewLogs.Name = "listViewLogs";
            this.listViewLogs.Size = new System.Drawing.Size(259, 315);
            this.listViewLogs.TabIndex = 3;
            this.listViewLogs.UseCompatibleStateImageBehavior = false;
            this.listViewLogs.View = System.Windows.Forms.View.Details;
            this.listViewLogs.SelectedIndexChanged += new System.EventHandler(this.listViewLogs_SelectedIndexChanged);
            this.listViewLogs.Leave += delegate(Object s, EventArgs ee)
            {
                listViewLogs_SelectedIndexChanged(null, new EventArgs());                
            };
            // 
            // columnName
            // 
            this.columnName.Text = "Имя";
            this.columnName.Width = 231;
            // 
            // buttonLogDelete
            // 
            this.buttonLogDelete.Location = new System.Drawing.Point(271, 48);
            this.buttonLogDelete.Name = "buttonLogDelete";
            this.buttonLogDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonLogDelete.TabIndex = 2;
            this.buttonLogDelete.Text = "Удалить";
            this.buttonLogDelete.UseVisualStyleBackColor = true;
            this.buttonLogDelete.Click += new System.EventHandler(this.buttonLogDelete_Click);
            // 
            // buttonLogAdd
            // 
            this.buttonLogAdd.Location = new System.Drawing.Point(271, 19);
            this.buttonLogAdd.Name = "buttonLogAdd";
            this.buttonLogAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonLogAdd.TabIndex = 1;
            this.buttonLogAdd.Text = "Добавить...";
            this.buttonLogAdd.UseVisualStyleBackColor = true;
            this.buttonLogAdd.Click += new System.EventHandler(this.buttonLogAdd_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.listViewUnblock);
            this.tabPage2.Controls.Add(this.listViewBlock);
            this.tabPage2.Controls.Add(this.buttonExcludeEdit);
            this.tabPage2.Controls.Add(this.buttonExcludeDelete);
            this.tabPage2.Controls.Add(this.buttonExcludeAdd);
            this.tabPage2.Controls.Add(this.buttonIZdalChange);
            this.tabPage2.Controls.Add(this.buttonIncludeChange);
            this.tabPage2.Controls.Add(this.buttonIncludeDelete);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.label1);
            this.tabPage2.Controls.Add(this.checkBoxUseFilter);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(352, 340);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Фильтрация";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // listViewUnblock
            // 
            this.listViewUnblock.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnFilter,
            this.columnHeader2});
            this.listViewUnblock.FullRowSelect = true;
            this.listViewUnblock.GridLines = true;
            this.listViewUnblock.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewUnblock.HideSelection = false;
            this.listViewUnblock.Location = new System.Drawing.Point(6, 201);
            this.listViewUnblock.MultiSelect = false;
            this.listViewUnblock.Name = "listViewUnblock";
            this.listViewUnblock.Size = new System.Drawing.Size(259, 133);
            this.listViewUnblock.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewUnblock.TabIndex = 12;
            this.listViewUnblock.UseCompatibleStateImageBehavior = false;
            this.listViewUnblock.View = System.Windows.Forms.View.Details;
            this.listViewUnblock.EnabledChanged += new System.EventHandler(this.listView_EnabledChanged);
            this.listViewUnblock.SelectedIndexChanged += new System.EventHandler(this.listViewExclude_SelectedIndexChanged);
            // 
            // columnFilter
            // 
            this.columnFilter.Text = "Имя";
            this.columnFilter.Width = 111;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Описание";
            this.columnHeader2.Width = 127;
            // 
            // listViewBlock
            // 
            this.listViewBlock.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnFilterInfo,
            this.columnHeader1});
            this.listViewBlock.FullRowSelect = true;
            this.listViewBlock.GridLines = true;
            this.listViewBlock.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewBlock.HideSelection = false;
            this.listViewBlock.Location = new System.Drawing.Point(6, 42);
            this.listViewBlock.MultiSelect = false;
            this.listViewBlock.Name = "listViewBlock";
            this.listViewBlock.Size = new System.Drawing.Size(259, 133);
            this.listViewBlock.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewBlock.TabIndex = 11;
            this.listViewBlock.UseCompatibleStateImageBehavior = false;
            this.listViewBlock.View = System.Windows.Forms.View.Details;
            this.listViewBlock.EnabledChanged += new System.EventHandler(this.listView_EnabledChanged);
            this.listViewBlock.SelectedIndexChanged += new System.EventHandler(this.listViewInclude_SelectedIndexChanged);
            // 
            // columnFilterInfo
            // 
            this.columnFilterInfo.Text = "Имя";
            this.columnFilterInfo.Width = 111;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Описание";
            this.columnHeader1.Width = 127;
            // 
            // buttonExcludeEdit
            // 
            this.buttonExcludeEdit.Location = new System.Drawing.Point(271, 259);
            this.buttonExcludeEdit.Name = "buttonExcludeEdit";
            this.buttonExcludeEdit.Size = new System.Drawing.Size(75, 23);
            this.buttonExcludeEdit.TabIndex = 10;
            this.buttonExcludeEdit.Text = "Изменить...";
            this.buttonExcludeEdit.UseVisualStyleBackColor = true;
            this.buttonExcludeEdit.Click += new System.EventHandler(this.buttonExcludeEdit_Click);
            // 
            // buttonExcludeDelete
            // 
            this.buttonExcludeDelete.Location = new System.Drawing.Point(271, 230);
            this.buttonExcludeDelete.Name = "buttonExcludeDelete";
            this.buttonExcludeDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonExcludeDelete.TabIndex = 9;
            this.buttonExcludeDelete.Text = "Удалить";
            this.buttonExcludeDelete.UseVisualStyleBackColor = true;
            this.buttonExcludeDelete.Click += new System.EventHandler(this.buttonExcludeDelete_Click);
            // 
            // buttonExcludeAdd
            // 
            this.buttonExcludeAdd.Location = new System.Drawing.Point(271, 201);
            this.buttonExcludeAdd.Name = "buttonExcludeAdd";
            this.buttonExcludeAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonExcludeAdd.TabIndex = 8;
            this.buttonExcludeAdd.Text = "Добавить...";
            this.buttonExcludeAdd.UseVisualStyleBackColor = true;
            this.buttonExcludeAdd.Click += new System.EventHandler(this.buttonExcludeAdd_Click);
            // 
            // buttonIZdalChange
            // 
            this.buttonIZdalChange.Location = new System.Drawing.Point(271, 100);
            this.buttonIZdalChange.Name = "buttonIZdalChange";
            this.buttonIZdalChange.Size = new System.Drawing.Size(75, 23);
            this.buttonIZdalChange.TabIndex = 7;
            this.buttonIZdalChange.Text = "Изменить...";
            this.buttonIZdalChange.UseVisualStyleBackColor = true;
            this.buttonIZdalChange.Click += new System.EventHandler(this.buttonIzDAL_Change_Click);
            // 
            // buttonIncludeChange
            // 
            this.buttonIncludeChange.Location = new System.Drawing.Point(271, 71);
            this.buttonIncludeChange.Name = "buttonIncludeChange";
            this.buttonIncludeChange.Size = new System.Drawing.Size(75, 23);
            this.buttonIncludeChange.TabIndex = 6;
            this.buttonIncludeChange.Text = "Удалить";
            this.buttonIncludeChange.UseVisualStyleBackColor = true;
            this.buttonIncludeChange.Click += new System.EventHandler(delegate(Object s, EventArgs ee)
            {
                if (listViewBlock.SelectedItems.Count == 0)
                    return;
                Filter filter_iz_DALa = (Filter)listViewBlock.SelectedItems[0].Tag;
                filters.RemoveFilter(filter_iz_DALa.Guid);
                listViewBlock.Items.Remove(listViewBlock.SelectedItems[0]);
                UpdateOK();
            });
            // 
            // buttonIncludeDelete
            // 
            this.buttonIncludeDelete.Location = new System.Drawing.Point(271, 42);
            this.buttonIncludeDelete.Name = "buttonIncludeDelete";
            this.buttonIncludeDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonIncludeDelete.TabIndex = 5;
            this.buttonIncludeDelete.Text = "Добавить...";
            this.buttonIncludeDelete.UseVisualStyleBackColor = true;
            this.buttonIncludeDelete.Click += new System.EventHandler(this.buttonIzDALAdd_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 185);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Удаление в ДАЛ";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Добавление в ДАЛ";
            // 
            // checkBoxUseFilter
            // 
            this.checkBoxUseFilter.AutoSize = true;
            this.checkBoxUseFilter.Location = new System.Drawing.Point(6, 6);
            this.checkBoxUseFilter.Name = "checkBoxUseFilter";
            this.checkBoxUseFilter.Size = new System.Drawing.Size(83, 17);
            this.checkBoxUseFilter.TabIndex = 0;
            this.checkBoxUseFilter.Text = "Использовать";
            this.checkBoxUseFilter.UseVisualStyleBackColor = true;
            this.checkBoxUseFilter.CheckedChanged += new System.EventHandler(this.checkBoxUseFilter_CheckedChanged);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(216, 384);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(297, 384);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(delegate(Object s, EventArgs ee)
            {
                Close();
            });
            // 
            // FormFilters
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 419);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFilters";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Параметры фильтрации";
            this.Load += new System.EventHandler(this.FormFilters_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        /// <summary>
        /// Clearing the lists drops any selection, so both selection handlers are called afterwards
        /// to disable the edit and delete buttons.
        /// </summary>
        private void FillListBox()
        {
            listViewBlock.Items.Clear();
            foreach (Filter filterInfo in filters.IncludingFilters)
                AddFilterInfo(listViewBlock, filterInfo);

            listViewUnblock.Items.Clear();
            foreach (Filter item in filters.ExcludingFilters)
                AddFilterInfo(listViewUnblock, item);

            listViewInclude_SelectedIndexChanged(null, new EventArgs());
            listViewExclude_SelectedIndexChanged(null, new EventArgs());

        }

        /// <summary>
        /// The EventLog is kept in Tag because buttonLogDelete_Click casts it back to find the name
        /// to remove.
        /// </summary>
        private void AddLog(EventLog eventLog)
        {
            ListViewItem lvItem = listViewLogs.Items.Add(eventLog.Name);
            if (lvItem != null)
            {
                lvItem.Tag = eventLog;
            }
        }

        /// <summary>
        /// The first column is DisplayName and the second is Description. Tag holds the Filter
        /// whose Guid the delete handlers pass to RemoveFilter. Both lists sort ascending, so an
        /// item's position follows its name, not insertion order.
        /// </summary>
        private void AddFilterInfo(ListView listView, Filter filterInfo)
        {
            ListViewItem lvItem = listView.Items.Add(filterInfo.DisplayName);
            lvItem.SubItems.Add(filterInfo.Description);
            if (lvItem != null)
            {
                lvItem.Tag = filterInfo;
            }
        }

        /// <summary>
        /// When the use-filter box is unchecked, the add buttons and both filter lists are
        /// disabled. Their items are kept.
        /// </summary>
        private void UpdateControls()
        {
            UpdateOK();
            buttonIncludeDelete.Enabled = checkBoxUseFilter.Checked;
            buttonExcludeAdd.Enabled = checkBoxUseFilter.Checked;
            listViewBlock.Enabled = checkBoxUseFilter.Checked;
            listViewUnblock.Enabled = checkBoxUseFilter.Checked;
        }

      private void checkBoxUseFilter_CheckedChanged(object sender, EventArgs e)
      {
          UpdateControls();
      }

      /// <summary>
      /// Removes every '*' from the resource text, then splits it on '\n'. For example, "A*\nB"
      /// becomes ["A", "B"]. With "\r\n" line ends, entries keep a trailing '\r'.
      /// </summary>
      public static void Fill_AV_EL()
      {

          string str = ResourceStrings.GetStringK();
          str = str.Replace("*", string.Empty);
          String[] println = str.Split('\n');

          Available_Event_logs = new ArrayList(println);
      }


        /// <summary>
        /// If filtering is on but both lists are empty, the flag is cleared, so UseFilter is saved
        /// as false.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (checkBoxUseFilter.Checked && listViewUnblock.Items.Count == 0 && listViewBlock.Items.Count == 0)
                checkBoxUseFilter.Checked = false;
            filters.UseFilter = checkBoxUseFilter.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Leaves the OK button untouched. It first enables buttons by item counts and the
        /// checkbox. The three closing calls then recompute the same buttons from the current
        /// selection, so in the end selection decides.
        /// </summary>
        private void UpdateOK()
        {
            bool oKEnabled = true;
            if (listViewLogs.Items.Count == 0)
                oKEnabled = false;

            buttonLogDelete.Enabled = oKEnabled;

            oKEnabled = checkBoxUseFilter.Checked;

            if (listViewBlock.Items.Count == 0)
                oKEnabled = false;

            buttonIncludeChange.Enabled = oKEnabled;
            buttonIZdalChange.Enabled = oKEnabled;

            oKEnabled = checkBoxUseFilter.Checked;

            if (listViewUnblock.Items.Count == 0)
                oKEnabled = false;

            buttonExcludeDelete.Enabled = oKEnabled;
            buttonExcludeEdit.Enabled = oKEnabled;

            listViewLogs_SelectedIndexChanged(null, new EventArgs());
            listViewInclude_SelectedIndexChanged(null, new EventArgs());
            listViewExclude_SelectedIndexChanged(null, new EventArgs());
        }

        /// <summary>
        /// The log is removed from the Filters object by name before its list item is removed.
        /// </summary>
        private void buttonLogDelete_Click(object sender, EventArgs e)
        {
            if (listViewLogs.SelectedItems.Count == 0)
                return;
            EventLog eventLog = (EventLog)listViewLogs.SelectedItems[0].Tag;
            filters.RemoveLog(eventLog.Name);

            listViewLogs.Items.Remove(listViewLogs.SelectedItems[0]);

            UpdateOK();
        }

      /// <summary>
      /// false collects including-filter names, true collects excluding-filter names.
      /// </summary>
      private void FillNamesList(bool e)
      {
          e_fil_names = new List<string>();
          i_fil_names = new List<string>();
          if (e == false)
          {
              foreach (ListViewItem item in listViewBlock.Items)
              {
                  i_fil_names.Add(item.Text.ToLower());
              }
          }
          else
          {
              foreach (ListViewItem item in listViewUnblock.Items)
              {
                  e_fil_names.Add(item.Text.ToLower());
              }
          }
      }


      /// <summary>
      /// The filter is created in the Filters object before the dialog opens. If the dialog does
      /// not return OK, the filter is removed again by Guid, so a cancelled add leaves nothing
      /// behind.
      /// </summary>
      private void buttonIzDALAdd_Click(object sender, EventArgs e)
      {
          FillNamesList(false);
          FormFilterProp.bMode_dialog = false;
          Filter filterInfo = filters.AddIncludingFilter();
          FormFilterProp dlg = new FormFilterProp(filterInfo, filters);
          if (DialogResult.OK == dlg.ShowDialog())
              AddFilterInfo(listViewBlock, filterInfo);
          else
              filters.RemoveFilter(filterInfo.Guid);
          UpdateOK();
        }

        /// <summary>
        /// The dialog result is ignored. FillListBox redraws both lists because the dialog may have
        /// changed the filter's name or description in place.
        /// </summary>
        private void buttonIzDAL_Change_Click(object sender, EventArgs e)
        {
            FillNamesList(false);
            FormFilterProp.bMode_dialog = true;
            if ( listViewBlock.SelectedItems.Count == 0)
            {
                return;
            }

            Filter iz_DAL_filter = (Filter)listViewBlock.SelectedItems[0].Tag;
            FormFilterProp dlg = new FormFilterProp(iz_DAL_filter, filters);
            dlg.ShowDialog();
            FillListBox();
        }

        /// <summary>
        /// Same create-then-roll-back pattern as the including add, applied to the excluding list.
        /// </summary>
        private void buttonExcludeAdd_Click(object sender, EventArgs e)
        {
          FillNamesList(true);
             Filter filterInfo = filters.AddExcludingFilter();
             FormFilterProp.bMode_dialog = false;
             FormFilterProp dlg = new FormFilterProp(filterInfo, filters);
             if (DialogResult.OK == dlg.ShowDialog())
               AddFilterInfo(listViewUnblock, filterInfo);
             else
               filters.RemoveFilter(filterInfo.Guid);
          UpdateOK();          
        }

        /// <summary>
        /// Edits in place like the including edit, then redraws both lists.
        /// </summary>
        private void buttonExcludeEdit_Click(object sender, EventArgs e)
        {
          FillNamesList(true);
          if (listViewUnblock.SelectedItems.Count == 0)
          {
            return;
          }
          FormFilterProp.bMode_dialog = true;
          Filter filterInfo = (Filter)listViewUnblock.SelectedItems[0].Tag;
          FormFilterProp dlg = new FormFilterProp(filterInfo, filters);
          dlg.ShowDialog();
          FillListBox();

        }

        /// <summary>
        /// Fires when a filter list becomes enabled. If that list is empty, the buttons are
        /// refreshed.
        /// </summary>
        private void listView_EnabledChanged(object sender, EventArgs e)
        {
            if ((sender as Control).Enabled)
                if ((sender as ListView).Items.Count == 0)
                    UpdateOK();

        }

        private void FormFilters_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Edit and delete share one state, which needs both a selection and the use-filter box
        /// checked.
        /// </summary>
        private void listViewInclude_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonIZdalChange.Enabled = listViewBlock.SelectedItems.Count > 0 && checkBoxUseFilter.Checked;
            buttonIncludeChange.Enabled = buttonIZdalChange.Enabled;
        }

        private void listViewLogs_SelectedIndexChanged(object sender, EventArgs e)
        {
          buttonLogDelete.Enabled = listViewLogs.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Same rule as for the including list: a selection plus the checked box.
        /// </summary>
        private void listViewExclude_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonExcludeEdit.Enabled = listViewUnblock.SelectedItems.Count > 0 && checkBoxUseFilter.Checked;
            buttonExcludeDelete.Enabled = buttonExcludeEdit.Enabled;
        }

        /// <summary>
        /// Removes the selected excluding filter from the Filters object first, then from the list.
        /// </summary>
        private void business_buttonExcludeDelete_Click(object sender, EventArgs e)
        {
            FillNamesList(true);
            if ( listViewUnblock.SelectedItems.Count == 0 )
            {
                return;
            }

            Filter filterInfo = (Filter)listViewUnblock.SelectedItems[0].Tag;
            filters.RemoveFilter(filterInfo.Guid);

            listViewUnblock.Items.Remove(listViewUnblock.SelectedItems[0]);

            UpdateOK();

        }

        private void buttonExcludeDelete_Click(object sender, EventArgs e)
        {
            business_buttonExcludeDelete_Click(null, new EventArgs());
        }

        /// <summary>
        /// The same dialog is reopened until a valid name is accepted or the dialog is not closed
        /// with OK. A name that is empty or whitespace shows an error. A duplicate is checked
        /// without regard to case, so "APPLICATION" is rejected when "Application" is listed. Only
        /// an accepted name creates a new EventLog in the Filters object.
        /// </summary>
        private void buttonLogAdd_Click(object sender, EventArgs e)
        {
            l_logs = new List<string>();
            foreach (ListViewItem item in listViewLogs.Items)
            {
                l_logs.Add(item.Text.ToLower());
            }
            FormFiltersAddLog dlg = new FormFiltersAddLog();
            bool t = false;
            while (t == false && DialogResult.OK == dlg.ShowDialog())
            {
                if (string.IsNullOrEmpty(dlg.GetLogName().Trim()))
                {
                    MessageBox.Show(ResourceStrings.GetStringM(), ResourceStrings.GetStringU(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (l_logs.Contains(dlg.GetLogName().ToLower()))
                {
                    MessageBox.Show(ResourceStrings.GetStringP(), ResourceStrings.GetStringU(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                } 
                else
                {
                    EventLog eventLog = filters.AddLog();
                    eventLog.Name = dlg.GetLogName();
                    AddLog(eventLog);
                    t = true;
                }
            }
            UpdateOK();
        }





	}
}
