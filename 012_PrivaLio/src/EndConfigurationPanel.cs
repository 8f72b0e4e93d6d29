/*
 * Fills a designer-built panel of help steps and two hideable pictures with text and images. The
 * constructor lays out the controls, then ApplyResources formats each step from a template and
 * routes each picture's ChangeStatus to ResizeByPictureStatus with that picture's image size and a
 * list of controls.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using PrivaLio.EndConfigurationHelpInfo.Forms.Controls;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls;
using PrivaLio.EndConfigurationHelpInfo;

internal sealed partial class EndConfigurationPanel : EndConfigurationInfoControl
{
private readonly List<Control> shiftedControls = new List<Control>();

private void ApplyResources(DialogResources resources)
{
	taskStep.Text = string.Format(ConfigurationResources.GetThirdText(), resources.TaskName);
	emailStep.Text = ConfigurationResources.GetFifthText();
	platformChangesStep.Text = string.Format(ConfigurationResources.GetPlatformChangesMessage(), resources.PlatformName, resources.SampleChanges);
	finalStep.Text = string.Format(ConfigurationResources.GetNinthText(), resources.TaskName);
	hoursBeforeReportLabel.Text = string.Format(ConfigurationResources.GetHoursBeforeReportMessage(), resources.HoursBeforeReport);

	// The email step and first-email picture sit below the task-scheduler picture (y 94 and 114
	// versus 70), so they are the controls handed along when that picture changes status.
	shiftedControls.Add(emailStep);
	shiftedControls.Add(firstEmailPicture);

	taskSchedulerPicture.Image = resources.TaskScheduler;

	// The handler reads the sender's Image.Size, so Image must be assigned before any status
	// change is raised.
	taskSchedulerPicture.ChangeStatus += (sender, status) => ResizeByPictureStatus(((EndConfigurationHidePicture) sender).Image.Size,
	                                                   status,
	                                                   shiftedControls);

	firstEmailPicture.Image = resources.FirstEmail;

	// A fresh empty list is passed on each event, so no controls are listed for this picture.
	firstEmailPicture.ChangeStatus += (sender, status) => ResizeByPictureStatus(((EndConfigurationHidePicture) sender).Image.Size,
	                                                   status,
	                                                   new List<Control>());
}

internal EndConfigurationPanel(DialogResources rss)
{
	// Must run before ApplyResources, which writes to the controls created here.
	InitializeComponent();
	ApplyResources(rss);
}

/// <summary>
/// Перегрузка метода <see cref="System.ComponentModel.Component"/>
/// </summary>
/// <param name="disposing">Освобождение памяти</param>
protected override void Dispose(bool disposing)
{
	if (disposing && (components != null))
	{
		components.Dispose();
	}
	base.Dispose(disposing);
}
}
