/*
 * Shows one change-reporter session: its name, its status text and icon, its managed object type
 * and display name, its description and its error text. Initialize stores the provider reference
 * and the current and previous sessions, then fills the controls from them. The previous session
 * is only stored and exposed through its property. Links in the read-only error text box open
 * through Process.Start.
 */
#region .NET Directives

using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using sessioninterfaces;

#endregion .NET Directives

namespace EllaVan.IUTProvider.Forms
{
	/// <summary>
	/// Session User Control receive and display information about current session
	/// </summary>
	public class SessionUserControl : UserControl, ISessionControl
	{
		#region Instance Variables

		/// <summary>
		/// Null until Initialize runs; ResetSessionInfo reads its members without a check, so
		/// Initialize needs a non-null session.
		/// </summary>
		private IChangeReporterSession session;
		private ProviderReference providerReference;
		/// <summary>
		/// Kept and exposed through PreviousSession, but no control is filled from it.
		/// </summary>
		private IChangeReporterSession previousSession;
		private Label nameLabel;
		private Label separatorLabel;
		private PictureBox menuPictureBox;
		private PictureBox statusPictureBox;
		private Label descriptionValueLabel;
		private Label descriptionCaptionLabel;
		private Label managedObjectValueLabel;
		private Label managedObjectTypeLabel;
		private Label errorTextCaptionLabel;
		private Label statusValueLabel;
		private Label statusCaptionLabel;
		private RichTextBox errorTextRichTextBox;
		private readonly IContainer components;

		#endregion Instance Variables

		/// <summary>
		/// The controls start with their designer text; the session data appears only after
		/// Initialize.
		/// </summary>
		public SessionUserControl()
		{
			InitializeComponent();
		}

		#region Private Instance Methods

		/// <summary>
		/// Gets the change massage.
		/// </summary>
		private string GetStatusMessage()
		{
			string message = string.Empty;
			// Any status other than the four handled cases leaves the message empty.
			switch (Session.Status)
			{
				case SessionStatus.Success:
					message = ResourcesEx.SuccessStatus;
					break;
				case SessionStatus.Warning:
					message = ResourcesEx.WarningStatus;
					break;
				case SessionStatus.Error:
				// Error and Failed share the same text, and GetStatusIcon likewise gives them the
				// same icon.
				case SessionStatus.Failed:
					message = ResourcesEx.ErrorStatus;
					break;
			}

			return message;
		}

		/// <summary>
		/// Gets the change icon.
		/// </summary>
		private Image GetStatusIcon()
		{
			Image icon = null;
			// Any status other than the four handled cases returns a null icon.
			switch (Session.Status)
			{
				case SessionStatus.Success:
					icon = ResourcesEx.Success;
					break;
				case SessionStatus.Warning:
					icon = ResourcesEx.Warning;
					break;
				case SessionStatus.Error:
				case SessionStatus.Failed:
					icon = ResourcesEx.Error;
					break;
			}

			return icon;
		}

		#endregion Private Instance Methods

		#region Public Instance Methods

		/// <summary>
		/// Sets the current session, selected provider and parent form.
		/// </summary>
		public void Initialize(ProviderReference tempProviderReference, IChangeReporterSession tmpSession, IChangeReporterSession tmpPrevSession)
		{
			providerReference = tempProviderReference;
			session = tmpSession;
			previousSession = tmpPrevSession;

			// The controls are filled only after all three fields are set, because
			// ResetSessionInfo reads Session and ProviderReference.
			SetSessionInfo();
		}

		#endregion Public Methods

		#region Public Instance Properties

		/// <summary>
		/// Gets the previous session.
		/// </summary>
		/// <value>The previous session.</value>
		public IChangeReporterSession PreviousSession
		{
			get
			{
				return previousSession;
			}
		}

		/// <summary>
		/// Gets the session.
		/// </summary>
		/// <value>The session.</value>
		public IChangeReporterSession Session
		{
			get
			{
				return session;
			}
		}

		/// <summary>
		/// Gets the provider reference.
		/// </summary>
		public ProviderReference ProviderReference
		{
			get
			{
				return providerReference;
			}
		}
		#endregion Public Instance Properties

		#region Private Instance Methods

