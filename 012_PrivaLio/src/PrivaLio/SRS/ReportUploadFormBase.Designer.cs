namespace PrivaLio.SRS
{
    partial class ReportUploadFormBase
    {
        private global::System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblProcessDescription = new System.Windows.Forms.Label();
            this.lblCurrentObject = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.btnButtonText = new System.Windows.Forms.Button();
            this.txtErrorsTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(15, 59);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(308, 23);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 0;
            // 
            // lblProcessDescription
            // 
            this.lblProcessDescription.AutoSize = true;
            this.lblProcessDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblProcessDescription.Location = new System.Drawing.Point(12, 9);
            this.lblProcessDescription.Name = "lblProcessDescription";
            this.lblProcessDescription.Size = new System.Drawing.Size(262, 15);
            this.lblProcessDescription.TabIndex = 1;
            this.lblProcessDescription.Text = "This process may take several minutes, please wait.";
            // 
            // lblCurrentObject
            // 
            this.lblCurrentObject.AutoSize = true;
            this.lblCurrentObject.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblCurrentObject.Location = new System.Drawing.Point(12, 32);
            this.lblCurrentObject.Name = "lblCurrentObject";
            this.lblCurrentObject.Size = new System.Drawing.Size(84, 15);
            this.lblCurrentObject.TabIndex = 2;
            this.lblCurrentObject.Text = "Current object:";
            // 
            // lblProgress
            // 
            this.lblProgress.AutoEllipsis = true;
            this.lblProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblProgress.Location = new System.Drawing.Point(102, 32);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(221, 21);
            this.lblProgress.TabIndex = 3;
            // 
            // btnButtonText
            // 
            this.btnButtonText.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnButtonText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btnButtonText.Location = new System.Drawing.Point(133, 94);
            this.btnButtonText.Name = "btnButtonText";
            this.btnButtonText.Size = new System.Drawing.Size(75, 23);
            this.btnButtonText.TabIndex = 4;
            this.btnButtonText.Text = "Cancel";
            this.btnButtonText.UseVisualStyleBackColor = true;
            this.btnButtonText.Click += new System.EventHandler(this.btnButtonText_Click);
            // 
            // txtErrorsTextBox
            // 
            this.txtErrorsTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.txtErrorsTextBox.Location = new System.Drawing.Point(15, 153);
            this.txtErrorsTextBox.Multiline = true;
            this.txtErrorsTextBox.Name = "txtErrorsTextBox";
            this.txtErrorsTextBox.ReadOnly = true;
            this.txtErrorsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtErrorsTextBox.Size = new System.Drawing.Size(308, 104);
            this.txtErrorsTextBox.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label1.Location = new System.Drawing.Point(15, 134);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 15);
            this.label1.TabIndex = 6;
            this.label1.Text = "Error details:";
            // 
            // ReportUploadFormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(337, 127);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtErrorsTextBox);
            this.Controls.Add(this.btnButtonText);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.lblCurrentObject);
            this.Controls.Add(this.lblProcessDescription);
            this.Controls.Add(this.progressBar1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportUploadFormBase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Uploading SSRS reports";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ReportUploadForm_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private global::System.Windows.Forms.ProgressBar progressBar1;
        private global::System.Windows.Forms.Label lblProcessDescription;
        private global::System.Windows.Forms.Label lblCurrentObject;
        private global::System.Windows.Forms.Label lblProgress;
        private global::System.Windows.Forms.Button btnButtonText;
        private global::System.Windows.Forms.TextBox txtErrorsTextBox;
        private global::System.Windows.Forms.Label label1;
    }
}
