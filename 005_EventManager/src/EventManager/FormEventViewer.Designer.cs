namespace EventManager
{
    partial class FormEventViewer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEventViewer));
            this.label_computer = new System.Windows.Forms.Label();
            this.label_eventlog = new System.Windows.Forms.Label();
            this.dateTimePicker_fr = new System.Windows.Forms.DateTimePicker();
            this.label_startdate = new System.Windows.Forms.Label();
            this.label_enddate = new System.Windows.Forms.Label();
            this.dateTimePicker_to = new System.Windows.Forms.DateTimePicker();
            this.comboBox_computer = new System.Windows.Forms.ComboBox();
            this.comboBox_eventlog = new System.Windows.Forms.ComboBox();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.pictureBox_appicon = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label_release = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.site = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_appicon)).BeginInit();
            this.SuspendLayout();
            // 
            // label_computer
            // 
            this.label_computer.AutoSize = true;
            this.label_computer.Location = new System.Drawing.Point(9, 92);
            this.label_computer.Name = "label_computer";
            this.label_computer.Size = new System.Drawing.Size(55, 13);
            this.label_computer.TabIndex = 0;
            this.label_computer.Text = "Computer:";
            // 
            // label_eventlog
            // 
            this.label_eventlog.AutoSize = true;
            this.label_eventlog.Location = new System.Drawing.Point(8, 130);
            this.label_eventlog.Name = "label_eventlog";
            this.label_eventlog.Size = new System.Drawing.Size(59, 13);
            this.label_eventlog.TabIndex = 2;
            this.label_eventlog.Text = "Event Log:";
            // 
            // dateTimePicker_fr
            // 
            this.dateTimePicker_fr.Location = new System.Drawing.Point(101, 165);
            this.dateTimePicker_fr.Name = "dateTimePicker_fr";
            this.dateTimePicker_fr.Size = new System.Drawing.Size(262, 20);
            this.dateTimePicker_fr.TabIndex = 2;
            // 
            // label_startdate
            // 
            this.label_startdate.AutoSize = true;
            this.label_startdate.Location = new System.Drawing.Point(9, 172);
            this.label_startdate.Name = "label_startdate";
            this.label_startdate.Size = new System.Drawing.Size(33, 13);
            this.label_startdate.TabIndex = 4;
            this.label_startdate.Text = "From:";
            // 
            // label_enddate
            // 
            this.label_enddate.AutoSize = true;
            this.label_enddate.Location = new System.Drawing.Point(10, 208);
            this.label_enddate.Name = "label_enddate";
            this.label_enddate.Size = new System.Drawing.Size(23, 13);
            this.label_enddate.TabIndex = 6;
            this.label_enddate.Text = "To:";
            // 
            // dateTimePicker_to
            // 
            this.dateTimePicker_to.Location = new System.Drawing.Point(101, 202);
            this.dateTimePicker_to.Name = "dateTimePicker_to";
            this.dateTimePicker_to.Size = new System.Drawing.Size(262, 20);
            this.dateTimePicker_to.TabIndex = 3;
            // 
            // comboBox_computer
            // 
            this.comboBox_computer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_computer.FormattingEnabled = true;
            this.comboBox_computer.Location = new System.Drawing.Point(101, 89);
            this.comboBox_computer.Name = "comboBox_computer";
            this.comboBox_computer.Size = new System.Drawing.Size(262, 21);
            this.comboBox_computer.TabIndex = 0;
            this.comboBox_computer.SelectedValueChanged += new System.EventHandler(this.comboBox_computer_SelectedValueChanged);
            // 
            // comboBox_eventlog
            // 
            this.comboBox_eventlog.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_eventlog.FormattingEnabled = true;
            this.comboBox_eventlog.Location = new System.Drawing.Point(101, 127);
            this.comboBox_eventlog.Name = "comboBox_eventlog";
            this.comboBox_eventlog.Size = new System.Drawing.Size(262, 21);
            this.comboBox_eventlog.TabIndex = 1;
            this.comboBox_eventlog.SelectedIndexChanged += new System.EventHandler(this.comboBox_eventlog_SelectedIndexChanged);
            this.comboBox_eventlog.Leave += new System.EventHandler(this.comboBox_eventlog_Leave);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(288, 288);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 7;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(288, 238);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 4;
            this.button_ok.Tag = "USE NEXT COMMENT   /* CAPTURE ALL  Event Viewer   SM_CMDLINE                     " +
    "          */";
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // pictureBox_appicon
            // 
            this.pictureBox_appicon.Location = new System.Drawing.Point(5, 13);
            this.pictureBox_appicon.Name = "pictureBox_appicon";
            this.pictureBox_appicon.Size = new System.Drawing.Size(32, 32);
            this.pictureBox_appicon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_appicon.TabIndex = 11;
            this.pictureBox_appicon.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 298);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(191, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "All rights reserved. www.ellavan.example";
            // 
            // label_release
            // 
            this.label_release.Location = new System.Drawing.Point(43, 13);
            this.label_release.Name = "label_release";
            this.label_release.Size = new System.Drawing.Size(320, 32);
            this.label_release.TabIndex = 43;
            this.label_release.Text = "EllaVan Event Log Manager(TM). Report Build ";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(12, 266);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(108, 13);
            this.linkLabel1.TabIndex = 5;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Click to view reports";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // site
            // 
            this.site.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.site.FormattingEnabled = true;
            this.site.Location = new System.Drawing.Point(101, 52);
            this.site.Name = "site";
            this.site.Size = new System.Drawing.Size(262, 21);
            this.site.TabIndex = 74;
            this.site.SelectedValueChanged += new System.EventHandler(this.site_SelectedValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 13);
            this.label3.TabIndex = 73;
            this.label3.Text = "Select audited site:";
            // 
            // FormEventViewer
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(374, 325);
            this.Controls.Add(this.site);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label_release);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox_appicon);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.comboBox_eventlog);
            this.Controls.Add(this.comboBox_computer);
            this.Controls.Add(this.dateTimePicker_to);
            this.Controls.Add(this.label_enddate);
            this.Controls.Add(this.label_startdate);
            this.Controls.Add(this.dateTimePicker_fr);
            this.Controls.Add(this.label_eventlog);
            this.Controls.Add(this.label_computer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEventViewer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Generate Microsoft Event Detail Report";
            this.Load += new System.EventHandler(this.FormEventViewer_Load);
            this.LocationChanged += new System.EventHandler(this.comboBox_eventlog_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_appicon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_computer;
        private System.Windows.Forms.Label label_eventlog;
        private System.Windows.Forms.DateTimePicker dateTimePicker_fr;
        private System.Windows.Forms.Label label_startdate;
        private System.Windows.Forms.Label label_enddate;
        private System.Windows.Forms.DateTimePicker dateTimePicker_to;
        private System.Windows.Forms.ComboBox comboBox_computer;
        private System.Windows.Forms.ComboBox comboBox_eventlog;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.PictureBox pictureBox_appicon;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_release;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.ComboBox site;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
