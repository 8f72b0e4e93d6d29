/*
 * Base progress dialog for uploading reports. Callers size the bar with InitializeProgressBar,
 * then update ProgressValue, ProgressText and Description as work advances, and set ErrorText to
 * enlarge the form and show errors. A single button acts as Cancel or Close depending on
 * ButtonType. Cancel raises OnCancel so the caller can stop its work, while Close shuts the form,
 * whose DialogResult is copied from the button when it closes.
 */
using System;
using System.Windows.Forms;

namespace PrivaLio.SRS
{
    public partial class ReportUploadFormBase : Form        
    {
        /// <summary>
        /// Raised only when the button is in Cancel mode and a handler is attached; the form itself
        /// stays open.
        /// </summary>
        public event EventHandler OnCancel;

        public ReportUploadFormBase()
        {
            InitializeComponent();
        }

        protected void InitializeProgressBar(int count)
        {
            // Setting Maximum to 0 first pulls the current Value down to 0, so a reused bar
            // restarts empty before taking the new range.
            this.progressBar1.Maximum = 0;
            this.progressBar1.Maximum = count;
        }

        public string ErrorText 
        {
            get { return this.txtErrorsTextBox.Text;}
            set 
            {
                // The client area is 127 high and the error box starts at 153, so the form grows
                // to 300 to bring the box into view.
                this.Height = 300;
                this.txtErrorsTextBox.Text = value;
            }
        }

        public int ProgressValue 
        { 
            get { return progressBar1.Value; }
            set { this.progressBar1.Value = value; }
        }

        public ButtonType ButtonType 
        { 
            get 
            {
                // The button text must be an exact enum name, as written by the setter below; any
                // other text makes Enum.Parse throw.
                return (ButtonType)Enum.Parse(typeof(ButtonType), this.btnButtonText.Text);
            }
            set 
            {
                this.btnButtonText.Text = value.ToString();
                // Cancel maps to DialogResult.Cancel and Close to OK; any other value keeps the
                // button's previous DialogResult.
                if (value == SRS.ButtonType.Cancel)
                {
                    this.btnButtonText.DialogResult = DialogResult.Cancel;
                }
                else if (value == SRS.ButtonType.Close)
                {
                    this.btnButtonText.DialogResult = DialogResult.OK;
                }
            }
        }

        public string ProgressText 
        { 
            get 
            {
                return lblProgress.Text;
            }
            set 
            { 
                lblProgress.Text = value;
            }
        }


        private void btnButtonText_Click(object sender, EventArgs e)
        {
            if (this.ButtonType == SRS.ButtonType.Cancel && this.OnCancel != null)
            {
                this.OnCancel(this, EventArgs.Empty);
            }
            else if (this.ButtonType == SRS.ButtonType.Close)
            {
                this.Close();
            }
        }

        public string Description 
        {
            get { return lblProcessDescription.Text; }
            set { lblProcessDescription.Text = value; }
        }


        private void ReportUploadForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The form reports the button's last mode, so a Close button yields OK and a Cancel
            // button yields Cancel.
            this.DialogResult = this.btnButtonText.DialogResult;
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
}