		/// <summary>
		/// Sets the session info.
		/// </summary>
		private void SetSessionInfo()
		{
			// Setting and resetting do the same thing, since this only delegates.
			ResetSessionInfo();
		}

		/// <summary>
		/// Resets the session info.
		/// </summary>
		private void ResetSessionInfo()
		{
			managedObjectTypeLabel.Text = string.Format(StringDecoder.DecodeString(1674643639), Session.ManagedObjectType);
			nameLabel.Text = string.Format(ResourcesEx.SessionLabel, Session.Name);
			managedObjectValueLabel.Text = ProviderReference.ManagedObjectDisplayName;
			// A null or empty error text is replaced by a decoded default; otherwise HTML tags are
			// stripped before display.
			errorTextRichTextBox.Text = string.IsNullOrEmpty(Session.ErrorText) ? StringDecoder.DecodeString(1674643644) : Shared_Methods.RemoveHTMLTags(Session.ErrorText);
			descriptionValueLabel.Text = Session.Description;
			// Status text and icon update only while the picture box holds an image. The designer
			// loads one, but if GetStatusIcon returns null for an unhandled status, later calls
			// skip this whole block.
			if (statusPictureBox.Image != null)
			{
				statusValueLabel.Text = GetStatusMessage();
				statusPictureBox.Image = GetStatusIcon();
			}
		}

		/// <summary>
		/// Handles the LinkClicked event of the rtbSessionData control.
		/// </summary>
		private static void ErrorTextRichTextBoxLinkClicked(object sender, LinkClickedEventArgs args)
		{
			LinkClickedEventArgs linkArgs = args;
			// The link text goes straight to Process.Start, which opens it with the system's
			// default handler for that kind of link.
			Process.Start(linkArgs.LinkText);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SessionUserControl));
			nameLabel = new Label();
			separatorLabel = new Label();
			menuPictureBox = new PictureBox();
			statusPictureBox = new PictureBox();
			descriptionValueLabel = new Label();
			descriptionCaptionLabel = new Label();
			managedObjectValueLabel = new Label();
			managedObjectTypeLabel = new Label();
			errorTextCaptionLabel = new Label();
			statusValueLabel = new Label();
			statusCaptionLabel = new Label();
			errorTextRichTextBox = new RichTextBox();
			((ISupportInitialize)(menuPictureBox)).BeginInit();
			((ISupportInitialize)(statusPictureBox)).BeginInit();
			SuspendLayout();

			nameLabel.AutoSize = true;
            nameLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			nameLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
			nameLabel.Location = new Point(57, 28);
            nameLabel.Name = StringDecoder.DecodeString(1674643610);
			nameLabel.Size = new Size(196, 21);
			nameLabel.TabIndex = 133;
			nameLabel.Text = StringDecoder.DecodeString(1674643699);

			separatorLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right);
			separatorLabel.BorderStyle = BorderStyle.Fixed3D;
			separatorLabel.Location = new Point(145, 39);
			separatorLabel.Name = StringDecoder.DecodeString(1674643692);
			separatorLabel.Size = new Size(744, 10);
			separatorLabel.TabIndex = 132;
			separatorLabel.TextAlign = ContentAlignment.MiddleLeft;

			menuPictureBox.Image = (Image)resources.GetObject(StringDecoder.DecodeString(1674643678));
			menuPictureBox.Location = new Point(3, 14);
			menuPictureBox.Name = StringDecoder.DecodeString(1674643510);
			menuPictureBox.Size = new Size(48, 48);
			menuPictureBox.TabIndex = 131;
			menuPictureBox.TabStop = false;

			statusPictureBox.Image = (Image)resources.GetObject(StringDecoder.DecodeString(1674643492));
			statusPictureBox.Location = new Point(180, 66);
			statusPictureBox.Name = StringDecoder.DecodeString(1674643464);
			statusPictureBox.Size = new Size(16, 16);
			statusPictureBox.TabIndex = 150;
			statusPictureBox.TabStop = false;

			descriptionValueLabel.AutoSize = true;
            descriptionValueLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F);
			descriptionValueLabel.Location = new Point(177, 90);
            descriptionValueLabel.Name = StringDecoder.DecodeString(1674643562);
			descriptionValueLabel.Size = new Size(66, 15);
			descriptionValueLabel.TabIndex = 149;
			descriptionValueLabel.Text = StringDecoder.DecodeString(1674643524);

			descriptionCaptionLabel.AutoSize = true;
            descriptionCaptionLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			descriptionCaptionLabel.ForeColor = Color.Black;
			descriptionCaptionLabel.Location = new Point(66, 90);
			descriptionCaptionLabel.Name = StringDecoder.DecodeString(1674643898);
			descriptionCaptionLabel.Size = new Size(37, 15);
			descriptionCaptionLabel.TabIndex = 148;
			descriptionCaptionLabel.Text = StringDecoder.DecodeString(1674643876);

			managedObjectValueLabel.AutoSize = true;
            managedObjectValueLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F);
			managedObjectValueLabel.Location = new Point(177, 114);
            managedObjectValueLabel.Name = StringDecoder.DecodeString(1674643856);
			managedObjectValueLabel.Size = new Size(48, 15);
			managedObjectValueLabel.TabIndex = 147;
			managedObjectValueLabel.Text = StringDecoder.DecodeString(1674643855);

			managedObjectTypeLabel.AutoSize = true;
            managedObjectTypeLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			managedObjectTypeLabel.ForeColor = Color.Black;
			managedObjectTypeLabel.Location = new Point(66, 114);
			managedObjectTypeLabel.Name = StringDecoder.DecodeString(1674643962);
			managedObjectTypeLabel.Size = new Size(101, 15);
			managedObjectTypeLabel.TabIndex = 146;
			managedObjectTypeLabel.Text = StringDecoder.DecodeString(1674643925);

			errorTextCaptionLabel.AutoSize = true;
            errorTextCaptionLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			errorTextCaptionLabel.ForeColor = Color.Black;
			errorTextCaptionLabel.Location = new Point(66, 138);
			errorTextCaptionLabel.Name = StringDecoder.DecodeString(1674643919);
			errorTextCaptionLabel.Size = new Size(67, 15);
			errorTextCaptionLabel.TabIndex = 136;
			errorTextCaptionLabel.Text = StringDecoder.DecodeString(1674643770);

			statusValueLabel.AutoSize = true;
            statusValueLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F);
			statusValueLabel.Location = new Point(202, 66);
            statusValueLabel.Name = StringDecoder.DecodeString(1674643752);
			statusValueLabel.Size = new Size(38, 15);
			statusValueLabel.TabIndex = 135;
			statusValueLabel.Text = StringDecoder.DecodeString(1674643719);

			statusCaptionLabel.AutoSize = true;
            statusCaptionLabel.Font = new Font(StringDecoder.DecodeString(1674643625), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			statusCaptionLabel.ForeColor = Color.Black;
			statusCaptionLabel.Location = new Point(66, 66);
			statusCaptionLabel.Name = StringDecoder.DecodeString(1674643826);
			statusCaptionLabel.Size = new Size(89, 15);
			statusCaptionLabel.TabIndex = 134;
			statusCaptionLabel.Text = StringDecoder.DecodeString(1674643837);

			errorTextRichTextBox.Location = new Point(180, 138);
			errorTextRichTextBox.Name = StringDecoder.DecodeString(1674643799);
			errorTextRichTextBox.ReadOnly = true;
			errorTextRichTextBox.ScrollBars = RichTextBoxScrollBars.Vertical;
			errorTextRichTextBox.Size = new Size(548, 70);
			errorTextRichTextBox.TabIndex = 153;
			errorTextRichTextBox.Text = string.Empty;
			errorTextRichTextBox.LinkClicked += ErrorTextRichTextBoxLinkClicked;

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			Controls.Add(errorTextRichTextBox);
			Controls.Add(statusPictureBox);
			Controls.Add(descriptionValueLabel);
			Controls.Add(descriptionCaptionLabel);
			Controls.Add(managedObjectValueLabel);
			Controls.Add(managedObjectTypeLabel);
			Controls.Add(errorTextCaptionLabel);
			Controls.Add(statusValueLabel);
			Controls.Add(statusCaptionLabel);
			Controls.Add(nameLabel);
			Controls.Add(separatorLabel);
			Controls.Add(menuPictureBox);
			Name = StringDecoder.DecodeString(1674644145);
            Size = new Size(818, 231);
			((ISupportInitialize)(menuPictureBox)).EndInit();
			((ISupportInitialize)(statusPictureBox)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
