/*
 * Windows Forms editor for a monthly schedule: a day spinner limited to 1..31, twelve month check
 * boxes whose captions are parsed as Month names, an "all" box kept in step with them, and a
 * hidden button that opens a month dialog. Months reads and writes the check boxes. Every change
 * to the spinner or a month box, and every accepted dialog, raises DataChanged. The
 * _disableExecution flag lets a month box clear the "all" box without that clearing every month.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PrivaLio.Collection;

namespace PrivaLio.Controls.Scheduler
{
	public class MonthlyGroupBoxUserControl : UserControl
	{
        private EventHandler _dataChanged;
        private bool _disableExecution;
        public MonthlyGroupBoxUserControl()
        {
            InitializeComponent();
        }
        public event EventHandler DataChanged
        {
            add
            {
                _dataChanged += value;
            }
            remove
            {
                _dataChanged -= value;
            }
        }
        private Month _ConvertMonth(string name)
        {
            return (Month)Enum.Parse(typeof(Month), name);
        }
        private void _btnMonthsClick(object sender, EventArgs e)
        {
            // The dialog starts from the current box states; assigning its result fires _onChecked
            // for each changed box, which raises DataChanged before the extra raise below.
            MonthsForm frm = new MonthsForm(Months);
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                Months = frm.Months;
                if( _dataChanged != null )
                    _dataChanged(this, EventArgs.Empty);
            }
        }
        public SerializableDictionary<Month, bool> Months
        {
            get
            {
                return _getMonths();
            }
            set
            {
                _setMonths(value);
            }
        }
        /// <summary>
        /// Only months present in the map are set; boxes for absent months keep their state.
        /// </summary>
        private void _setMonths(SerializableDictionary<Month, bool> months)
        {
            foreach (CheckBox chb in pnlMonths.Controls)
            {
                // A caption that is not a Month name makes Enum.Parse throw.
                Month mon = _ConvertMonth(chb.Text);
                if (months.ContainsKey(mon))
                {
                    chb.Checked = months[mon];
                }
            }
        }

        /// <summary>
        /// create dictionary of all months with value: checked or not
        /// </summary>
        /// <returns>created dictionary</returns>
        private SerializableDictionary<Month, bool> _getMonths()
        {
            SerializableDictionary<Month, bool> temp = new SerializableDictionary<Month, bool>();
            foreach (CheckBox chb in pnlMonths.Controls)
            {
                Month mon = _ConvertMonth(chb.Text);
                // Enum.Parse also accepts numeric text that names no member; this check keeps such
                // values out of the map.
                if (Enum.IsDefined(typeof(Month), mon))
                {
                    temp.Add(mon, chb.Checked);
                }
            }
            return temp;
        }
        public int DayOfMonth
        {
            get
            {
                return (int)nudDays.Value;
            }
            set
            {
                // NumericUpDown throws for values outside 1..31, and a changed value raises
                // ValueChanged and so DataChanged.
                nudDays.Value = (decimal)value;
            }
        }
        private void _onDateChanged(object sender, EventArgs e)
        {
            if( _dataChanged != null )
                _dataChanged(sender, e);
        }
        #region "All" checkbox control
        private bool _DisabledEvents
        {
            get
            {
                return _disableExecution;
            }
        }
        private void _setDisableExecution(bool value)
        {
            _disableExecution = value;
        }
        private void _setAllMonths(bool val)
        {
            foreach (CheckBox chb in pnlMonths.Controls)
            {
                chb.Checked = val;
            }
        }
        private MonthSelection _countMonths()
        {
            MonthSelection result = MonthSelection.Inderminate;
            bool istrue = true;
            bool isfalse = true;
            // With an empty panel both flags stay true, and NoChecked wins because it is tested
            // first.
            foreach (CheckBox chb in pnlMonths.Controls)
            {
                istrue &= chb.Checked;
                isfalse &= !chb.Checked;
            }
            if( isfalse )
                result = MonthSelection.NoChecked;
            else if( istrue )
                result = MonthSelection.AllChecked;
            return result;
        }
        private void _onChecked(object sender, EventArgs e)
        {
            CheckBox chb = (CheckBox)sender;
            MonthSelection status = _countMonths();
            if (status == MonthSelection.NoChecked)
            {
                chbAll.Checked = false;
            }
            else if (status == MonthSelection.Inderminate)
            {
                // The guard makes unchecking the "all" box only reflect the mixed state; without
                // it _onAllChecked would uncheck every month.
                _setDisableExecution( true );
                chbAll.Checked = false;
                _setDisableExecution( false );
            }
            else if (status == MonthSelection.AllChecked)
            {
                // This runs _setAllMonths(true), which changes nothing since every box is already
                // checked.
                chbAll.Checked = true;
            }
            if (_dataChanged != null)
                _dataChanged(sender, e);
        }
        private void _onAllChecked(object sender, EventArgs e)
        {
            if (!_DisabledEvents)
            {
                // Each box changed here reenters _onChecked, so DataChanged is raised once per
                // changed month.
                _setAllMonths(chbAll.Checked);
            }
        }

        #endregion

        #region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private GroupBox grpMonthly;
        private Label lblDayOfMonth;
        private Label lblDay;
        private Panel pnlDay;
        private NumericUpDown nudDays;
        private Button btnMonths;
        private Panel pnlMonths;
        private CheckBox chbMonth11;
        private CheckBox chbMonth1;
        private CheckBox chbMonth2;
        private CheckBox chbMonth3;
        private CheckBox chbMonth12;
        private CheckBox chbMonth4;
        private CheckBox chbMonth5;
        private CheckBox chbMonth10;
        private CheckBox chbMonth6;
        private CheckBox chbMonth9;
        private CheckBox chbMonth7;
        private CheckBox chbMonth8;
        private CheckBox chbAll;
        private Label lblMonths;
        private HelpIcon helpIcon;

        /// <summary>
        /// All twelve month boxes and the "all" box start checked, matching the AllChecked state,
        /// and the spinner starts at 1.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonthlyGroupBoxUserControl));
            this.grpMonthly = new System.Windows.Forms.GroupBox();
            this.helpIcon = new HelpIcon();
            this.lblMonths = new System.Windows.Forms.Label();
            this.chbAll = new System.Windows.Forms.CheckBox();
            this.pnlMonths = new System.Windows.Forms.Panel();
            this.chbMonth11 = new System.Windows.Forms.CheckBox();
            this.chbMonth1 = new System.Windows.Forms.CheckBox();
            this.chbMonth2 = new System.Windows.Forms.CheckBox();
            this.chbMonth3 = new System.Windows.Forms.CheckBox();
            this.chbMonth12 = new System.Windows.Forms.CheckBox();
            this.chbMonth9 = new System.Windows.Forms.CheckBox();
            this.chbMonth5 = new System.Windows.Forms.CheckBox();
            this.chbMonth4 = new System.Windows.Forms.CheckBox();
            this.chbMonth10 = new System.Windows.Forms.CheckBox();
            this.chbMonth6 = new System.Windows.Forms.CheckBox();
            this.chbMonth7 = new System.Windows.Forms.CheckBox();
            this.chbMonth8 = new System.Windows.Forms.CheckBox();
            this.btnMonths = new System.Windows.Forms.Button();
            this.pnlDay = new System.Windows.Forms.Panel();
            this.nudDays = new System.Windows.Forms.NumericUpDown();
            this.lblDay = new System.Windows.Forms.Label();
            this.lblDayOfMonth = new System.Windows.Forms.Label();
            this.grpMonthly.SuspendLayout();
            this.pnlMonths.SuspendLayout();
            this.pnlDay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDays)).BeginInit();
            this.SuspendLayout();
            // 
            // grpMonthly
            // 
            this.grpMonthly.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpMonthly.Controls.Add(this.helpIcon);
            this.grpMonthly.Controls.Add(this.lblMonths);
            this.grpMonthly.Controls.Add(this.chbAll);
            this.grpMonthly.Controls.Add(this.pnlMonths);
            this.grpMonthly.Controls.Add(this.btnMonths);
            this.grpMonthly.Controls.Add(this.pnlDay);
            this.grpMonthly.Font = new System.Drawing.Font(ResourceLookup.GetResourceString(631239789), 9F);
            this.grpMonthly.Location = new System.Drawing.Point(3, 3);
            this.grpMonthly.Name = ResourceLookup.GetResourceString(631195515);
            this.grpMonthly.Size = new System.Drawing.Size(420, 159);
            this.grpMonthly.TabIndex = 0;
            this.grpMonthly.TabStop = false;
            this.grpMonthly.Text = ResourceLookup.GetResourceString(631195403);
            // 
            // helpIcon
            // 
            this.helpIcon.Image = ((System.Drawing.Image)(resources.GetObject(ResourceLookup.GetResourceString(631195424))));
            this.helpIcon.Location = new System.Drawing.Point(194, 27);
            this.helpIcon.Name = ResourceLookup.GetResourceString(631195454);
            this.helpIcon.Size = new System.Drawing.Size(20, 19);
            this.helpIcon.TabIndex = 18;
            this.helpIcon.TabStop = false;
            this.helpIcon.ToolTipText = ResourceLookup.GetResourceString(631193806);
            // 
            // lblMonths
            // 
            this.lblMonths.AutoSize = true;
            this.lblMonths.Location = new System.Drawing.Point(8, 56);
            this.lblMonths.Name = ResourceLookup.GetResourceString(631239205);
            this.lblMonths.Size = new System.Drawing.Size(88, 15);
            this.lblMonths.TabIndex = 17;
            this.lblMonths.Text = ResourceLookup.GetResourceString(631193608);
            // 
            // chbAll
            // 
            this.chbAll.AutoSize = true;
            this.chbAll.Checked = true;
            this.chbAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbAll.Location = new System.Drawing.Point(99, 133);
            this.chbAll.Name = ResourceLookup.GetResourceString(631193639);
            this.chbAll.Size = new System.Drawing.Size(158, 19);
            this.chbAll.TabIndex = 15;
            this.chbAll.Text = ResourceLookup.GetResourceString(631193663);
            this.chbAll.UseVisualStyleBackColor = true;
            this.chbAll.CheckedChanged += new System.EventHandler(this._onAllChecked);
            // 
            // pnlMonths
            // 
            this.pnlMonths.Controls.Add(this.chbMonth11);
            this.pnlMonths.Controls.Add(this.chbMonth1);
            this.pnlMonths.Controls.Add(this.chbMonth2);
            this.pnlMonths.Controls.Add(this.chbMonth3);
            this.pnlMonths.Controls.Add(this.chbMonth12);
            this.pnlMonths.Controls.Add(this.chbMonth9);
            this.pnlMonths.Controls.Add(this.chbMonth5);
            this.pnlMonths.Controls.Add(this.chbMonth4);
            this.pnlMonths.Controls.Add(this.chbMonth10);
            this.pnlMonths.Controls.Add(this.chbMonth6);
            this.pnlMonths.Controls.Add(this.chbMonth7);
            this.pnlMonths.Controls.Add(this.chbMonth8);
            this.pnlMonths.Location = new System.Drawing.Point(99, 56);
            this.pnlMonths.Name = ResourceLookup.GetResourceString(631194078);
            this.pnlMonths.Size = new System.Drawing.Size(316, 71);
            this.pnlMonths.TabIndex = 16;
            // 
            // chbMonth11
            // 
            this.chbMonth11.AutoSize = true;
            this.chbMonth11.Checked = true;
            this.chbMonth11.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth11.Location = new System.Drawing.Point(232, 26);
            this.chbMonth11.Name = ResourceLookup.GetResourceString(631194089);
            this.chbMonth11.Size = new System.Drawing.Size(83, 19);
            this.chbMonth11.TabIndex = 10;
            this.chbMonth11.Text = ResourceLookup.GetResourceString(631194104);
            this.chbMonth11.UseVisualStyleBackColor = true;
            this.chbMonth11.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth1
            // 
            this.chbMonth1.AutoSize = true;
            this.chbMonth1.Checked = true;
            this.chbMonth1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth1.Location = new System.Drawing.Point(0, 1);
            this.chbMonth1.Name = ResourceLookup.GetResourceString(631193993);
            this.chbMonth1.Size = new System.Drawing.Size(69, 19);
            this.chbMonth1.TabIndex = 0;
            this.chbMonth1.Text = ResourceLookup.GetResourceString(631194009);
            this.chbMonth1.UseVisualStyleBackColor = true;
            this.chbMonth1.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth2
            // 
            this.chbMonth2.AutoSize = true;
            this.chbMonth2.Checked = true;
            this.chbMonth2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth2.Location = new System.Drawing.Point(0, 26);
            this.chbMonth2.Name = ResourceLookup.GetResourceString(631194031);
            this.chbMonth2.Size = new System.Drawing.Size(74, 19);
            this.chbMonth2.TabIndex = 1;
            this.chbMonth2.Text = ResourceLookup.GetResourceString(631194046);
            this.chbMonth2.UseVisualStyleBackColor = true;
            this.chbMonth2.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth3
            // 
            this.chbMonth3.AutoSize = true;
            this.chbMonth3.Checked = true;
            this.chbMonth3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth3.Location = new System.Drawing.Point(1, 51);
            this.chbMonth3.Name = ResourceLookup.GetResourceString(631193935);
            this.chbMonth3.Size = new System.Drawing.Size(61, 19);
            this.chbMonth3.TabIndex = 2;
            this.chbMonth3.Text = ResourceLookup.GetResourceString(631193949);
            this.chbMonth3.UseVisualStyleBackColor = true;
            this.chbMonth3.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth12
            // 
            this.chbMonth12.AutoSize = true;
            this.chbMonth12.Checked = true;
            this.chbMonth12.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth12.Location = new System.Drawing.Point(232, 51);
            this.chbMonth12.Name = ResourceLookup.GetResourceString(631193953);
            this.chbMonth12.Size = new System.Drawing.Size(84, 19);
            this.chbMonth12.TabIndex = 11;
            this.chbMonth12.Text = ResourceLookup.GetResourceString(631193968);
            this.chbMonth12.UseVisualStyleBackColor = true;
            this.chbMonth12.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth9
            // 
            this.chbMonth9.AutoSize = true;
            this.chbMonth9.Checked = true;
            this.chbMonth9.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth9.Location = new System.Drawing.Point(139, 51);
            this.chbMonth9.Name = ResourceLookup.GetResourceString(631193857);
            this.chbMonth9.Size = new System.Drawing.Size(87, 19);
            this.chbMonth9.TabIndex = 8;
            this.chbMonth9.Text = ResourceLookup.GetResourceString(631193875);
            this.chbMonth9.UseVisualStyleBackColor = true;
            this.chbMonth9.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth5
            // 
            this.chbMonth5.AutoSize = true;
            this.chbMonth5.Checked = true;
            this.chbMonth5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth5.Location = new System.Drawing.Point(80, 26);
            this.chbMonth5.Name = ResourceLookup.GetResourceString(631193891);
            this.chbMonth5.Size = new System.Drawing.Size(49, 19);
            this.chbMonth5.TabIndex = 4;
            this.chbMonth5.Text = ResourceLookup.GetResourceString(631193911);
            this.chbMonth5.UseVisualStyleBackColor = true;
            this.chbMonth5.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth4
            // 
            this.chbMonth4.AutoSize = true;
            this.chbMonth4.Checked = true;
            this.chbMonth4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth4.Location = new System.Drawing.Point(80, 1);
            this.chbMonth4.Name = ResourceLookup.GetResourceString(631193913);
            this.chbMonth4.Size = new System.Drawing.Size(50, 19);
            this.chbMonth4.TabIndex = 3;
            this.chbMonth4.Text = ResourceLookup.GetResourceString(631194319);
            this.chbMonth4.UseVisualStyleBackColor = true;
            this.chbMonth4.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth10
            // 
            this.chbMonth10.AutoSize = true;
            this.chbMonth10.Checked = true;
            this.chbMonth10.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth10.Location = new System.Drawing.Point(232, 1);
            this.chbMonth10.Name = ResourceLookup.GetResourceString(631194323);
            this.chbMonth10.Size = new System.Drawing.Size(69, 19);
            this.chbMonth10.TabIndex = 9;
            this.chbMonth10.Text = ResourceLookup.GetResourceString(631194339);
            this.chbMonth10.UseVisualStyleBackColor = true;
            this.chbMonth10.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth6
            // 
            this.chbMonth6.AutoSize = true;
            this.chbMonth6.Checked = true;
            this.chbMonth6.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth6.Location = new System.Drawing.Point(80, 51);
            this.chbMonth6.Name = ResourceLookup.GetResourceString(631194353);
            this.chbMonth6.Size = new System.Drawing.Size(53, 19);
            this.chbMonth6.TabIndex = 5;
            this.chbMonth6.Text = ResourceLookup.GetResourceString(631194244);
            this.chbMonth6.UseVisualStyleBackColor = true;
            this.chbMonth6.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth7
            // 
            this.chbMonth7.AutoSize = true;
            this.chbMonth7.Checked = true;
            this.chbMonth7.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth7.Location = new System.Drawing.Point(139, 1);
            this.chbMonth7.Name = ResourceLookup.GetResourceString(631194249);
            this.chbMonth7.Size = new System.Drawing.Size(47, 19);
            this.chbMonth7.TabIndex = 6;
            this.chbMonth7.Text = ResourceLookup.GetResourceString(631194268);
            this.chbMonth7.UseVisualStyleBackColor = true;
            this.chbMonth7.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // chbMonth8
            // 
            this.chbMonth8.AutoSize = true;
            this.chbMonth8.Checked = true;
            this.chbMonth8.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMonth8.Location = new System.Drawing.Point(139, 26);
            this.chbMonth8.Name = ResourceLookup.GetResourceString(631194273);
            this.chbMonth8.Size = new System.Drawing.Size(63, 19);
            this.chbMonth8.TabIndex = 7;
            this.chbMonth8.Text = ResourceLookup.GetResourceString(631194294);
            this.chbMonth8.UseVisualStyleBackColor = true;
            this.chbMonth8.CheckedChanged += new System.EventHandler(this._onChecked);
            // 
            // btnMonths
            // 
            this.btnMonths.Font = new System.Drawing.Font(ResourceLookup.GetResourceString(631239789), 9F);
            this.btnMonths.Location = new System.Drawing.Point(238, 23);
            this.btnMonths.Name = ResourceLookup.GetResourceString(631194181);
            this.btnMonths.Size = new System.Drawing.Size(103, 23);
            this.btnMonths.TabIndex = 11;
            this.btnMonths.Text = ResourceLookup.GetResourceString(631194195);
            this.btnMonths.UseVisualStyleBackColor = true;
            this.btnMonths.Visible = false;
            this.btnMonths.Click += new System.EventHandler(this._btnMonthsClick);
            // 
            // pnlDay
            // 
            this.pnlDay.Controls.Add(this.nudDays);
            this.pnlDay.Controls.Add(this.lblDay);
            this.pnlDay.Controls.Add(this.lblDayOfMonth);
            this.pnlDay.Location = new System.Drawing.Point(5, 20);
            this.pnlDay.Name = ResourceLookup.GetResourceString(631194216);
            this.pnlDay.Size = new System.Drawing.Size(183, 30);
            this.pnlDay.TabIndex = 9;
            // 
            // nudDays
            // 
            this.nudDays.Font = new System.Drawing.Font(ResourceLookup.GetResourceString(631239789), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.nudDays.Location = new System.Drawing.Point(36, 5);
            this.nudDays.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.nudDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudDays.Name = ResourceLookup.GetResourceString(631194119);
            this.nudDays.Size = new System.Drawing.Size(50, 20);
            this.nudDays.TabIndex = 10;
            this.nudDays.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudDays.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudDays.ValueChanged += new System.EventHandler(this._onDateChanged);
            // 
            // lblDay
            // 
            this.lblDay.AutoSize = true;
            this.lblDay.Font = new System.Drawing.Font(ResourceLookup.GetResourceString(631239789), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblDay.Location = new System.Drawing.Point(3, 6);
            this.lblDay.Name = ResourceLookup.GetResourceString(631194131);
            this.lblDay.Size = new System.Drawing.Size(28, 15);
            this.lblDay.TabIndex = 3;
            this.lblDay.Text = ResourceLookup.GetResourceString(631194150);
            // 
            // lblDayOfMonth
            // 
            this.lblDayOfMonth.AutoSize = true;
            this.lblDayOfMonth.Font = new System.Drawing.Font(ResourceLookup.GetResourceString(631239789), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblDayOfMonth.Location = new System.Drawing.Point(92, 7);
            this.lblDayOfMonth.Name = ResourceLookup.GetResourceString(631194152);
            this.lblDayOfMonth.Size = new System.Drawing.Size(89, 15);
            this.lblDayOfMonth.TabIndex = 5;
            this.lblDayOfMonth.Text = ResourceLookup.GetResourceString(631194567);
            // 
            // MonthlyGroupBoxUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpMonthly);
            this.MinimumSize = new System.Drawing.Size(428, 166);
            this.Name = ResourceLookup.GetResourceString(631194589);
            this.Size = new System.Drawing.Size(428, 166);
            this.grpMonthly.ResumeLayout(false);
            this.grpMonthly.PerformLayout();
            this.pnlMonths.ResumeLayout(false);
            this.pnlMonths.PerformLayout();
            this.pnlDay.ResumeLayout(false);
            this.pnlDay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDays)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
    }
}
