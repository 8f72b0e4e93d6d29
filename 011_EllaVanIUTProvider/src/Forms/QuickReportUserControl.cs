/*
 * Lets the user generate a report for one provider, cancel it, and open the finished report. A
 * Generate click starts the shared-memory report generator and puts the controls into a busy
 * state. The generator's work handler builds a timestamped file name, asks the provider for a
 * session report runner and runs it. Progress updates that carry PercentCompletedEventArgs go to
 * the status label. On completion the controls return to the ready state, and the report opens
 * only if the runner reports Success. Initialize must set the provider reference before Generate
 * is pressed, because both the file name and the runner come from it.
 */
#region .NET Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrivaLio.SharedMemory;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;

#endregion .NET Directives

namespace EllaVan.IUTProvider.Forms
{
    /// <summary>
    /// The Custom Report User Control class manages how report
    /// of change will be generated
    /// </summary>
    public class QuickReportUserControl : UserControl, IQuickReportControl
    {
        #region Instance Variables

        /// <summary>
        /// Created once in the constructor; its work, progress and completion events drive the
        /// whole generate cycle.
        /// </summary>
        private readonly SharedMemoryReportGenerator reportGenerator;

        /// <summary>
        /// Set by Initialize and read by GetReportFileName and InitializeSessionReportRunner, so it
        /// has to be set before any report is generated.
        /// </summary>
        private ProviderReference providerReference;
        /// <summary>
        /// Set at the start of each GenerateReport call, so the runner writes to the path
        /// ReportFullFilePath builds from it and ShowReport later opens that same path.
        /// </summary>
        private string reportName;
        /// <summary>
        /// Replaced on every generation; the completion handler reads its Status and
        /// AbandonReportGeneration stops it.
        /// </summary>
        private IChangeReporterSessionReportRunner sessionReportRunner;
        private Label titleLabel;
        private PictureBox iconPictureBox;
        private Label separatorLabel;
        private Label statusLabel;
        private ProgressBar generateReportProgressBar;
        private Label hintLabel;
        private Button cancelGenerateReportButton;
        private Button generateReportButton;
        private Label descriptionLabel;
        private readonly IContainer components;

