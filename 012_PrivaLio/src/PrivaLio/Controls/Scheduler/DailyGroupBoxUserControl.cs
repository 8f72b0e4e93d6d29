using System;
using System.Windows.Forms;

namespace PrivaLio.Controls.Scheduler
{
    /// <summary>
    /// Editor of a daily schedule: the number of days between runs.
    /// </summary>
    public class DailyGroupBoxUserControl : UserControl
    {
        public DailyGroupBoxUserControl()
        {
            InitializeComponent();
        }

        public event EventHandler DataChanged = null;

        public int Day
        {
            get { return (int)nudDays.Value; }
            // NumericUpDown throws for values outside its 1..365 range.
            set { nudDays.Value = value; }
        }

        private void nudDays_ValueChanged( object sender, EventArgs e )
        {
            if ( DataChanged != null )
            {
                DataChanged( sender, e );
            }
        }

        private void InitializeComponent()
        {
            this.grpDaily = new System.Windows.Forms.GroupBox();
            this.lblEvery = new System.Windows.Forms.Label();
            this.nudDays = new System.Windows.Forms.NumericUpDown();
            this.lblDays = new System.Windows.Forms.Label();
            this.grpDaily.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.nudDays ) ).BeginInit();
            this.SuspendLayout();
            // 
            // grpDaily
            // 
            this.grpDaily.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.grpDaily.Controls.Add( this.lblEvery );
            this.grpDaily.Controls.Add( this.nudDays );
            this.grpDaily.Controls.Add( this.lblDays );
            this.grpDaily.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.grpDaily.Location = new System.Drawing.Point( 3, 3 );
            this.grpDaily.Name = "grpDaily";
            this.grpDaily.Size = new System.Drawing.Size( 420, 159 );
            this.grpDaily.TabIndex = 0;
            this.grpDaily.TabStop = false;
            this.grpDaily.Text = "Recur every day";
            // 
            // lblEvery
            // 
            this.lblEvery.AutoSize = true;
            this.lblEvery.Location = new System.Drawing.Point( 7, 25 );
            this.lblEvery.Name = "lblEvery";
            this.lblEvery.Text = "Every";
            // 
            // nudDays
            // 
            this.nudDays.Location = new System.Drawing.Point( 60, 23 );
            this.nudDays.Maximum = 365;
            this.nudDays.Minimum = 1;
            this.nudDays.Name = "nudDays";
            this.nudDays.Size = new System.Drawing.Size( 50, 20 );
            this.nudDays.TabIndex = 1;
            this.nudDays.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudDays.Value = 1;
            this.nudDays.ValueChanged += new System.EventHandler( this.nudDays_ValueChanged );
            // 
            // lblDays
            // 
            this.lblDays.AutoSize = true;
            this.lblDays.Location = new System.Drawing.Point( 116, 25 );
            this.lblDays.Name = "lblDays";
            this.lblDays.Text = "day(s)";
            // 
            // DailyGroupBoxUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.grpDaily );
            this.MinimumSize = new System.Drawing.Size( 428, 166 );
            this.Name = "DailyGroupBoxUserControl";
            this.Size = new System.Drawing.Size( 428, 166 );
            this.grpDaily.ResumeLayout( false );
            this.grpDaily.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.nudDays ) ).EndInit();
            this.ResumeLayout( false );
        }

        private GroupBox grpDaily;
        private Label lblEvery;
        private NumericUpDown nudDays;
        private Label lblDays;
    }
}
