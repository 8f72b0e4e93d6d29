using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrivaLio.Controls.Scheduler
{
    partial class WeeklyGroupBoxUserControl
    {
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.wgbWeekly = new System.Windows.Forms.GroupBox();
            this.lblStart = new System.Windows.Forms.Label();
            this.tlpWeekDays = new System.Windows.Forms.Panel();
            this.cbSat = new System.Windows.Forms.CheckBox();
            this.cbTue = new System.Windows.Forms.CheckBox();
            this.cbMon = new System.Windows.Forms.CheckBox();
            this.cbThu = new System.Windows.Forms.CheckBox();
            this.cbSun = new System.Windows.Forms.CheckBox();
            this.cbWed = new System.Windows.Forms.CheckBox();
            this.cbFri = new System.Windows.Forms.CheckBox();
            this.wgbWeekly.SuspendLayout();
            this.tlpWeekDays.SuspendLayout();
            this.SuspendLayout();
            // 
            // wgbWeekly
            // 
            this.wgbWeekly.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.wgbWeekly.Controls.Add( this.lblStart );
            this.wgbWeekly.Controls.Add( this.tlpWeekDays );
            this.wgbWeekly.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.wgbWeekly.Location = new System.Drawing.Point( 3, 3 );
            this.wgbWeekly.Name = "wgbWeekly";
            this.wgbWeekly.Size = new System.Drawing.Size( 420, 159 );
            this.wgbWeekly.TabIndex = 0;
            this.wgbWeekly.TabStop = false;
            this.wgbWeekly.Text = "Recur every week on";
            // 
            // lblStart
            // 
            this.lblStart.AutoSize = true;
            this.lblStart.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.lblStart.Location = new System.Drawing.Point( 7, 23 );
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size( 88, 15 );
            this.lblStart.TabIndex = 11;
            this.lblStart.Text = "Recur every week";
            // 
            // flpWeekDays
            // 
            this.tlpWeekDays.Controls.Add( this.cbSun );
            this.tlpWeekDays.Controls.Add( this.cbFri );
            this.tlpWeekDays.Controls.Add( this.cbMon );
            this.tlpWeekDays.Controls.Add( this.cbThu );
            this.tlpWeekDays.Controls.Add( this.cbTue );
            this.tlpWeekDays.Controls.Add( this.cbWed );
            this.tlpWeekDays.Controls.Add( this.cbSat );
            this.tlpWeekDays.Location = new System.Drawing.Point( 95, 15 );
            this.tlpWeekDays.Name = "flpWeekDays";
            this.tlpWeekDays.Size = new System.Drawing.Size( 245, 103 );
            this.tlpWeekDays.TabIndex = 10;
            // 
            // cbSun
            // 
            this.cbSun.AutoSize = true;
            this.cbSun.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.cbSun.Location = new System.Drawing.Point( 12, 82 );
            this.cbSun.Name = "cbSun";
            this.cbSun.Size = new System.Drawing.Size( 76, 19 );
            this.cbSun.TabIndex = 6;
            this.cbSun.Text = "Sunday";
            this.cbSun.UseVisualStyleBackColor = true;
            this.cbSun.CheckedChanged += new System.EventHandler( cbWeekDay_CheckedChanged );
            // 
            // cbFri
            // 
            this.cbFri.AutoSize = true;
            this.cbFri.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.cbFri.Location = new System.Drawing.Point( 111, 57 );
            this.cbFri.Name = "cbFri";
            this.cbFri.Size = new System.Drawing.Size( 67, 19 );
            this.cbFri.TabIndex = 9;
            this.cbFri.Text = "Friday";
            this.cbFri.UseVisualStyleBackColor = true;
            this.cbFri.CheckedChanged += new System.EventHandler( cbWeekDay_CheckedChanged );
            // 
            // cbMon
            // 
            this.cbMon.AutoSize = true;
            this.cbMon.Checked = true;
            this.cbMon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMon.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.cbMon.Location = new System.Drawing.Point( 12, 7 );
            this.cbMon.Name = "cbMon";
            this.cbMon.Size = new System.Drawing.Size( 70, 19 );
            this.cbMon.TabIndex = 3;
            this.cbMon.Text = "Monday";
            this.cbMon.UseVisualStyleBackColor = true;
            this.cbMon.CheckedChanged += new System.EventHandler( cbWeekDay_CheckedChanged );
            // 
            // cbThu
            // 
            this.cbThu.AutoSize = true;
            this.cbThu.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.cbThu.Location = new System.Drawing.Point( 111, 32 );
            this.cbThu.Name = "cbThu";
            this.cbThu.Size = new System.Drawing.Size( 74, 19 );
            this.cbThu.TabIndex = 8;
            this.cbThu.Text = "Thursday";
            this.cbThu.UseVisualStyleBackColor = true;
            this.cbThu.CheckedChanged += new System.EventHandler( cbWeekDay_CheckedChanged );
            // 
            // cbTue
            // 
            this.cbTue.AutoSize = true;
            this.cbTue.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.cbTue.Location = new System.Drawing.Point( 12, 32 );
            this.cbTue.Name = "cbTue";
            this.cbTue.Size = new System.Drawing.Size( 72, 19 );
            this.cbTue.TabIndex = 4;
            this.cbTue.Text = "Tuesday";
            this.cbTue.UseVisualStyleBackColor = true;
            this.cbTue.CheckedChanged += new System.EventHandler( cbWeekDay_CheckedChanged );
            // 
            // cbWed
            // 
            this.cbWed.AutoSize = true;
            this.cbWed.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.cbWed.Location = new System.Drawing.Point( 111, 7 );
            this.cbWed.Name = "cbWed";
            this.cbWed.Size = new System.Drawing.Size( 59, 19 );
            this.cbWed.TabIndex = 7;
            this.cbWed.Text = "Wednesday";
            this.cbWed.UseVisualStyleBackColor = true;
            this.cbWed.CheckedChanged += new System.EventHandler( cbWeekDay_CheckedChanged );
            // 
            // cbSat
            // 
            this.cbSat.AutoSize = true;
            this.cbSat.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.cbSat.Location = new System.Drawing.Point( 12, 57 );
            this.cbSat.Name = "cbSat";
            this.cbSat.Size = new System.Drawing.Size( 90, 19 );
            this.cbSat.TabIndex = 5;
            this.cbSat.Text = "Saturday";
            this.cbSat.UseVisualStyleBackColor = true;
            this.cbSat.CheckedChanged += new System.EventHandler( cbWeekDay_CheckedChanged );
            // 
            // WeeklyGroupBoxUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.wgbWeekly );
            this.Name = "WeeklyGroupBoxUserControl";
            this.MinimumSize = new System.Drawing.Size( 428, 166 );
            this.Size = new System.Drawing.Size( 428, 166 );
            this.wgbWeekly.ResumeLayout( false );
            this.wgbWeekly.PerformLayout();
            this.tlpWeekDays.ResumeLayout( false );
            this.tlpWeekDays.PerformLayout();
            this.ResumeLayout( false );
        }

        private System.ComponentModel.IContainer components = null;
        private GroupBox wgbWeekly;
        private CheckBox cbSun;
        private CheckBox cbFri;
        private CheckBox cbMon;
        private CheckBox cbThu;
        private CheckBox cbTue;
        private CheckBox cbWed;
        private CheckBox cbSat;
        private Panel tlpWeekDays;
        private Label lblStart;
    }
}
