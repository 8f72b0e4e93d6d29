internal sealed partial class EndConfigurationPanel
{
	private void InitializeComponent()
	{
		this.hoursBeforeReportLabel = new System.Windows.Forms.Label();
		this.taskStep = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
		this.emailStep = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
		this.platformChangesStep = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
		this.finalStep = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
		this.taskSchedulerPicture = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationHidePicture();
		this.firstEmailPicture = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationHidePicture();
		this.SuspendLayout();
		//
		//hoursBeforeReportLabel
		//
		this.hoursBeforeReportLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.hoursBeforeReportLabel.Location = new System.Drawing.Point(0, 0);
		this.hoursBeforeReportLabel.Name = ResourceLookup.GetResourceString(631242568);
		this.hoursBeforeReportLabel.Size = new System.Drawing.Size(650, 28);
		this.hoursBeforeReportLabel.TabIndex = 0;
		//
		//taskStep
		//
		this.taskStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.taskStep.CountBoldChars = 6;
		this.taskStep.Location = new System.Drawing.Point(3, 37);
		this.taskStep.Name = ResourceLookup.GetResourceString(631242585);
		this.taskStep.Size = new System.Drawing.Size(647, 28);
		this.taskStep.TabIndex = 10;
		//
		//emailStep
		//
		this.emailStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.emailStep.CountBoldChars = 6;
		this.emailStep.Location = new System.Drawing.Point(3, 94);
		this.emailStep.Name = ResourceLookup.GetResourceString(631242621);
		this.emailStep.Size = new System.Drawing.Size(647, 14);
		this.emailStep.TabIndex = 30;
		//
		//platformChangesStep
		//
		this.platformChangesStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.platformChangesStep.CountBoldChars = 6;
		this.platformChangesStep.Location = new System.Drawing.Point(3, 140);
		this.platformChangesStep.Name = ResourceLookup.GetResourceString(631242513);
		this.platformChangesStep.Size = new System.Drawing.Size(647, 33);
		this.platformChangesStep.TabIndex = 50;
		//
		//finalStep
		//
		this.finalStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.finalStep.CountBoldChars = 6;
		this.finalStep.Location = new System.Drawing.Point(3, 178);
		this.finalStep.Name = ResourceLookup.GetResourceString(631242549);
		this.finalStep.Size = new System.Drawing.Size(647, 28);
		this.finalStep.TabIndex = 60;

		//
		//taskSchedulerPicture
		//
		this.taskSchedulerPicture.AutoSize = true;
		this.taskSchedulerPicture.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.taskSchedulerPicture.BackColor = System.Drawing.SystemColors.Control;
		this.taskSchedulerPicture.Image = null;
		this.taskSchedulerPicture.Location = new System.Drawing.Point(21, 70);
		this.taskSchedulerPicture.Name = ResourceLookup.GetResourceString(631240905);
		this.taskSchedulerPicture.Size = new System.Drawing.Size(49, 13);
		this.taskSchedulerPicture.TabIndex = 20;
		//
		//firstEmailPicture
		//
		this.firstEmailPicture.AutoSize = true;
		this.firstEmailPicture.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

		this.firstEmailPicture.BackColor = System.Drawing.SystemColors.Control;
		this.firstEmailPicture.Image = null;
		this.firstEmailPicture.Location = new System.Drawing.Point(21, 114);
		this.firstEmailPicture.Name = ResourceLookup.GetResourceString(631240938);
		this.firstEmailPicture.Size = new System.Drawing.Size(49, 13);
		this.firstEmailPicture.TabIndex = 40;
		//
		//EndConfigurationPanel
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.firstEmailPicture);
		this.Controls.Add(this.taskSchedulerPicture);
		this.Controls.Add(this.finalStep);
		this.Controls.Add(this.platformChangesStep);
		this.Controls.Add(this.emailStep);
		this.Controls.Add(this.taskStep);
		this.Controls.Add(this.hoursBeforeReportLabel);
		this.Name = ResourceLookup.GetResourceString(631240855);
		this.Size = new System.Drawing.Size(650, 207);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Label hoursBeforeReportLabel;
	private PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep taskStep;
	private PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep emailStep;
	private PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep platformChangesStep;
	private PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep finalStep;
	private PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationHidePicture taskSchedulerPicture;
	private PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationHidePicture firstEmailPicture;
}
