/*
 * Help panel showing the steps for the task variant. Step three's text is formatted with the task
 * name, and the lower picture shows the task scheduler image. Both pictures report status changes
 * to the inherited ResizeByPictureStatus, passing their image size, the new status and the
 * controls laid out beneath them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrivaLio.EndConfigurationHelpInfo;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls;

internal sealed class TaskInfoControl : EndConfigurationInfoControl
{
    private IContainer components = null;
    private Label label1;
    private EndConfigurationStep endConfigCon_step_1;
    private EndConfigurationHidePicture endConfigPic_fe;
    private EndConfigurationStep endConfigCon_step_2;
    private EndConfigurationStep endConfigCon_step_3;
    private EndConfigurationHidePicture endConfigPic_rb;
    private List<Control> ConfigPictures = new List<Control>();

    internal TaskInfoControl(DialogResources d)
    {
        // Child controls exist only after this call, and init depends on them.
        InitializeComponent();

        init(d);
    }

    private void init(DialogResources d)
    {
        endConfigCon_step_1.Text = String.Format(ConfigurationResources.GetSecondText());
        endConfigCon_step_2.Text = String.Format(ConfigurationResources.GetFourthText(), d.PlatformName, d.SampleChanges);
        // GetSeventhText is given one argument, so it may use only placeholder {0}.
        endConfigCon_step_3.Text = String.Format(ConfigurationResources.GetSeventhText(), d.TaskName);

        label1.Text = String.Format(ConfigurationResources.GetHoursBeforeReportMessage(), d.HoursBeforeReport);

        // These are the controls below the first picture, in layout order; they go to
        // ResizeByPictureStatus when that picture changes status.
        ConfigPictures.Add(endConfigCon_step_2);
        ConfigPictures.Add(endConfigCon_step_3);
        ConfigPictures.Add(endConfigPic_rb);

        endConfigPic_fe.Image = d.FirstEmail;
        endConfigPic_fe.ChangeStatus +=
            delegate( object o, PictureStatus s ) {
                // The sender is cast with as, so a different sender type or an unset Image ends in
                // NullReferenceException.
                ResizeByPictureStatus( (o as EndConfigurationHidePicture).Image.Size, s, ConfigPictures );
            };

        endConfigPic_rb.Image = d.TaskScheduler;
        endConfigPic_rb.ChangeStatus +=
            delegate( object o, PictureStatus s ) {
                // Nothing is laid out below this picture, so it passes an empty list.
                ResizeByPictureStatus( (o as EndConfigurationHidePicture).Image.Size, s, new List<Control>() );
            };
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Places the children at fixed positions in a 650x178 area; step three is 42 pixels tall, and
    /// the lower picture starts at y 162.
    /// </summary>
    private void InitializeComponent()
    {
        this.label1 = new System.Windows.Forms.Label();
        this.endConfigCon_step_1 = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
        this.endConfigPic_fe = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationHidePicture();
        this.endConfigCon_step_2 = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
        this.endConfigCon_step_3 = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
        this.endConfigPic_rb = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationHidePicture();
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.label1.Location = new System.Drawing.Point(0, 0);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(650, 28);
        this.label1.TabIndex = 1;
        // 
        // endConfigCon_step_1
        // 
        this.endConfigCon_step_1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.endConfigCon_step_1.CountBoldChars = 6;
        this.endConfigCon_step_1.Location = new System.Drawing.Point(3, 37);
        this.endConfigCon_step_1.Name = "endConfigCon_step_1";
        this.endConfigCon_step_1.Size = new System.Drawing.Size(647, 16);
        this.endConfigCon_step_1.TabIndex = 10;
        // 
        // endConfigPic_fe
        // 
        this.endConfigPic_fe.AutoSize = true;
        this.endConfigPic_fe.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.endConfigPic_fe.BackColor = System.Drawing.SystemColors.Control;
        this.endConfigPic_fe.Image = null;
        this.endConfigPic_fe.Location = new System.Drawing.Point(21, 57);
        this.endConfigPic_fe.Name = "endConfigPic_fe";
        this.endConfigPic_fe.Size = new System.Drawing.Size(49, 13);
        this.endConfigPic_fe.TabIndex = 21;
        // 
        // endConfigCon_step_2
        // 
        this.endConfigCon_step_2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.endConfigCon_step_2.CountBoldChars = 6;
        this.endConfigCon_step_2.Location = new System.Drawing.Point(3, 81);
        this.endConfigCon_step_2.Name = "endConfigCon_step_2";
        this.endConfigCon_step_2.Size = new System.Drawing.Size(647, 30);
        this.endConfigCon_step_2.TabIndex = 31;
        // 
        // endConfigCon_step_3
        // 
        this.endConfigCon_step_3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.endConfigCon_step_3.CountBoldChars = 6;
        this.endConfigCon_step_3.Location = new System.Drawing.Point(3, 116);
        this.endConfigCon_step_3.Name = "endConfigCon_step_3";
        this.endConfigCon_step_3.Size = new System.Drawing.Size(647, 42);
        this.endConfigCon_step_3.TabIndex = 51;
        // 
        // endConfigPic_rb
        // 
        this.endConfigPic_rb.AutoSize = true;
        this.endConfigPic_rb.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.endConfigPic_rb.BackColor = System.Drawing.SystemColors.Control;
        this.endConfigPic_rb.Image = null;
        this.endConfigPic_rb.Location = new System.Drawing.Point(21, 162);
        this.endConfigPic_rb.Name = "endConfigPic_rb";
        this.endConfigPic_rb.Size = new System.Drawing.Size(49, 13);
        this.endConfigPic_rb.TabIndex = 52;
        // 
        // EndConfigurationHelpInfoControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.endConfigPic_rb);
        this.Controls.Add(this.endConfigCon_step_3);
        this.Controls.Add(this.endConfigCon_step_2);
        this.Controls.Add(this.endConfigPic_fe);
        this.Controls.Add(this.endConfigCon_step_1);
        this.Controls.Add(this.label1);
        this.Name = "EndConfigurationHelpInfoControl";
        this.Size = new System.Drawing.Size(650, 178);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
