using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrivaLio.Controls.Scheduler
{
    /// <summary>
    /// Start date and a list of schedule kinds; each kind has an editor registered under its id,
    /// and the editor of the kind chosen in the list is the one shown.
    /// </summary>
    public class BaseSchedulerUserControl : UserControl
    {
        private readonly Dictionary<string, Control> _registeredControls = new Dictionary<string, Control>();

        public BaseSchedulerUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised when the start date or the chosen kind changes.
        /// </summary>
        public event EventHandler DataChanged = null;

        protected Dictionary<string, Control> RegisteredControls
        {
            get { return _registeredControls; }
        }

        /// <summary>
        /// Adds the id to the list and its editor to the page; the first one registered is chosen.
        /// </summary>
        protected void RegisterControl( string id, Control control )
        {
            _registeredControls[id] = control;
            control.Visible = false;
            pnlEditor.Controls.Add( control );
            cbKind.Items.Add( id );
            if ( cbKind.SelectedIndex < 0 )
            {
                cbKind.SelectedIndex = 0;
            }
        }

        public object SelectedItem
        {
            get { return cbKind.SelectedItem; }
            set { cbKind.SelectedItem = value; }
        }

        protected Control SelectedControl
        {
            get
            {
                Control res = null;
                if ( SelectedItem != null )
                {
                    _registeredControls.TryGetValue( SelectedItem.ToString(), out res );
                }
                return res;
            }
        }

        public DateTime StartDate
        {
            get { return dtpStartDate.Value.Date; }
            set { dtpStartDate.Value = value.Date; }
        }

        private void OnKindChanged( object sender, EventArgs e )
        {
            Control selected = SelectedControl;
            foreach ( Control control in _registeredControls.Values )
            {
                control.Visible = control == selected;
            }
            OnDataChanged( sender, e );
        }

        private void OnDataChanged( object sender, EventArgs e )
        {
            if ( DataChanged != null )
            {
                DataChanged( sender, e );
            }
        }

        private void InitializeComponent()
        {
            this.lblKind = new System.Windows.Forms.Label();
            this.cbKind = new System.Windows.Forms.ComboBox();
            this.lblStartDate = new System.Windows.Forms.Label();
            this.dtpStartDate = new System.Windows.Forms.DateTimePicker();
            this.pnlEditor = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // lblKind
            // 
            this.lblKind.AutoSize = true;
            this.lblKind.Location = new System.Drawing.Point( 6, 9 );
            this.lblKind.Name = "lblKind";
            this.lblKind.Text = "Schedule:";
            // 
            // cbKind
            // 
            this.cbKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKind.Location = new System.Drawing.Point( 80, 6 );
            this.cbKind.Name = "cbKind";
            this.cbKind.Size = new System.Drawing.Size( 120, 21 );
            this.cbKind.TabIndex = 0;
            this.cbKind.SelectedIndexChanged += new System.EventHandler( this.OnKindChanged );
            // 
            // lblStartDate
            // 
            this.lblStartDate.AutoSize = true;
            this.lblStartDate.Location = new System.Drawing.Point( 216, 9 );
            this.lblStartDate.Name = "lblStartDate";
            this.lblStartDate.Text = "Start date:";
            // 
            // dtpStartDate
            // 
            this.dtpStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpStartDate.Location = new System.Drawing.Point( 290, 6 );
            this.dtpStartDate.Name = "dtpStartDate";
            this.dtpStartDate.Size = new System.Drawing.Size( 130, 20 );
            this.dtpStartDate.TabIndex = 1;
            this.dtpStartDate.ValueChanged += new System.EventHandler( this.OnDataChanged );
            // 
            // pnlEditor
            // 
            this.pnlEditor.Location = new System.Drawing.Point( 0, 33 );
            this.pnlEditor.Name = "pnlEditor";
            this.pnlEditor.Size = new System.Drawing.Size( 428, 166 );
            this.pnlEditor.TabIndex = 2;
            // 
            // BaseSchedulerUserControl
            // 
            this.Controls.Add( this.lblKind );
            this.Controls.Add( this.cbKind );
            this.Controls.Add( this.lblStartDate );
            this.Controls.Add( this.dtpStartDate );
            this.Controls.Add( this.pnlEditor );
            this.Name = "BaseSchedulerUserControl";
            this.Size = new System.Drawing.Size( 428, 199 );
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        private Label lblKind;
        private ComboBox cbKind;
        private Label lblStartDate;
        private DateTimePicker dtpStartDate;
        private Panel pnlEditor;
    }
}
