/*
 * A WinForms user control that shows a header and three configuration steps, with a collapsible
 * picture after the first and third steps. InitializeResource fills the texts from resource format
 * strings using DialogResources values and sets the two images. When a picture changes status, the
 * base ResizeByPictureStatus gets the picture's size and the list of controls below it that must
 * move. Step 2, step 3 and the second picture sit below the first picture, while nothing sits
 * below the second picture, so it passes an empty list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls;


namespace PrivaLio.EndConfigurationHelpInfo.Forms.Controls
{
    internal class EnterpriseAutomaticallyRun : EndConfigurationInfoControl
    {
        private Label lbHeader;
        private EndConfigurationStep endConfigurationStep1;
        private EndConfigurationHidePicture endConfigurationHidePicture1;
        private EndConfigurationStep endConfigurationStep2;
        private EndConfigurationStep endConfigurationStep3;
        private EndConfigurationHidePicture endConfigurationHidePicture2;

        /// <summary>
        /// The controls below the first picture, which shift when that picture's status changes.
        /// </summary>
        private List<Control> m_controlsToChangeLocationFor1 = new List<Control>();

        private System.ComponentModel.IContainer components = null;

        internal EnterpriseAutomaticallyRun( DialogResources _DialogResources )
        {
            InitializeComponent();
            InitializeResource( _DialogResources );
        }


        private void InitializeResource( DialogResources _DialogResources )
        {
            // Called with no arguments, so the resource text is used as it stands and must contain
            // no format placeholders.
            endConfigurationStep1.Text = 
                string.Format( Resources.Resources.Step1StandardAutomatically ); 

            endConfigurationStep2.Text =
                string.Format( Resources.Resources.Step2StandardAutomatically,
                                _DialogResources.PlatformName,
                                _DialogResources.SampleChanges );

            endConfigurationStep3.Text = 
                string.Format( Resources.Resources.Step3EnterpriseAutomatically, 
                                _DialogResources.ManagedObjectType );
                

            lbHeader.Text = string.Format( Resources.Resources.HeaderStandardManually, _DialogResources.HoursBeforeReport );

            // Everything laid out below endConfigurationHidePicture1 has to be in this list, or it
            // will not move when the picture's status changes.
            m_controlsToChangeLocationFor1.Add( endConfigurationStep2 );
            m_controlsToChangeLocationFor1.Add( endConfigurationStep3 );
            m_controlsToChangeLocationFor1.Add( endConfigurationHidePicture2 );

            endConfigurationHidePicture1.Image = _DialogResources.FirstEmail;
            // Images are assigned before the handlers are attached, and the handlers read
            // Image.Size, so the images must be set by the time the status changes.
            endConfigurationHidePicture1.ChangeStatus += new StatusEventHandler( endConfigurationHidePicture1_ChangeStatus );

            endConfigurationHidePicture2.Image = _DialogResources.RunButton;
            endConfigurationHidePicture2.ChangeStatus += new StatusEventHandler( endConfigurationHidePicture2_ChangeStatus );

        }

      
        private void endConfigurationHidePicture1_ChangeStatus( object sender, PictureStatus e )
        {
            // The sender is the picture whose status changed; its image size tells
            // ResizeByPictureStatus how far to move the listed controls.
            ResizeByPictureStatus( ((EndConfigurationHidePicture)sender).Image.Size, e, m_controlsToChangeLocationFor1 );
        }

        private void endConfigurationHidePicture2_ChangeStatus( object sender, PictureStatus e )
        {
            // Nothing lies below the second picture, so an empty list is passed and no control
            // moves.
            ResizeByPictureStatus( ((EndConfigurationHidePicture)sender).Image.Size, e, new List<Control>() );
        }



        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer's component container when disposing explicitly, then lets the
        /// base class release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer layout stacks the header and steps down the left edge at y 0, 31, 72 and 108,
        /// and indents both pictures to x 18 at y 53 and 144, all within a 650-pixel width.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbHeader = new System.Windows.Forms.Label();
            this.endConfigurationStep1 = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
            this.endConfigurationHidePicture1 = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationHidePicture();
            this.endConfigurationStep2 = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
            this.endConfigurationStep3 = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationStep();
            this.endConfigurationHidePicture2 = new PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls.EndConfigurationHidePicture();
            this.SuspendLayout();
            // 
            // lbHeader
            // 
            this.lbHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbHeader.Location = new System.Drawing.Point( 0, 0 );
            this.lbHeader.Name = "lbHeader";
            this.lbHeader.Size = new System.Drawing.Size(650, 28);
            this.lbHeader.TabIndex = 1;
            // 
            // endConfigurationStep1
            // 
            this.endConfigurationStep1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.endConfigurationStep1.CountBoldChars = 6;
            this.endConfigurationStep1.Location = new System.Drawing.Point(0, 31);
            this.endConfigurationStep1.Name = "endConfigurationStep1";
            this.endConfigurationStep1.Size = new System.Drawing.Size(650, 16);
            this.endConfigurationStep1.TabIndex = 10;
            // 
            // endConfigurationHidePicture1
            // 
            this.endConfigurationHidePicture1.AutoSize = true;
            this.endConfigurationHidePicture1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.endConfigurationHidePicture1.BackColor = System.Drawing.SystemColors.Control;
            this.endConfigurationHidePicture1.Image = null;
            this.endConfigurationHidePicture1.Location = new System.Drawing.Point(18, 53);
            this.endConfigurationHidePicture1.Name = "endConfigurationHidePicture1";
            this.endConfigurationHidePicture1.Size = new System.Drawing.Size(49, 13);
            this.endConfigurationHidePicture1.TabIndex = 22;
            // 
            // endConfigurationStep2
            // 
            this.endConfigurationStep2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.endConfigurationStep2.CountBoldChars = 6;
            this.endConfigurationStep2.Location = new System.Drawing.Point(0, 72);
            this.endConfigurationStep2.Name = "endConfigurationStep2";
            this.endConfigurationStep2.Size = new System.Drawing.Size(650, 30);
            this.endConfigurationStep2.TabIndex = 32;
            // 
            // endConfigurationStep3
            // 
            this.endConfigurationStep3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.endConfigurationStep3.CountBoldChars = 6;
            this.endConfigurationStep3.Location = new System.Drawing.Point(0, 108);
            this.endConfigurationStep3.Name = "endConfigurationStep3";
            this.endConfigurationStep3.Size = new System.Drawing.Size(650, 30);
            this.endConfigurationStep3.TabIndex = 52;
            // 
            // endConfigurationHidePicture2
            // 
            this.endConfigurationHidePicture2.AutoSize = true;
            this.endConfigurationHidePicture2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.endConfigurationHidePicture2.BackColor = System.Drawing.SystemColors.Control;
            this.endConfigurationHidePicture2.Image = null;
            this.endConfigurationHidePicture2.Location = new System.Drawing.Point(18, 144);
            this.endConfigurationHidePicture2.Name = "endConfigurationHidePicture2";
            this.endConfigurationHidePicture2.Size = new System.Drawing.Size(49, 13);
            this.endConfigurationHidePicture2.TabIndex = 53;
            // 
            // EnterpriseAutomaticallyRun
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.endConfigurationHidePicture2);
            this.Controls.Add(this.endConfigurationStep3);
            this.Controls.Add(this.endConfigurationStep2);
            this.Controls.Add(this.endConfigurationHidePicture1);
            this.Controls.Add(this.endConfigurationStep1);
            this.Controls.Add(this.lbHeader);
            this.Name = "EnterpriseAutomaticallyRun";
            this.Size = new System.Drawing.Size(650, 160);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
