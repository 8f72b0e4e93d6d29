/*
 * Hosts daily, weekly and monthly schedule editors in the base scheduler control, turns the
 * selected editor into a schedule object, and loads such an object back into an editor. The
 * constructor registers each editor under a string key and sends both its DataChanged and the base
 * control's DataChanged through OnDataChanged to this class's own DataChanged event. Reading
 * ScheduleDateInfo fills a new DayScheduleInfo, WeekScheduleInfo or MonthScheduleInfo from the
 * editor picked by SelectedItem. Setting it dispatches on the object's runtime type to the
 * matching Set method, which writes into the registered editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PrivaLio.Controls.Scheduler
{
    public class SchedulerUserControl : BaseSchedulerUserControl
    {
        public SchedulerUserControl()
            : base()
        {
            // The base control's change notifications go through the same handler as the editors'
            // notifications, so subscribers to this class's DataChanged hear both.
            base.DataChanged += new EventHandler( OnDataChanged );

            // Each editor fills its host area and is registered under the key that the
            // ScheduleDateInfo getter later matches against SelectedItem's text.
            DailyGroupBoxUserControl ucDailyGroupBox = new DailyGroupBoxUserControl();
            ucDailyGroupBox.Dock = DockStyle.Fill;
            ucDailyGroupBox.DataChanged += new EventHandler( OnDataChanged );
            this.RegisterControl( DAY_CONTROL_ID, ucDailyGroupBox );
            WeeklyGroupBoxUserControl ucWeeklyGroupBox = new WeeklyGroupBoxUserControl();
            ucWeeklyGroupBox.Dock = DockStyle.Fill;
            ucWeeklyGroupBox.DataChanged += new EventHandler( OnDataChanged );
            this.RegisterControl( WEEK_CONTROL_ID, ucWeeklyGroupBox );
            MonthlyGroupBoxUserControl ucMonthlyGroupBox = new MonthlyGroupBoxUserControl();
            ucMonthlyGroupBox.Dock = DockStyle.Fill;
            ucMonthlyGroupBox.DataChanged += new EventHandler( OnDataChanged );
            this.RegisterControl( MONTH_CONTROL_ID, ucMonthlyGroupBox );

            InitializeComponent();
        }

        #region Private Members

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Protected Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Design Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SchedulerUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.Name = "SchedulerUserControl";
            this.StartDate = new DateTime( 2013, 3, 11 );
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion

        #region Events

        /// <summary>
        /// Invoke when edited data changed.
        /// </summary>
        public event EventHandler DataChanged = null;

        #endregion

        #region Private Methods

        private void SetScheduleDateInfo( ScheduleDateBase value )
        {
            // A null value, or a ScheduleDateBase of any other type, matches none of the branches
            // and is ignored without error.
            if ( value is DayScheduleInfo )
            {
                SetDayScheduleInfo( value as DayScheduleInfo );
            }
            else if ( value is WeekScheduleInfo )
            {
                SetWeekScheduleInfo( value as WeekScheduleInfo );
            }
            else if ( value is MonthScheduleInfo )
            {
                SetMonthScheduleInfo( value as MonthScheduleInfo );
            }
        }

        private void SetDayScheduleInfo( DayScheduleInfo value )
        {
            // Nothing is written if no editor was registered under this key.
            if ( RegisteredControls.ContainsKey( DAY_CONTROL_ID ) )
            {
                DailyGroupBoxUserControl dailyControl = RegisteredControls[DAY_CONTROL_ID] as DailyGroupBoxUserControl;
                dailyControl.Day = value.Day;
            }
        }

        private void SetWeekScheduleInfo( WeekScheduleInfo value )
        {
            if ( RegisteredControls.ContainsKey( WEEK_CONTROL_ID ) )
            {
                WeeklyGroupBoxUserControl weekControl = RegisteredControls[WEEK_CONTROL_ID] as WeeklyGroupBoxUserControl;
                // Assigning Days sets every weekday check box from this dictionary, so the
                // dictionary must hold all seven days.
                weekControl.Days = value.Days;
            }
        }

        private void SetMonthScheduleInfo( MonthScheduleInfo value )
        {
            if ( RegisteredControls.ContainsKey( MONTH_CONTROL_ID ) )
            {
                MonthlyGroupBoxUserControl monthControl = RegisteredControls[MONTH_CONTROL_ID] as MonthlyGroupBoxUserControl;
                monthControl.Months = value.Months;
                monthControl.DayOfMonth = value.DayOfMonth;
            }
        }

        /// <summary>
        /// Passes on the original sender, which is the editor or base control that changed, not
        /// this control. With no subscribers the event is null and nothing is raised.
        /// </summary>
        private void OnDataChanged( object sender, EventArgs e )
        {
            if ( DataChanged != null )
            {
                DataChanged( sender, e );
            }
        }

        #endregion

        #region Public Methods

        public ScheduleDateBase ScheduleDateInfo
        {
            get
            {
                // Stays null when nothing is selected or when SelectedItem's text matches none of
                // the three keys.
                ScheduleDateBase res = null;
                if ( SelectedItem != null )
                {
                    // The selected item's text picks the editor, and SelectedControl is cast to
                    // that editor's type, so each key must be registered with the matching control
                    // type.
                    switch ( SelectedItem.ToString() )
                    {
                        case DAY_CONTROL_ID:
                            DayScheduleInfo dayScheduleInfo = new DayScheduleInfo();
                            DailyGroupBoxUserControl dailyGroupBox = (DailyGroupBoxUserControl)SelectedControl;
                            dayScheduleInfo.Day = dailyGroupBox.Day;
                            res = dayScheduleInfo;
                            break;
                        case WEEK_CONTROL_ID:
                            WeekScheduleInfo weekScheduleInfo = new WeekScheduleInfo();
                            WeeklyGroupBoxUserControl weekGroupBox = (WeeklyGroupBoxUserControl)SelectedControl;

                            // The WeekScheduleInfo setter copies these entries into the new
                            // object's own dictionary, which the editor builds fresh on each read.
                            weekScheduleInfo.Days = weekGroupBox.Days;
                            res = weekScheduleInfo;
                            break;
                        case MONTH_CONTROL_ID:
                            MonthScheduleInfo monthScheduleInfo = new MonthScheduleInfo();
                            MonthlyGroupBoxUserControl monthGroupBox = (MonthlyGroupBoxUserControl)SelectedControl;
                            monthScheduleInfo.DayOfMonth = monthGroupBox.DayOfMonth;
                            monthScheduleInfo.Months = monthGroupBox.Months;
                            res = monthScheduleInfo;
                            break;
                    }

                }
                return res;
            }
            set
            {
                // Setting a value only pushes it into the editor of its type and does not change
                // SelectedItem, so the getter may still read a different editor.
                SetScheduleDateInfo( value );
            }
        }
        #endregion

        /// <summary>
        /// These keys register the editors and are also compared with SelectedItem.ToString(), so
        /// the selectable items must render as exactly these strings.
        /// </summary>
        public const string DAY_CONTROL_ID = "Daily";
        public const string WEEK_CONTROL_ID = "Weekly";
        public const string MONTH_CONTROL_ID = "Monthly";
    }
}
