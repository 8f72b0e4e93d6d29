/*
 * Shows twelve month check boxes and a select-all box, and edits a map from Month to bool. Every
 * month box shares one CheckedChanged handler. It writes the change into _months, then works out
 * whether all, none or some months are checked, and from that sets the select-all box and enables
 * OK. Checking the select-all box sets every month box, so that handler runs once per box. A flag
 * stops the handler's own unchecking of select-all from clearing the other months. Callers read
 * the result through Months.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrivaLio.Collection;

namespace PrivaLio.Controls.Scheduler
{
    public class MonthsForm : Form
    {
        /// <summary>
        /// Each month box's Text must equal a Month enum name exactly, because GetMonthFromCheckBox
        /// parses Text to find the dictionary key.
        /// </summary>
        private CheckBox chkJanaury;
        private CheckBox chkFebruary;
        private CheckBox chkMarch;
        private CheckBox chkApril;
        private CheckBox chkMay;
        private CheckBox chkJune;
        private CheckBox chkJuly;
        private CheckBox chkAugust;
        private CheckBox chkSeptember;
        private CheckBox chkOctober;
        private CheckBox chkNovember;
        private CheckBox chkDecember;
        private Button btnOk;
        private Button btnCancel;
        /// <summary>
        /// True only while checkBoxOnChekedChanged unchecks chkSelectAll; the select-all handler
        /// then skips setting every month box.
        /// </summary>
        private bool _changes;
        private IContainer components;
        /// <summary>
        /// Starts with every Month set to true, matching the boxes that InitializeComponent creates
        /// checked.
        /// </summary>
        private SerializableDictionary<Month, bool> _months = new SerializableDictionary<Month, bool>();
        private CheckBox chkSelectAll;
        private Panel panel;

        #region Ctor

        public MonthsForm()
        {
            InitializeComponent();
            SetDefaultMonths();
        }

        /// <summary>
        /// Months absent from the argument stay checked. Setting Checked raises
        /// checkBoxOnChekedChanged only when the value changes, and that handler also updates
        /// select-all and OK.
        /// </summary>
        public MonthsForm(SerializableDictionary<Month, bool> months)
            : this()
        {
            if (months == null)
                throw new ArgumentException("Months cannot be null.");
            // The cast assumes the panel holds nothing but CheckBox controls.
            foreach (CheckBox control in panel.Controls)
            {
                Month month = GetMonthFromCheckBox(control.Text);
                if (months.ContainsKey(month))
                {
                    _months[month] = months[month];
                    control.Checked = months[month];
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Интекатор изменения положения одного из флажков.
        /// </summary>
        private bool Changes
        {
            get
            {
                return _changes;
            }
        }
        /// <summary>
        /// Устанавливает равным true при любом изменении положения другого флажка.
        /// </summary>
        /// <param name="value">Указывает на необходимость выставления в true</param>
        private void isChanges(bool value)
        {
            _changes = value;
        }
        /// <summary>
        /// Создает коллекцию месецев.
        /// </summary>
        private void SetDefaultMonths()
        {
            _months.Clear();
            foreach (string monthStr in Enum.GetNames(typeof(Month)))
            {
                Month month = GetMonthFromCheckBox(monthStr);
                _months.Add(month, true);
            }
        }
        /// <summary>
        /// При установке значения флажка chkSelectAll, задает всем флажкам коллекции значение 'value'.
        /// </summary>
        /// <param name="value">Указывает положение флажков.</param>
        private void SelectUnSelectAllMonths(bool value)
        {
            foreach (CheckBox control in panel.Controls)
                control.Checked = value;
        }
        /// <summary>
        /// Возвращает MonthSelection, в зависимости от положения флажков коллекции.
        /// </summary>
        private MonthSelection GetDaysMode()
        {
            //Контроллер для случая если все флаги true;
            bool checkAll = true;
            // Both flags start true and are ANDed per box, so 3 of 12 checked clears both and
            // gives SelectedDays. If the panel had no boxes, both would stay true and None would
            // win, since it is tested first.
            bool unCheckAll = true;
            foreach (CheckBox control in panel.Controls)
            {
                checkAll &= control.Checked;
                unCheckAll &= !control.Checked;
            }
            if (unCheckAll)
                return MonthSelection.None;
            else if (checkAll)
                return MonthSelection.All;
            return MonthSelection.SelectedDays;
        }

        /// <summary>
        /// Shared handler for all twelve month boxes, including changes made by
        /// SelectUnSelectAllMonths and the constructor.
        /// </summary>
        private void checkBoxOnChekedChanged(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            _months[GetMonthFromCheckBox(chk.Text)] = chk.Checked;
            MonthSelection mode = GetDaysMode();
            if (mode == MonthSelection.None)
            {
                // With no month checked, OK is disabled, so the OK button can't be clicked with an
                // empty selection.
                btnOk.Enabled = false;
                chkSelectAll.Checked = false;
            }
            else if (mode == MonthSelection.SelectedDays)
            {
                // Without the flag, unchecking only March would make select-all's handler uncheck
                // the other eleven months too.
                isChanges(true);
                chkSelectAll.Checked = false;
                btnOk.Enabled = true;
                isChanges(false);
            }
            else if (mode == MonthSelection.All)
            {
                // Select-all's handler then sets every box to true, which they already are, so no
                // box raises CheckedChanged again.
                chkSelectAll.Checked = true;
                btnOk.Enabled = true;
            }
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException when name matches no Month member, for example if a
        /// box's Text is changed.
        /// </summary>
        private Month GetMonthFromCheckBox(string name)
        {
            Type type;
            type = (typeof(Month));
            String enumStr;
            enumStr = name;
            Object enumInstance;
            enumInstance = Enum.Parse(type, enumStr);
            return (Month)enumInstance;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Возвращает коллекцию месяцев.
        /// </summary>
        public SerializableDictionary<Month, bool> Months
        {
            // Copies every pair into a new dictionary, so edits by the caller don't reach the
            // form's _months.
            get
            {
                SerializableDictionary<Month, bool> newDic = new SerializableDictionary<Month, bool>();
                foreach (KeyValuePair<Month, bool> pair in _months)
                {
                    newDic.Add(pair.Key, pair.Value);
                }
                return newDic;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkJanaury = new System.Windows.Forms.CheckBox();
            this.chkFebruary = new System.Windows.Forms.CheckBox();
            this.chkMarch = new System.Windows.Forms.CheckBox();
            this.chkApril = new System.Windows.Forms.CheckBox();
            this.chkMay = new System.Windows.Forms.CheckBox();
            this.chkJune = new System.Windows.Forms.CheckBox();
            this.chkJuly = new System.Windows.Forms.CheckBox();
            this.chkAugust = new System.Windows.Forms.CheckBox();
            this.chkSeptember = new System.Windows.Forms.CheckBox();
            this.chkOctober = new System.Windows.Forms.CheckBox();
            this.chkNovember = new System.Windows.Forms.CheckBox();
            this.chkDecember = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.panel = new System.Windows.Forms.Panel();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkJanaury
            // 
            this.chkJanaury.AutoSize = true;
            this.chkJanaury.Checked = true;
            this.chkJanaury.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkJanaury.Location = new System.Drawing.Point(11, 5);
            this.chkJanaury.Name = "chkJanaury";
            this.chkJanaury.Size = new System.Drawing.Size(66, 19);
            this.chkJanaury.TabIndex = 0;
            this.chkJanaury.Text = @"January";
            this.chkJanaury.UseVisualStyleBackColor = true;
            this.chkJanaury.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkFebruary
            // 
            this.chkFebruary.AutoSize = true;
            this.chkFebruary.Checked = true;
            this.chkFebruary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFebruary.Location = new System.Drawing.Point(11, 37);
            this.chkFebruary.Name = "chkFebruary";
            this.chkFebruary.Size = new System.Drawing.Size(72, 19);
            this.chkFebruary.TabIndex = 1;
            this.chkFebruary.Text = @"February";
            this.chkFebruary.UseVisualStyleBackColor = true;
            this.chkFebruary.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkMarch
            // 
            this.chkMarch.AutoSize = true;
            this.chkMarch.Checked = true;
            this.chkMarch.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMarch.Location = new System.Drawing.Point(11, 73);
            this.chkMarch.Name = "chkMarch";
            this.chkMarch.Size = new System.Drawing.Size(60, 19);
            this.chkMarch.TabIndex = 2;
            this.chkMarch.Text = @"March";
            this.chkMarch.UseVisualStyleBackColor = true;
            this.chkMarch.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkApril
            // 
            this.chkApril.AutoSize = true;
            this.chkApril.Checked = true;
            this.chkApril.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkApril.Location = new System.Drawing.Point(11, 109);
            this.chkApril.Name = "chkApril";
            this.chkApril.Size = new System.Drawing.Size(51, 19);
            this.chkApril.TabIndex = 3;
            this.chkApril.Text = @"April";
            this.chkApril.UseVisualStyleBackColor = true;
            this.chkApril.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkMay
            // 
            this.chkMay.AutoSize = true;
            this.chkMay.Checked = true;
            this.chkMay.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMay.Location = new System.Drawing.Point(11, 145);
            this.chkMay.Name = "chkMay";
            this.chkMay.Size = new System.Drawing.Size(49, 19);
            this.chkMay.TabIndex = 4;
            this.chkMay.Text = @"May";
            this.chkMay.UseVisualStyleBackColor = true;
            this.chkMay.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkJune
            // 
            this.chkJune.AutoSize = true;
            this.chkJune.Checked = true;
            this.chkJune.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkJune.Location = new System.Drawing.Point(11, 181);
            this.chkJune.Name = "chkJune";
            this.chkJune.Size = new System.Drawing.Size(50, 19);
            this.chkJune.TabIndex = 5;
            this.chkJune.Text = @"June";
            this.chkJune.UseVisualStyleBackColor = true;
            this.chkJune.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkJuly
            // 
            this.chkJuly.AutoSize = true;
            this.chkJuly.Checked = true;
            this.chkJuly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkJuly.Location = new System.Drawing.Point(171, 5);
            this.chkJuly.Name = "chkJuly";
            this.chkJuly.Size = new System.Drawing.Size(46, 19);
            this.chkJuly.TabIndex = 6;
            this.chkJuly.Text = @"July";
            this.chkJuly.UseVisualStyleBackColor = true;
            this.chkJuly.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkAugust
            // 
            this.chkAugust.AutoSize = true;
            this.chkAugust.Checked = true;
            this.chkAugust.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAugust.Location = new System.Drawing.Point(171, 37);
            this.chkAugust.Name = "chkAugust";
            this.chkAugust.Size = new System.Drawing.Size(64, 19);
            this.chkAugust.TabIndex = 7;
            this.chkAugust.Text = @"August";
            this.chkAugust.UseVisualStyleBackColor = true;
            this.chkAugust.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkSeptember
            // 
            this.chkSeptember.AutoSize = true;
            this.chkSeptember.Checked = true;
            this.chkSeptember.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSeptember.Location = new System.Drawing.Point(171, 73);
            this.chkSeptember.Name = "chkSeptember";
            this.chkSeptember.Size = new System.Drawing.Size(83, 19);
            this.chkSeptember.TabIndex = 8;
            this.chkSeptember.Text = @"September";
            this.chkSeptember.UseVisualStyleBackColor = true;
            this.chkSeptember.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkOctober
            // 
            this.chkOctober.AutoSize = true;
            this.chkOctober.Checked = true;
            this.chkOctober.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOctober.Location = new System.Drawing.Point(171, 109);
            this.chkOctober.Name = "chkOctober";
            this.chkOctober.Size = new System.Drawing.Size(69, 19);
            this.chkOctober.TabIndex = 9;
            this.chkOctober.Text = @"October";
            this.chkOctober.UseVisualStyleBackColor = true;
            this.chkOctober.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkNovember
            // 
            this.chkNovember.AutoSize = true;
            this.chkNovember.Checked = true;
            this.chkNovember.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkNovember.Location = new System.Drawing.Point(171, 145);
            this.chkNovember.Name = "chkNovember";
            this.chkNovember.Size = new System.Drawing.Size(82, 19);
            this.chkNovember.TabIndex = 10;
            this.chkNovember.Text = @"November";
            this.chkNovember.UseVisualStyleBackColor = true;
            this.chkNovember.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // chkDecember
            // 
            this.chkDecember.AutoSize = true;
            this.chkDecember.Checked = true;
            this.chkDecember.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDecember.Location = new System.Drawing.Point(171, 181);
            this.chkDecember.Name = "chkDecember";
            this.chkDecember.Size = new System.Drawing.Size(80, 19);
            this.chkDecember.TabIndex = 11;
            this.chkDecember.Text = @"December";
            this.chkDecember.UseVisualStyleBackColor = true;
            this.chkDecember.CheckedChanged += new System.EventHandler(checkBoxOnChekedChanged);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnOk.Location = new System.Drawing.Point(91, 250);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 12;
            this.btnOk.Text = @"OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnCancel.Location = new System.Drawing.Point(183, 250);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = @"Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Checked = true;
            this.chkSelectAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSelectAll.Location = new System.Drawing.Point(6, 10);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(152, 19);
            this.chkSelectAll.TabIndex = 14;
            this.chkSelectAll.Text = @"Select All Months";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new System.EventHandler((a, b) => {
                if (!this.Changes) SelectUnSelectAllMonths(chkSelectAll.Checked);
            });
            // 
            // panel
            // 
            this.panel.Controls.Add(this.chkNovember);
            this.panel.Controls.Add(this.chkJanaury);
            this.panel.Controls.Add(this.chkFebruary);
            this.panel.Controls.Add(this.chkMarch);
            this.panel.Controls.Add(this.chkDecember);
            this.panel.Controls.Add(this.chkApril);
            this.panel.Controls.Add(this.chkMay);
            this.panel.Controls.Add(this.chkOctober);
            this.panel.Controls.Add(this.chkJune);
            this.panel.Controls.Add(this.chkSeptember);
            this.panel.Controls.Add(this.chkJuly);
            this.panel.Controls.Add(this.chkAugust);
            this.panel.Location = new System.Drawing.Point(6, 35);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(256, 206);
            this.panel.TabIndex = 15;
            // 
            // MonthsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(269, 279);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonthsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = @"Months";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
