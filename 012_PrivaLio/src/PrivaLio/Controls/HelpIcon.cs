using System.Drawing;
using System.Windows.Forms;

namespace PrivaLio.Controls
{
    /// <summary>
    /// Small help picture beside a setting; hovering over it shows ToolTipText.
    /// </summary>
    public class HelpIcon : UserControl
    {
        private readonly PictureBox picture;
        private readonly ToolTip toolTip;
        private string toolTipText = string.Empty;

        public HelpIcon()
        {
            picture = new PictureBox();
            picture.Dock = DockStyle.Fill;
            picture.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(picture);
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 30000;
            toolTip.ShowAlways = true;
        }

        public Image Image
        {
            get { return picture.Image; }
            set { picture.Image = value; }
        }

        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value ?? string.Empty;
                toolTip.SetToolTip(picture, toolTipText);
                toolTip.SetToolTip(this, toolTipText);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
