/*
 * Help panel showing a message label, three text steps and two pictures that can be hidden. Its
 * texts are filled from ConfigurationResources using values from a DialogResources object. When
 * either picture changes status, it calls the inherited ResizeByPictureStatus with that picture's
 * image size, the new status and the controls laid out below the picture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrivaLio.EndConfigurationHelpInfo;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls;

internal sealed class ManagedObjectInfoControl : EndConfigurationInfoControl
{
    private IContainer components = null;
    private Label label1;
    private EndConfigurationStep endConfigCon_step_1;
    private EndConfigurationHidePicture endConfigPic_fe;
    private EndConfigurationStep endConfigCon_step_2;
    private EndConfigurationStep endConfigCon_step_3;
    private EndConfigurationHidePicture endConfigPic_rb;
    private List<Control> ConfigPictures = new List<Control>();
    
    internal ManagedObjectInfoControl(DialogResources d)
    {
        // This must run first, because init writes to child controls that are null until
        // InitializeComponent creates them.
        InitializeComponent();
        
        init(d);
    }

    private void init(DialogResources d)
    {
        // The resource text is parsed as a format string even with no arguments, so any
        // placeholder in it throws FormatException.
        endConfigCon_step_1.Text = String.Format(ConfigurationResources.GetSecondText());
        endConfigCon_step_2.Text = String.Format(ConfigurationResources.GetFourthText(), d.PlatformName, d.SampleChanges);
        endConfigCon_step_3.Text = String.Format(ConfigurationResources.GetSixthText(), d.ManagedObjectType);

        label1.Text = String.Format(ConfigurationResources.GetHoursBeforeReportMessage(), d.HoursBeforeReport);

        // These are the controls laid out below the first picture, in top-to-bottom order.
        ConfigPictures.Add(endConfigCon_step_2);
        ConfigPictures.Add(endConfigCon_step_3);
        ConfigPictures.Add(endConfigPic_rb);

        endConfigPic_fe.Image = d.FirstEmail;
        endConfigPic_fe.ChangeStatus +=
            delegate( object o, PictureStatus s ) {
                // The as cast gives null for any other sender type, and a null Image would make
                // .Image.Size throw.
                ResizeByPictureStatus( (o as EndConfigurationHidePicture).Image.Size, s, ConfigPictures );
            };

        endConfigPic_rb.Image = d.RunButton;
        endConfigPic_rb.ChangeStatus +=
            delegate( object o, PictureStatus s ) {
                // This picture sits lowest in the layout, so no controls are passed to resize.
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
    /// Places the six children at fixed pixel positions within 650x160, with the text controls
    /// anchored left and right so they stretch with the width.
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
        this.endConfigCon_step_1.Location = new System.Drawing.Point(0, 31);
        this.endConfigCon_step_1.Name = "endConfigCon_step_1";
        this.endConfigCon_step_1.Size = new System.Drawing.Size(650, 16);
        this.endConfigCon_step_1.TabIndex = 10;
        // 
        // endConfigPic_fe
        // 
        this.endConfigPic_fe.AutoSize = true;
        this.endConfigPic_fe.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.endConfigPic_fe.BackColor = System.Drawing.SystemColors.Control;
        this.endConfigPic_fe.Image = null;
        this.endConfigPic_fe.Location = new System.Drawing.Point(18, 53);
        this.endConfigPic_fe.Name = "endConfigPic_fe";
        this.endConfigPic_fe.Size = new System.Drawing.Size(49, 13);
        this.endConfigPic_fe.TabIndex = 22;
        // 
        // endConfigCon_step_2
        // 
        this.endConfigCon_step_2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.endConfigCon_step_2.CountBoldChars = 6;
        this.endConfigCon_step_2.Location = new System.Drawing.Point(0, 72);
        this.endConfigCon_step_2.Name = "endConfigCon_step_2";
        this.endConfigCon_step_2.Size = new System.Drawing.Size(650, 30);
        this.endConfigCon_step_2.TabIndex = 32;
        // 
        // endConfigCon_step_3
        // 
        this.endConfigCon_step_3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.endConfigCon_step_3.CountBoldChars = 6;
        this.endConfigCon_step_3.Location = new System.Drawing.Point(0, 108);
        this.endConfigCon_step_3.Name = "endConfigCon_step_3";
        this.endConfigCon_step_3.Size = new System.Drawing.Size(650, 30);
        this.endConfigCon_step_3.TabIndex = 52;
        // 
        // endConfigPic_rb
        // 
        this.endConfigPic_rb.AutoSize = true;
        this.endConfigPic_rb.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.endConfigPic_rb.BackColor = System.Drawing.SystemColors.Control;
        this.endConfigPic_rb.Image = null;
        this.endConfigPic_rb.Location = new System.Drawing.Point(18, 144);
        this.endConfigPic_rb.Name = "endConfigPic_rb";
        this.endConfigPic_rb.Size = new System.Drawing.Size(49, 13);
        this.endConfigPic_rb.TabIndex = 53;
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
        this.Size = new System.Drawing.Size(650, 160);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
