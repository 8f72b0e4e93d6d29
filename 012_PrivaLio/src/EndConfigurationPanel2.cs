/*
 * Builds a fixed stack of step labels with two collapsible pictures and fills the labels from
 * formatted resource messages. It also connects each picture's status change to
 * ResizeByPictureStatus. The constructor lays out the controls first and then fills them. panel1's
 * handler passes step1ex and panel2 along to the resize call, while panel2's handler passes none.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PrivaLio.EndConfigurationHelpInfo;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls;

/// <summary>
/// EndConfigurationPanel2
/// </summary>
internal sealed class EndConfigurationPanel2 : EndConfigurationInfoControl {
	#region Private fields
	/// <summary>
	/// Stays null in the shown code, and Dispose only disposes it when it has been set.
	/// </summary>
	IContainer components = null;

	private Label headerStep0;

	private EndConfigurationStep step1;

	private EndConfigurationHidePicture panel1;

	private EndConfigurationStep step1ex;

	private EndConfigurationHidePicture panel2;

	private EndConfigurationStep step2;

	private EndConfigurationStep step3;

	/// <summary>
	/// Controls who help
	/// </summary>
	private List<Control> listHelpControls = new List<Control>();
	#endregion

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="resources"></param>
	internal EndConfigurationPanel2( DialogResources resources ) {
		InitializeComponent();
		// Must follow InitializeComponent, because it writes to the step controls that call
		// creates.
		InitializeStep( resources );
	}

	/// <summary>
	/// Initialize text
	/// </summary>
	/// <param name="resources"></param>
	private void InitializeStep( DialogResources resources ) {

		this.step1.Text = string.Format( ConfigurationResources.GetObjectTypeMessage(), resources.ManagedObjectType );
		this.step1ex.Text = ConfigurationResources.GetFifthText();
		this.step2.Text = string.Format( ConfigurationResources.GetPlatformChangesMessage(), resources.PlatformName, resources.SampleChanges );
		this.step3.Text = ConfigurationResources.GetEighthText();
		this.headerStep0.Text = string.Format( ConfigurationResources.GetHoursBeforeReportMessage(), resources.HoursBeforeReport );

		// These are the controls lying below panel1, and its handler hands this list to
		// ResizeByPictureStatus.
		this.listHelpControls.Add( this.step1ex );
		this.listHelpControls.Add( this.panel2 );

		// Both handlers read the sender's Image.Size, so each image is assigned before its handler
		// is attached.
		this.panel1.Image = resources.RunButton;
		this.panel1.ChangeStatus += new StatusEventHandler(
		delegate( object sender, PictureStatus status ) {
			this.ResizeByPictureStatus( ( (EndConfigurationHidePicture)sender ).Image.Size,
			status,
			this.listHelpControls );
		} );

		this.panel2.Image = resources.FirstEmail;
		this.panel2.ChangeStatus += new StatusEventHandler(
			delegate( object sender, PictureStatus status ) {
				// An empty list is passed here, unlike panel1's handler; step2 and step3 below are
				// anchored to the bottom rather than listed.
				this.ResizeByPictureStatus( ( (EndConfigurationHidePicture)sender ).Image.Size,
					status,
					new List<Control>() );
			} );
	}

	#region dispose
	/// <summary>
	/// Dispose
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose( bool disposing ) {
		if( disposing && ( components != null ) ) {
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	#endregion
	#region Private method

	/// <summary>
	/// initialize componen
	/// </summary>
	private void InitializeComponent() {
		this.headerStep0 = new Label();
		this.step1 = new EndConfigurationStep();
		this.panel1 = new EndConfigurationHidePicture();
		this.step1ex = new EndConfigurationStep();
		this.panel2 = new EndConfigurationHidePicture();
		this.step2 = new EndConfigurationStep();
		this.step3 = new EndConfigurationStep();
		SuspendLayout();
		// 
		// headerStep0
		// 
		this.headerStep0.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
		this.headerStep0.Location = new System.Drawing.Point( 0, 0 );
		this.headerStep0.Name = "headerStep0";
		this.headerStep0.Size = new System.Drawing.Size( 650, 28 );
		this.headerStep0.TabIndex = 1;
		// 
		// step1
		// 
		this.step1.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
		this.step1.CountBoldChars = 6;
		this.step1.Location = new System.Drawing.Point( 0, 31 );
		this.step1.Name = "step1";
		this.step1.Size = new System.Drawing.Size( 650, 14 );
		this.step1.TabIndex = 11;
		// 
		// panel1
		// 
		this.panel1.AutoSize = true;
		this.panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.panel1.BackColor = System.Drawing.SystemColors.Control;
		this.panel1.Image = null;
		this.panel1.Location = new System.Drawing.Point( 18, 51 );
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size( 49, 13 );
		this.panel1.TabIndex = 21;
		// 
		// step1ex
		// 
		this.step1ex.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
		this.step1ex.CountBoldChars = 6;
		this.step1ex.Location = new System.Drawing.Point( 0, 70 );
		this.step1ex.Name = "step1ex";
		this.step1ex.Size = new System.Drawing.Size( 650, 14 );
		this.step1ex.TabIndex = 31;
		// 
		// panel2
		// 
		this.panel2.AutoSize = true;
		this.panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.panel2.BackColor = System.Drawing.SystemColors.Control;
		this.panel2.Image = null;
		this.panel2.Location = new System.Drawing.Point( 18, 90 );
		this.panel2.Name = "panel2";
		this.panel2.Size = new System.Drawing.Size( 49, 13 );
		this.panel2.TabIndex = 41;
		// 
		// step2
		// 
		this.step2.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right;
		this.step2.CountBoldChars = 6;
		this.step2.Location = new System.Drawing.Point( 0, 109 );
		this.step2.Name = "step2";
		this.step2.Size = new System.Drawing.Size( 650, 30 );
		this.step2.TabIndex = 51;
		// 
		// step3
		// 
		this.step3.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right;
		this.step3.CountBoldChars = 6;
		this.step3.Location = new System.Drawing.Point( 0, 145 );
		this.step3.Name = "step3";
		this.step3.Size = new System.Drawing.Size( 650, 18 );
		this.step3.TabIndex = 61;
		// 
		// EndConfigurationInfoControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add( this.step3 );
		this.Controls.Add( this.step2 );
		this.Controls.Add( this.panel2 );
		this.Controls.Add( this.step1ex );
		this.Controls.Add( this.panel1 );
		this.Controls.Add( this.step1 );
		this.Controls.Add( this.headerStep0 );
		this.Name = "EndConfigurationInfoControl";
		this.Size = new System.Drawing.Size( 650, 163 );
		ResumeLayout( false );
		PerformLayout();
	}

	#endregion
}
