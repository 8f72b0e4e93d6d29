/*
 * Dialog that collects either a trial choice or a license name, count and code into public fields.
 * The LicenseHelper constructor prefills an existing license and disables the trial option. The
 * product-name constructor offers the trial while days remain. The designer's OK handler copies
 * the trimmed text and the trial choice into the fields and sets Confirmed, so a cancelled dialog
 * leaves Confirmed false.
 */
using System;
using System.Windows.Forms;

using PrivaLio;

internal sealed partial class LicenseForm : Form
{
public bool Confirmed;
public bool UseTrial;

/// <summary>
/// new hides the inherited Control.ProductName with a plain field.
/// </summary>
public new string ProductName = string.Empty;
public string LicenseName = string.Empty;
public string LicenseCount = string.Empty;
public string LicenseCode = string.Empty;
		
public LicenseForm()
{
	InitializeComponent();
	TopMost = Form_Utils.TopMostDefine(true);
	AcceptButton = okButton;
	CancelButton = cancelButton;
}

public LicenseForm(LicenseHelper keyCode) : this()
{
	ProductName = keyCode.productname;
	Text = ProductName;
	// An expiry before the far-future cutoff is shown in expirationLabel. Any other expiry gets
	// the alternate header.
	if (keyCode.licenseExpired < new DateTime(2099, 12, 31))
	{
		headerLabel.Text = LicenseStringResources.GetLicenseText5() + ProductName + ResourceLookup.GetResourceString(631237640);
		expirationLabel.Text = ResourceLookup.GetResourceString(631231325) + LicenseStringResources.GetLicenseText2() 
		            + keyCode.licenseExpired.ToShortDateString() + ResourceLookup.GetResourceString(631237486);
	}
	else
		headerLabel.Text = LicenseStringResources.GetLicenseText3() + ProductName + ResourceLookup.GetResourceString(631237640);
	// Evaluation keys overwrite whichever header was just chosen.
	if (keyCode.IsEval())
		headerLabel.Text = LicenseStringResources.GetLicenseText4() + ProductName + ResourceLookup.GetResourceString(631237640);
	descriptionLabel.Visible = false;
	noteLabel.Visible = false;

	trialRadioButton.Checked = false;
	trialRadioButton.Text = LicenseStringResources.GetLicenseText6();
	trialRadioButton.Enabled = false;

	licenseRadioButton.Checked = true;

	licenseNameTextBox.Text = keyCode.licenseName;
	licenseCountTextBox.Text = keyCode.licenseCount;
	licenseCodeTextBox.Text = keyCode.licenseCode;

	UseTrial = false;
	LicenseName = keyCode.licenseName;
	LicenseCount = keyCode.licenseCount;
	LicenseCode = keyCode.licenseCode;
}

public LicenseForm(string productname, TimeSpan time) : this()
{
	ProductName = productname;
	Text = ProductName + LicenseStringResources.GetLicenseText1();
	// The trial stays selectable only while time.Days is within 0..m_TrialDays. The designer text
	// is a format template: with m_TrialDays 30 and 12 days elapsed, it shows 18.
	if (time.Days <= LicenseHelper.m_TrialDays && time.Days >= 0)
	{
		trialRadioButton.Checked = true;
		trialRadioButton.Text = string.Format(trialRadioButton.Text, (LicenseHelper.m_TrialDays - time.Days));
	}
	else
	{
		licenseRadioButton.Checked = true;
		trialRadioButton.Text = string.Format(trialRadioButton.Text, 0);
		trialRadioButton.Enabled = false;
	}
	// Set in both branches; the OK handler replaces it with the trial radio button's state.
	UseTrial = true;

	headerLabel.Text = LicenseStringResources.GetLicenseText4() + ProductName + ResourceLookup.GetResourceString(631237640);
}

protected override void Dispose(bool disposing)
{
	if (disposing && (components != null))
	{
		components.Dispose();
	}
	base.Dispose(disposing);
}
}
