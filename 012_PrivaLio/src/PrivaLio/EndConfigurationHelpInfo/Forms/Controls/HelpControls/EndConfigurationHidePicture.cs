/*
 * A link label toggles a picture box below it between hidden and shown. Each toggle resizes the
 * control to fit and raises ChangeStatus. The state lives in pictureStatus, which is written only
 * through PictureStatus_Change and changes only on link clicks.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls
{
    public class EndConfigurationHidePicture : UserControl
    {
        private PictureStatus pictureStatus;
        private IContainer components;
        private LinkLabel linkLabel;
        private PictureBox pictureBox;
        /// <summary>
        /// This is the collapsed size, the same as the size set at the end of InitializeComponent.
        /// </summary>
        private Size hyperlink = new Size(50, 15) ;
        public EndConfigurationHidePicture()
        {
            InitializeComponent();
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowPicture();
        }

        private void ShowPicture()
        {
            // Any status other than Hide counts as shown, so the click hides the picture.
            if (PictureStatus == PictureStatus.Hide)
            {
                Shows_Picture();
                return;
            }
            Hides_Picture();
        }

        private void Hides_Picture()
        {
            linkLabel.Text = ResourceLookup.GetResourceString(631207008);
            this.pictureBox.Hide();
            this.Size = hyperlink;
            PictureStatus_Change(PictureStatus.Hide);
            //raise ChangeStatus event 
            if (this.ChangeStatus != null)
            {
                this.ChangeStatus(this, this.PictureStatus);
            }
        }

        private void Shows_Picture()
        {
            linkLabel.Text = ResourceLookup.GetResourceString(631206994);
            this.pictureBox.Show();
            // The width follows the picture and the height is the link strip plus the picture. For
            // a 300x200 picture box this gives 300x215.
            this.Size = new Size(pictureBox.Size.Width, hyperlink.Height + pictureBox.Size.Height);
            // The status is updated before the event is raised, so handlers that read
            // PictureStatus see the new value.
            PictureStatus_Change(PictureStatus.Show);
            //raise ChangeStatus event 
            if (this.ChangeStatus != null)
            {
                this.ChangeStatus(this, this.PictureStatus);
            }
        }

        public PictureStatus PictureStatus
        {
            get { return pictureStatus; }
        }

        private void PictureStatus_Change(PictureStatus value)
        {
            this.pictureStatus = value;
        }

        /// <summary>
        /// Because the picture box uses AutoSize, setting this resizes it, but the control itself
        /// is resized only on the next Shows_Picture.
        /// </summary>
        public Image Image
        {
            get
            {
                return this.pictureBox.Image;
            }
            set
            {
                this.pictureBox.Image = value;
            }
        }

        /// <summary>
        /// Raised after each toggle, with this control as sender and the new status as the
        /// argument.
        /// </summary>
        public event StatusEventHandler ChangeStatus;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.linkLabel = new LinkLabel();
            this.pictureBox = new PictureBox();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // linkLabel
            // 
            this.linkLabel.AutoSize = true;
            this.linkLabel.Location = new Point(-3, 0);
            this.linkLabel.Name = ResourceLookup.GetResourceString(631207030);
            this.linkLabel.Size = new Size(49, 13);
            this.linkLabel.TabIndex = 0;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = ResourceLookup.GetResourceString(631207008);
            this.linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox.Location = new Point(0, 16);
            this.pictureBox.Name = ResourceLookup.GetResourceString(631238253);
            this.pictureBox.Size = new Size(0, 0);
            this.pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox.TabIndex = 1;
            this.pictureBox.TabStop = false;
            this.pictureBox.Visible = false;
            // 
            // EndConfigurationHidePicture
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.linkLabel);
            this.Name = ResourceLookup.GetResourceString(631206926);
            this.Size = new Size(50, 15);
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
