/*
 * A text box that shows gray hint text until the user first focuses it, and until then reports
 * ReturnedText instead of that hint through its Text property. The Enter handler switches
 * _isChangedState once, clearing the box and restoring the normal text color; from then on Text
 * reads the real content.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces
{
    public partial class DefaultValueTextBox : TextBox
    {
        #region Variables
        /// <summary>
        /// Stays false until the first Enter and is never reset, so the switch from hint to input
        /// happens only once per instance.
        /// </summary>
        private bool _isChangedState;
        private IContainer components;
        private string _returnedText = String.Empty;

        #endregion

        #region Constructor
        public DefaultValueTextBox()
        {
            InitializeComponent();

            ForeColor = SystemColors.GrayText;
            Enter += DefaultValueTextBox_Enter;
        }

        public DefaultValueTextBox(string defaultText, string returnedText)
            : this(defaultText)
        {
            _returnedText = returnedText;
        }

        #endregion

        private void DefaultValueTextBox_Enter(object sender, EventArgs e)
        {
            if (!_isChangedState)
            {
                Text = String.Empty;
                ForeColor = SystemColors.WindowText;
            }
            else
            {
                return;
            }

            _isChangedState = true;
        }

        /// <summary>
        /// Hides TextBox.Text with new, so only callers holding a DefaultValueTextBox reference get
        /// the ReturnedText substitution; code that reads through a TextBox or Control reference
        /// gets the raw text, hint included.
        /// </summary>
        public new string Text
        {
            get
            {
                if (!_isChangedState)
                {
                    return _returnedText;
                }

                return base.Text;
            }
            set { base.Text = value; }
        }

        [Description("This text will be returned if no was printed")]
        [Category("Appearance")]
        [DefaultValue("")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        public string ReturnedText
        {
            get { return _returnedText; }
            set { _returnedText = value; }
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        #endregion
    }
}
