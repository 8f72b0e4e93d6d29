using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls;

namespace PrivaLio.EndConfigurationHelpInfo.Forms.Controls
{
    /// <summary>
    /// Base of the end-of-configuration help panels. When a fold-out picture is shown the panel
    /// grows by the picture's height and the controls below it move down; when it is hidden they
    /// move back and the panel shrinks.
    /// </summary>
    public class EndConfigurationInfoControl : UserControl
    {
        protected void ResizeByPictureStatus(Size pictureSize, PictureStatus status, List<Control> controlsBelow)
        {
            int shift = status == PictureStatus.Show ? pictureSize.Height : -pictureSize.Height;
            foreach (Control control in controlsBelow)
            {
                control.Top += shift;
            }
            this.Height += shift;
        }
    }
}
