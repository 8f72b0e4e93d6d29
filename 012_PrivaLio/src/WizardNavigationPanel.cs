/*
 * A right-to-left flow panel holding Previous, Next, Finish and Cancel buttons. Each button is
 * addressed by NavButtonType for enabling, showing, focusing, relabeling and lookup. Each click is
 * forwarded to the matching handler on the WizardSheet form that hosts the panel, which is looked
 * up at click time. The cancel button is added first and the flow runs right to left, so it sits
 * at the right edge with Finish, Next and Previous to its left.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using PrivaLio.WizardFramework;

/// <summary>
/// Panel with custom nav buttons
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
internal sealed class WizardNavigationPanel : FlowLayoutPanel {
	#region vars
	private Button finishButton;
	private Button nextButton;
	private Button prevButton;
	private Button cancelButton;
	#endregion

	public WizardNavigationPanel() {
		InitializeComponent();
	}

	#region dipose
	/// <summary>
	/// Disposing this instance
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose( bool disposing ) {
		// Only calls the base; the four buttons are in Controls, so the base disposal of child
		// controls covers them.
		base.Dispose( disposing );
	}
	#endregion

	#region NavEnabled
	/// <summary>
	/// Set nav button enabled state
	/// </summary>
	/// <param name="buttonType"></param>
	/// <param name="value"></param>
	public void SetButtonEnabled( NavButtonType buttonType, bool value ) {
		// A type that matches none of the cases leaves every button unchanged.
		switch( buttonType ) {
			case NavButtonType.Previous: {
					this.prevButton.Enabled = value;
					break;
				}
			case NavButtonType.Next: {
					this.nextButton.Enabled = value;
					break;
				}
			case NavButtonType.Finish: {
					this.finishButton.Enabled = value;
					break;
				}
			case NavButtonType.Cancel: {
					this.cancelButton.Enabled = value;
					break;
				}
		}
	}

	#endregion

	#region NavVisible
	/// <summary>
	/// Set nav button visible state
	/// </summary>
	/// <param name="buttonType"></param>
	/// <param name="value"></param>
	public void SetButtonVisible( NavButtonType buttonType, bool value ) {
		switch( buttonType ) {
			case NavButtonType.Previous: {
					this.prevButton.Visible = value;
					break;
				}
			case NavButtonType.Next: {
					this.nextButton.Visible = value;
					break;
				}
			case NavButtonType.Finish: {
					this.finishButton.Visible = value;
					break;
				}
			case NavButtonType.Cancel: {
					this.cancelButton.Visible = value;
					break;
				}
		}
	}
	#endregion

	#region Focus
	/// <summary>
	/// Set focus to nav button
	/// </summary>
	/// <param name="buttonType"></param>
	public void FocusButton( NavButtonType buttonType ) {
		// Focus only succeeds for a visible, enabled button, and its boolean result is dropped
		// here.
		switch( buttonType ) {
			case NavButtonType.Previous: {
					this.prevButton.Focus();
					break;
				}
			case NavButtonType.Next: {
					this.nextButton.Focus();
					break;
				}
			case NavButtonType.Finish: {
					this.finishButton.Focus();
					break;
				}
			case NavButtonType.Cancel: {
					this.cancelButton.Focus();
					break;
				}
		}
	}
	#endregion

	#region GetNavigationButton
	/// <summary>
	/// Returns a button object based on given nav button type
	/// </summary>
	/// <param name="buttonType"></param>
	/// <returns></returns>
	public Button GetButton( NavButtonType buttonType ) {
		switch( buttonType ) {
			case NavButtonType.Previous:
				return this.prevButton;
			case NavButtonType.Next:
				return this.nextButton;
			case NavButtonType.Finish:
				return this.finishButton;
			case NavButtonType.Cancel:
				return this.cancelButton;
			// Any unlisted type falls back to the Next button instead of returning null.
			default:
				return this.nextButton;
		}
	}
	#endregion

	/// <summary>
	/// Initialize components
	/// </summary>
	private void InitializeComponent() {
		this.prevButton = new Button();
		this.nextButton = new Button();
		this.finishButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		// 
		// buttonPrev
		// 
		this.prevButton.AutoSize = true;
		this.prevButton.Dock = DockStyle.Right;
		this.prevButton.Location = new Point( 35, 35 );
		this.prevButton.Margin = new Padding( 0 );
		this.prevButton.Name = "buttonPrev";
		this.prevButton.Size = new Size( 75, 23 );
		this.prevButton.TabIndex = 0;
		this.prevButton.Text = ButtonText.WizardPrevButtonText();
		this.prevButton.Click += new EventHandler( this.PrevClick );
		// 
		// buttonNext
		// 
		this.nextButton.AutoSize = true;
		this.nextButton.Dock = DockStyle.Right;
		this.nextButton.Location = new Point( 113, 35 );
		this.nextButton.Margin = new Padding( 3, 0, 0, 0 );
		this.nextButton.Name = "nextButton";
		this.nextButton.Size = new Size( 75, 23 );
		this.nextButton.TabIndex = 1;
		this.nextButton.Text = ButtonText.WizardNextButtonText();
		this.nextButton.Click += new EventHandler( this.NextClick );
		// 
		// finishButton
		// 
		this.finishButton.AutoSize = true;
		this.finishButton.DialogResult = DialogResult.OK;
		this.finishButton.Dock = DockStyle.Right;
		this.finishButton.Location = new Point( 31, 12 );
		this.finishButton.Margin = new Padding( 7, 0, 0, 0 );
		this.finishButton.Name = "finishButton";
		this.finishButton.Size = new Size( 75, 23 );
		this.finishButton.TabIndex = 2;
		this.finishButton.Text = ButtonText.WizardFinishButtonText();
		this.finishButton.Click += new EventHandler( this.FinishClick );
		// 
		// cancelButton
		// 
		this.cancelButton.AutoSize = true;
		this.cancelButton.Dock = DockStyle.Right;
		this.cancelButton.Location = new Point( 113, 12 );
		this.cancelButton.Margin = new Padding( 7, 0, 0, 0 );
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size( 75, 23 );
		this.cancelButton.TabIndex = 3;
		this.cancelButton.Text = ButtonText.WizardCancelButtonText();
		this.cancelButton.Click += new EventHandler(
			delegate( object sender2, EventArgs e2 ) {
				WizardSheet sheet = this.GetWizardSheet();
				sheet.OnCancelClick( sender2, e2 );
			}
		);
		// 
		// WizardNavigationPanel
		// 
		this.AutoSize = true;
		this.Controls.Add( this.cancelButton );
		this.Controls.Add( this.finishButton );
		this.Controls.Add( this.nextButton );
		this.Controls.Add( this.prevButton );
		this.FlowDirection = FlowDirection.RightToLeft;
		this.Margin = new Padding( 0 );
		this.Padding = new Padding( 0, 12, 12, 9 );
		this.Size = new Size( 200, 47 );
		this.ResumeLayout( false );
		this.PerformLayout();
	}

	#region event handler
	/// <summary>
	/// Finish also carries DialogResult.OK, so on a modal form the click sets the form's result as
	/// well as reaching OnFinishClick.
	/// </summary>
	private void FinishClick( object sender, EventArgs e ) {
		WizardSheet sheet = this.GetWizardSheet();
		sheet.OnFinishClick( sender, e );
	}

	private void NextClick( object sender, EventArgs e ) {
		WizardSheet sheet = this.GetWizardSheet();
		sheet.OnNextClick( sender, e );
	}

	private void PrevClick( object sender, EventArgs e ) {
		WizardSheet sheet = this.GetWizardSheet();
		sheet.OnPrevClick( sender, e );
	}

	/// <summary>
	/// SystemColorsChanged
	/// </summary>
	/// <param name="e"></param>
	protected override void OnSystemColorsChanged( EventArgs e ) {
		// Fonts are reapplied before the base call, so handlers of the raised event see the
		// updated buttons.
		FontPresets.ApplyRegular( this.prevButton );
		FontPresets.ApplyRegular( this.nextButton );
		FontPresets.ApplyRegular( this.finishButton );
		FontPresets.ApplyRegular( this.cancelButton );

		base.OnSystemColorsChanged( e );
	}
	#endregion

	/// <summary>
	/// Sets a button text based on nav button type
	/// </summary>
	/// <param name="buttonType"></param>
	/// <param name="text"></param>
	public void SetButtonText( NavButtonType buttonType, string text ) {
		// Unmatched types are ignored here, as in SetButtonEnabled.
		switch( buttonType ) {
			case NavButtonType.Previous: {
					this.prevButton.Text = text;
					break;
				}
			case NavButtonType.Next: {
					this.nextButton.Text = text;
					break;
				}
			case NavButtonType.Finish: {
					this.finishButton.Text = text;
					break;
				}
			case NavButtonType.Cancel: {
					this.cancelButton.Text = text;
					break;
				}
		}
	}

	/// <summary>
	/// Returns a wizard sheet object
	/// </summary>
	/// <returns></returns>
	private WizardSheet GetWizardSheet() {
		// FindForm returns null when the panel is not yet on a form, and the cast throws if the
		// form is not a WizardSheet, so every click handler needs a WizardSheet host.
		return (WizardSheet)this.FindForm();
	}
}
