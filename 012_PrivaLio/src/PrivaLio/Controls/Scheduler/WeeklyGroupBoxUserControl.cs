/*
 * Edits the weekly schedule as seven day check boxes and converts them to and from a
 * weekday-to-flag dictionary, matching each box to a DayOfWeek through its caption. Every box's
 * CheckedChanged raises DataChanged. As a result, setting Days also notifies subscribers once for
 * each box whose state changes.
 */
using System;
using System.Windows.Forms;
using PrivaLio.Collection;

namespace PrivaLio.Controls.Scheduler
{
    public partial class WeeklyGroupBoxUserControl : UserControl
    {
        public WeeklyGroupBoxUserControl()
        {
            InitializeComponent();
        }

        #region Public Properties

        public SerializableDictionary<DayOfWeek, bool> Days
        {
            get
            {
                return GetAllDays();
            }
            set
            {
                SetAllDays( value );
            }
        }

        #endregion

        #region Private Methods

        private bool cbEnable
        {
            get
            {
                return _cbEnable;
            }
            set
            {
                _cbEnable = value;
            }
        }

        private void SetAllDays( SerializableDictionary<DayOfWeek, bool> data )
        {
            // Every control in the panel is treated as a check box, so data must hold a flag for
            // each of the seven days.
            foreach ( CheckBox item in tlpWeekDays.Controls )
            {
                DayOfWeek str = GetDayOfWeekFromTitle( item.Text );
                item.Checked = data[str];
            }
        }

        private SerializableDictionary<DayOfWeek, bool> GetAllDays()
        {
            SerializableDictionary<DayOfWeek, bool> res = new SerializableDictionary<DayOfWeek, bool>();
            DayOfWeek val;
            foreach ( CheckBox item in tlpWeekDays.Controls )
            {
                val = GetDayOfWeekFromTitle( item.Text );
                // Adds one entry per box; the seven captions map to distinct days, so each day is
                // added once.
                res.Add( val, item.Checked );
            }
            return res;
        }

        private DayOfWeek GetDayOfWeekFromTitle( string title )
        {
            DayOfWeek res = DayOfWeek.Monday;
            string[] names = Enum.GetNames( typeof( DayOfWeek ) );
            foreach ( string item in names )
            {
                // The captions are full day names, so StartsWith matches exactly one enum name. A
                // caption that matches none leaves the Monday default.
                if ( item.StartsWith( title ) )
                {
                    res = ( DayOfWeek )Enum.Parse( typeof( DayOfWeek ), item );
                }
            }
            return res;
        }

        private bool IsAllDaysUncheced()
        {
            bool res = true;
            foreach ( CheckBox item in tlpWeekDays.Controls )
            {
                if ( item.Checked )
                {
                    res = false;
                    break;
                }
            }
            return res;
        }

        private void cbWeekDay_CheckedChanged( object sender, EventArgs e )
        {
            // Forwards the check box as the sender; nothing is raised when there are no
            // subscribers.
            if ( DataChanged != null )
            {
                DataChanged( sender, e );
            }
        }

        #endregion

        #region Data

        public event EventHandler DataChanged = null;

        private bool _cbEnable = false;

        #endregion
    }
}
