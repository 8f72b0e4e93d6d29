using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PrivaLio;

internal sealed partial class LicenseForm
{
private IContainer components;
private Label headerLabel;
private Label hiddenLabel;
private Label descriptionLabel;
private Label optionsLabel;
private Label noteLabel;
private RadioButton trialRadioButton;
private RadioButton licenseRadioButton;
private TextBox licenseCodeTextBox;
private TextBox licenseNameTextBox;
private Label licenseNameLabel;
private Label licenseCountLabel;
private Label licenseCodeLabel;
private Button okButton;
private Button cancelButton;
private Label expirationLabel;
private CNumericTextBox licenseCountTextBox;
private Panel linkPanel;
private LinkLabel websiteLinkLabel;
private Label linkCaptionLabel;

private void InitializeComponent()
{
	headerLabel = new Label();
	hiddenLabel = new Label();
	descriptionLabel = new Label();
	optionsLabel = new Label();
	noteLabel = new Label();
	trialRadioButton = new RadioButton();
	licenseRadioButton = new RadioButton();
	licenseCodeTextBox = new TextBox();
	licenseNameTextBox = new TextBox();
	licenseNameLabel = new Label();
	licenseCountLabel = new Label();
	licenseCodeLabel = new Label();
	okButton = new Button();
	okButton.Click += (sender, e) => {
		LicenseName = licenseNameTextBox.Text.Trim();
		LicenseCount = licenseCountTextBox.Text.Trim();
		LicenseCode = licenseCodeTextBox.Text.Trim();
		UseTrial = trialRadioButton.Checked;
		Confirmed = true;
		Close();
	};
	                          


	cancelButton = new Button {
		                 DialogResult = DialogResult.Cancel, Location = new Point(252, 196),
		                 Name = ResourceLookup.GetResourceString(631196275), Size = new Size(75, 23), TabIndex = 13,
		                 Text = ResourceLookup.GetResourceString(631239173), UseVisualStyleBackColor = true
	                 };
	expirationLabel = new Label();
	licenseCountTextBox = new CNumericTextBox();
	linkPanel = new Panel();
	websiteLinkLabel = new LinkLabel();
	linkCaptionLabel = new Label();
	linkPanel.SuspendLayout();
	SuspendLayout();



	                    

	// 
	// headerLabel
	// 
	headerLabel.Location = new Point(11, 9);
	headerLabel.Margin = new Padding(0);
	headerLabel.Name = ResourceLookup.GetResourceString(631239205);
	headerLabel.Size = new Size(322, 27);
	headerLabel.TabIndex = 0;
	headerLabel.Text = ResourceLookup.GetResourceString(631195914);
	// 
	// hiddenLabel
	// 
	hiddenLabel.Location = new Point(154, 9);
	hiddenLabel.Name = ResourceLookup.GetResourceString(631206463);
	hiddenLabel.Size = new Size(186, 13);
	hiddenLabel.TabIndex = 1;
	hiddenLabel.Text = ResourceLookup.GetResourceString(631206463);
	hiddenLabel.Visible = false;
	// 
	// descriptionLabel
	// 
	descriptionLabel.Location = new Point(12, 37);
	descriptionLabel.Name = ResourceLookup.GetResourceString(631230572);
	descriptionLabel.Size = new Size(321, 26);
	descriptionLabel.TabIndex = 2;
	descriptionLabel.Text = ResourceLookup.GetResourceString(631195958);
	// 
	// optionsLabel
	// 
	optionsLabel.Location = new Point(11, 72);
	optionsLabel.Name = ResourceLookup.GetResourceString(631230543);
	optionsLabel.Size = new Size(321, 15);
	optionsLabel.TabIndex = 4;
	// 
	// noteLabel
	// 
	noteLabel.AutoSize = true;
	noteLabel.Location = new Point(11, 52);
	noteLabel.Name = ResourceLookup.GetResourceString(631232301);
	noteLabel.Size = new Size(245, 13);
	noteLabel.TabIndex = 3;
	noteLabel.Text = ResourceLookup.GetResourceString(631196393);
	// 
	// trialRadioButton
	// 
	trialRadioButton.AutoSize = true;
	trialRadioButton.Location = new Point(15, 72);
	trialRadioButton.Name = ResourceLookup.GetResourceString(631206902);
	trialRadioButton.Size = new Size(198, 17);
	trialRadioButton.TabIndex = 4;
	trialRadioButton.TabStop = true;
	trialRadioButton.Text = ResourceLookup.GetResourceString(631196322);
	trialRadioButton.UseVisualStyleBackColor = true;
	trialRadioButton.CheckedChanged += new EventHandler((sender, e) => {
		licenseNameTextBox.Enabled = !trialRadioButton.Checked;
		licenseCountTextBox.Enabled = !trialRadioButton.Checked;
		licenseCodeTextBox.Enabled = !trialRadioButton.Checked;
	});
	// 
	// licenseRadioButton
	// 
	licenseRadioButton.AutoSize = true;
	licenseRadioButton.Location = new Point(15, 95);
	licenseRadioButton.Name = ResourceLookup.GetResourceString(631206801);
	licenseRadioButton.Size = new Size(140, 17);
	licenseRadioButton.TabIndex = 5;
	licenseRadioButton.TabStop = true;
	licenseRadioButton.Text = ResourceLookup.GetResourceString(631196240);
	licenseRadioButton.UseVisualStyleBackColor = true;
	// 
	// licenseCodeTextBox
	// 
	licenseCodeTextBox.Location = new Point(119, 170);
	licenseCodeTextBox.Name = ResourceLookup.GetResourceString(631206729);
	licenseCodeTextBox.Size = new Size(208, 20);
	licenseCodeTextBox.TabIndex = 11;
	// 
	// licenseNameTextBox
	// 
	licenseNameTextBox.Location = new Point(119, 118);
	licenseNameTextBox.Name = ResourceLookup.GetResourceString(631206748);
	licenseNameTextBox.Size = new Size(208, 20);
	licenseNameTextBox.TabIndex = 7;
	// 
	// licenseNameLabel
	// 
	licenseNameLabel.AutoSize = true;
	licenseNameLabel.Location = new Point(32, 121);
	licenseNameLabel.Name = ResourceLookup.GetResourceString(631213749);
	licenseNameLabel.Size = new Size(83, 13);
	licenseNameLabel.TabIndex = 6;
	licenseNameLabel.Text = ResourceLookup.GetResourceString(631206755);
	// 
	// licenseCountLabel
	// 
	licenseCountLabel.AutoSize = true;
	licenseCountLabel.Location = new Point(32, 147);
	licenseCountLabel.Name = ResourceLookup.GetResourceString(631232486);
	licenseCountLabel.Size = new Size(77, 13);
	licenseCountLabel.TabIndex = 8;
	licenseCountLabel.Text = ResourceLookup.GetResourceString(631206782);
	// 
	// licenseCodeLabel
	// 
	licenseCodeLabel.AutoSize = true;
	licenseCodeLabel.Location = new Point(32, 173);
	licenseCodeLabel.Name = ResourceLookup.GetResourceString(631232380);
	licenseCodeLabel.Size = new Size(74, 13);
	licenseCodeLabel.TabIndex = 10;
	licenseCodeLabel.Text = ResourceLookup.GetResourceString(631206676);
	// 
	// okButton
	// 
	okButton.Location = new Point(171, 196);
	okButton.Name = ResourceLookup.GetResourceString(631199484);
	okButton.Size = new Size(75, 23);
	okButton.TabIndex = 12;
	okButton.Text = ResourceLookup.GetResourceString(631239267);
	okButton.UseVisualStyleBackColor = true;




	// 
	// expirationLabel
	// 
	expirationLabel.AutoSize = true;
	expirationLabel.Location = new Point(154, 97);
	expirationLabel.Name = ResourceLookup.GetResourceString(631206708);
	expirationLabel.Size = new Size(0, 13);
	expirationLabel.TabIndex = 15;
	// 
	// licenseCountTextBox
	// 
	licenseCountTextBox.Location = new Point(119, 144);
	licenseCountTextBox.Name = ResourceLookup.GetResourceString(631206843);
	licenseCountTextBox.Size = new Size(208, 20);
	licenseCountTextBox.TabIndex = 9;
	// 
	// linkPanel
	// 
	linkPanel.Controls.Add(websiteLinkLabel);
	linkPanel.Controls.Add(linkCaptionLabel);
	linkPanel.Location = new Point(15, 225);
	linkPanel.Name = ResourceLookup.GetResourceString(631196161);
	linkPanel.Size = new Size(312, 14);
	linkPanel.TabIndex = 16;
	// 
	// websiteLinkLabel
	// 
	websiteLinkLabel.AutoSize = true;
	websiteLinkLabel.Dock = DockStyle.Fill;
	websiteLinkLabel.Location = new Point(160, 0);
	websiteLinkLabel.Name = ResourceLookup.GetResourceString(631212680);
	websiteLinkLabel.Size = new Size(121, 13);
	websiteLinkLabel.TabIndex = 17;
	websiteLinkLabel.TabStop = true;
	websiteLinkLabel.Text = ResourceLookup.GetResourceString(631216388);
	websiteLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler((sender, e) => {
		try
		{
			Process.Start(ResourceLookup.GetResourceString(631216388));
		}
		catch (Exception)
		{
			// ignored
		}
	});
	// 
	// linkCaptionLabel
	// 
	linkCaptionLabel.AutoSize = true;
	linkCaptionLabel.Dock = DockStyle.Left;
	linkCaptionLabel.Location = new Point(0, 0);
	linkCaptionLabel.Name = ResourceLookup.GetResourceString(631230633);
	linkCaptionLabel.Size = new Size(160, 13);
	linkCaptionLabel.TabIndex = 16;
	linkCaptionLabel.Text = ResourceLookup.GetResourceString(631206863);




	// 
	// LicenseForm
	// 
	AcceptButton = okButton;
	AutoScaleDimensions = new SizeF(6F, 13F);
	AutoScaleMode = AutoScaleMode.Font;
	CancelButton = cancelButton;
	ClientSize = new Size(339, 251);
	Controls.Add(licenseCountTextBox);
	Controls.Add(expirationLabel);
	Controls.Add(headerLabel);
	Controls.Add(cancelButton);
	Controls.Add(okButton);
	Controls.Add(licenseCodeLabel);
	Controls.Add(licenseCountLabel);
	Controls.Add(licenseNameLabel);
	Controls.Add(licenseNameTextBox);
	Controls.Add(licenseCodeTextBox);
	Controls.Add(licenseRadioButton);
	Controls.Add(trialRadioButton);
	Controls.Add(noteLabel);
	Controls.Add(optionsLabel);
	Controls.Add(descriptionLabel);
	Controls.Add(hiddenLabel);
	Controls.Add(linkPanel);
	FormBorderStyle = FormBorderStyle.FixedDialog;
	MaximizeBox = false;
	MinimizeBox = false;
	Name = ResourceLookup.GetResourceString(631196180);
	ShowIcon = false;
	StartPosition = FormStartPosition.CenterParent;
	Text = ResourceLookup.GetResourceString(631196180);
	TopMost = true;
	linkPanel.ResumeLayout(false);
	linkPanel.PerformLayout();
	ResumeLayout(false);
	PerformLayout();
}
}