        #endregion Instance Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickReportUserControl" /> class.
        /// </summary>
        public QuickReportUserControl()
        {
            reportGenerator = new SharedMemoryReportGenerator(Shared_Methods.GetProviderVariable(eSessionProvider.Provider), 3);
            reportGenerator.DoWork += ReportGeneratorDoWork;
            reportGenerator.ProgressChanged += (sender, args) =>
                {
                    // Progress updates whose UserState is not PercentCompletedEventArgs are
                    // ignored, and only the status text is used, not a percentage.
                    PercentCompletedEventArgs progress = args.UserState as PercentCompletedEventArgs;
                    if (progress != null)
                    {
						SetProgressStatus(progress.Status);
                    }
                };
            // The controls are reset to ready whatever the outcome, and the report viewer opens
            // only when the runner ended with Success.
            reportGenerator.RunWorkerComleted += (sender, args) =>
                {
	                SetReadyState();
	                if (sessionReportRunner.Status == SessionReportRunnerStatus.Success)
	                {
		                ShowReport();
	                }
                };

            InitializeComponent();

            // Fills the host container so the control sizes with it.
            Dock = DockStyle.Fill;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the provider reference.
        /// </summary>
        /// <value>The provider reference.</value>
        public ProviderReference ProviderReference
        {
            get
            {
                return providerReference;
            }
        }

        #endregion Public Properties

        #region Public Instance Methods

        /// <summary>
        /// Inits this instance.
        /// </summary>
        public void Initialize(ProviderReference tmpProviderReference)
        {
            try
            {
                providerReference = tmpProviderReference;
            }
            catch (Exception ex)
            {
				ErrorHandlerHelper.ErrorBox(ResourcesEx.CannotOpenDialogMessage, ex, this);
            }
        }

        #endregion Public Instance Methods

        #region Private Instance Properties

        /// <summary>
        /// Gets or sets the report file name.
        /// </summary>
        /// <value>The report file name.</value>
        private string ReportName
        {
            get
            {
                return reportName;
            }
            set
            {
                reportName = value;
            }
        }

        /// <summary>
        /// Gets the report full file path.
        /// </summary>
        /// <value>The report full file path.</value>
        private string ReportFullFilePath
        {
            get
            {
                // The folder setting and the name are joined by plain concatenation, so the
                // configured folder path has to end with a directory separator itself.
                return ConfigurationSettings.EllaVanChangeReporterReportFolderPath + ReportName;
            }
        }

        #endregion Private Instance Properties

        #region Private Instance Methods

		/// <summary>
		/// Handles the cancel button click.
		/// </summary>
		private void CancelGenerateReportButtonClick(object sender, EventArgs args)
		{
			AbandonReportGeneration();
		}
    
		/// <summary>
		/// Generates the session report.
		/// </summary>
		private void GenerateReport()
		{
			// Both dates stay DateTime.MinValue and both sessions are passed as null to the
			// runner.
			DateTime startDate = DateTime.MinValue;
			DateTime endDate = DateTime.MinValue;
			try
			{
				object state = new object();
				// The name is fixed before the runner is created, because the runner is
				// initialized with ReportFullFilePath, which is built from ReportName.
				ReportName = GetReportFileName();
				InitializeSessionReportRunner(null, null, startDate, endDate, state);
				sessionReportRunner.Run();
			}
			catch
			{
				// Any failure while naming, creating or running the runner kills the session
				// process and stops the runner; the exception itself is not reported here.
				AbandonReportGeneration();
			}
		}


        /// <summary>
        /// Shows the generated report.
        /// </summary>
        private void ShowReport()
        {
            try
            {
                Reporting.ReportViewApplicationRun(ReportFullFilePath);
            }
            catch (Exception ex)
            {
                ErrorHandlerHelper.ErrorBox(ResourcesEx.CannotRunCommandMessage,
                                   ex, this);
            }
        }

        /// <summary>
        /// Gets the report file name.
        /// </summary>
        private string GetReportFileName()
        {
            // The provider order picks the report file extension.
            eSessionProvider providerOrder = (eSessionProvider)ProviderReference.ProviderOrder;
            string extension = Reporting.GetReportFileNameExtension(providerOrder);
            string displayName = ProviderReference.ProviderDisplayName;

            // This fallback name has no timestamp and is kept only if building the timestamped
            // name below throws.
            string fileName = displayName + StringDecoder.DecodeString(1674641845) + extension;
            try
            {
                // Concatenating DateTime.Now formats it with the current culture, so the suffix
                // text follows the regional date and time settings.
                string suffix = StringDecoder.DecodeString(1674641834) + DateTime.Now;
                fileName = string.Format(StringDecoder.DecodeString(1674641808), displayName, suffix, extension);
            }
            catch
            {
                // ignored
            }

            // Nine passes run over the whole name, extension included: eight delete a decoded text
            // and one swaps a decoded text for another.
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641799), string.Empty);
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641807), string.Empty);
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641911), StringDecoder.DecodeString(1674644462));
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641919), string.Empty);
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641895), string.Empty);
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641903), string.Empty);
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641879), string.Empty);
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641887), string.Empty);
            fileName = fileName.Replace(StringDecoder.DecodeString(1674641863), string.Empty);

            return fileName;
        }

        /// <summary>
        /// Runs as the generator's DoWork handler, so the whole generation happens inside the
        /// generator's work phase.
        /// </summary>
        private void ReportGeneratorDoWork(object sender, DoWorkEventArgs args)
        {
            GenerateReport();
        }

		/// <summary>
		/// Sets the progress status.
		/// </summary>
		private void SetProgressStatus(string status)
		{
			// An empty or whitespace-only status is replaced by a decoded default, so the label
			// never goes blank during a run.
			if (string.IsNullOrEmpty(status.Trim()))
			{
				status = StringDecoder.DecodeString(1674641474);
			}

            statusLabel.Text = status;
		}

        /// <summary>
        /// Sets the processing state.
        /// </summary>
        private void SetProcessingState()
        {
			// Busy state for the run: Generate is disabled so a second run can't start, and Cancel
			// is enabled.
			Cursor.Current = Cursors.WaitCursor;
            generateReportButton.Enabled = false;
	        cancelGenerateReportButton.Enabled = true;

			statusLabel.Text = ProviderResources.GetFooterText();
			statusLabel.Visible = true;

			// The marquee style animates without using Value, since no percentage is shown.
			generateReportProgressBar.Style = ProgressBarStyle.Marquee;
			generateReportProgressBar.Value = generateReportProgressBar.Minimum;
			generateReportProgressBar.Refresh();
        }

        /// <summary>
        /// Sets the ready state.
        /// </summary>
        private void SetReadyState()
        {
            // Reverses SetProcessingState and hides the status label; it is called from the
            // completion handler.
            Cursor.Current = Cursors.Default;

            generateReportButton.Enabled = true;
	        cancelGenerateReportButton.Enabled = false;
            statusLabel.Visible = false;

			generateReportProgressBar.Style = ProgressBarStyle.Blocks;
			generateReportProgressBar.Value = generateReportProgressBar.Minimum;
        }

		/// <summary>
		/// Initializes the session report runner.
		/// </summary>
		private void InitializeSessionReportRunner(IChangeReporterSession session, IChangeReporterSession previousSession, DateTime startDate, DateTime endDate, object state)
		{
			// Each generation gets a fresh runner from the provider, and it is initialized with
			// the current report path.
			sessionReportRunner = ProviderReference.ProviderInterfaces.Provider.InitializeSessionReportRunner(ProviderReference);
			sessionReportRunner.Initialize(session, previousSession, ReportFullFilePath, startDate, endDate, state);
		}

		/// <summary>
		/// Abandons the report generation process.
		/// </summary>
		private void AbandonReportGeneration()
		{
			bool stopped = false;
			try
			{
				// The provider session process is killed first, and then the runner is told to
				// stop.
				Shared_Methods.Kill_Session_Process(eSessionProvider.Provider);
				// The loop ends when Stop returns without throwing, or at once if no runner exists.
				// There is no retry limit or delay.
				while (!stopped && sessionReportRunner != null)
				{
					try
					{
						sessionReportRunner.Stop();
						stopped = true;
					}
					catch(Exception)
					{
						stopped = false;
					}
				}
			}
			catch (Exception ex)
			{
				ErrorHandlerHelper.ErrorBox(ResourcesEx.CannotRunCommandMessage, ex, this);
			}
		}

        #endregion Private Instance Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QuickReportUserControl));
            titleLabel = new Label();
            iconPictureBox = new PictureBox();
            separatorLabel = new Label();
            statusLabel = new Label();
            generateReportProgressBar = new ProgressBar();
            hintLabel = new Label();
            cancelGenerateReportButton = new Button();
            generateReportButton = new Button();
            descriptionLabel = new Label();
            ((ISupportInitialize)(iconPictureBox)).BeginInit();
            SuspendLayout();

            titleLabel.AutoSize = true;
            titleLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            titleLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            titleLabel.Location = new Point(87, 19);
            titleLabel.Name = StringDecoder.DecodeString(1674644674);
            titleLabel.Size = new Size(89, 21);
            titleLabel.TabIndex = 108;
            titleLabel.Text = StringDecoder.DecodeString(1674641871);

            iconPictureBox.Image = (Image)resources.GetObject(StringDecoder.DecodeString(1674643678));
            iconPictureBox.Location = new Point(33, 5);
            iconPictureBox.Name = StringDecoder.DecodeString(1674643510);
            iconPictureBox.Size = new Size(48, 48);
            iconPictureBox.TabIndex = 107;
            iconPictureBox.TabStop = false;

            separatorLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            separatorLabel.BorderStyle = BorderStyle.Fixed3D;
            separatorLabel.Location = new Point(182, 30);
            separatorLabel.Name = StringDecoder.DecodeString(1674643692);
            separatorLabel.Size = new Size(640, 2);
            separatorLabel.TabIndex = 110;
            separatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            statusLabel.AutoSize = true;
            statusLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            statusLabel.ForeColor = Color.Black;
            statusLabel.Location = new Point(95, 153);
            statusLabel.Name = StringDecoder.DecodeString(1674644934);
            statusLabel.Size = new Size(0, 15);
            statusLabel.TabIndex = 123;
            statusLabel.Visible = false;

            generateReportProgressBar.Location = new Point(91, 175);
            generateReportProgressBar.Name = StringDecoder.DecodeString(1674641726);
			generateReportProgressBar.Size = new Size(277, 23);
			generateReportProgressBar.TabIndex = 122;

            hintLabel.AutoSize = true;
            hintLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            hintLabel.ForeColor = Color.Black;
            hintLabel.Location = new Point(88, 96);
            hintLabel.Name = StringDecoder.DecodeString(1674644796);
            hintLabel.Size = new Size(155, 15);
            hintLabel.TabIndex = 118;
            hintLabel.Text = StringDecoder.DecodeString(1674641683);

            cancelGenerateReportButton.Enabled = false;
            cancelGenerateReportButton.Font = new Font(StringDecoder.DecodeString(1674641776), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            cancelGenerateReportButton.Location = new Point(293, 122);
			cancelGenerateReportButton.Name = StringDecoder.DecodeString(1674641762);
            cancelGenerateReportButton.Size = new Size(75, 23);
            cancelGenerateReportButton.TabIndex = 5;
            cancelGenerateReportButton.Text = StringDecoder.DecodeString(1674641745);
            cancelGenerateReportButton.UseVisualStyleBackColor = true;
            cancelGenerateReportButton.Click += CancelGenerateReportButtonClick;

            generateReportButton.Font = new Font(StringDecoder.DecodeString(1674641776), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            generateReportButton.Location = new Point(98, 122);
			generateReportButton.Name = StringDecoder.DecodeString(1674641758);
            generateReportButton.Size = new Size(75, 23);
            generateReportButton.TabIndex = 4;
            generateReportButton.Text = StringDecoder.DecodeString(1674641742);
            generateReportButton.UseVisualStyleBackColor = true;
            generateReportButton.Click += (sender, args) =>
                         {
							 reportGenerator.RunWorkerAsync();
							 SetProcessingState();
                         };

            descriptionLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F);
            descriptionLabel.ForeColor = Color.Black;
            descriptionLabel.Location = new Point(87, 48);
            descriptionLabel.Name = StringDecoder.DecodeString(1674642100);
            descriptionLabel.Size = new Size(737, 27);
            descriptionLabel.TabIndex = 156;
            descriptionLabel.Text = StringDecoder.DecodeString(1674642095);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = Color.White;
            Controls.Add(descriptionLabel);
            Controls.Add(statusLabel);
            Controls.Add(generateReportProgressBar);
            Controls.Add(hintLabel);
            Controls.Add(cancelGenerateReportButton);
            Controls.Add(generateReportButton);
            Controls.Add(titleLabel);
            Controls.Add(iconPictureBox);
            Controls.Add(separatorLabel);
            Name = StringDecoder.DecodeString(1674642120);
            Size = new Size(834, 258);
            ((ISupportInitialize)(iconPictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
