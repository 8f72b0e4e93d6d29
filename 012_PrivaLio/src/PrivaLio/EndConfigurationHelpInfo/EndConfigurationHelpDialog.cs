/*
 * Wraps one InfoDialog, built once in the constructor from a HelpDialogInfo, and shows it either
 * modally or modelessly according to IsModalDialogBox. The title and icon are copied when the
 * dialog is built, so later changes to the info object do not reach the dialog.
 */
using System.Windows.Forms;

namespace PrivaLio.EndConfigurationHelpInfo
{
    public class EndConfigurationHelpDialog
    {
        readonly HelpDialogInfo _dialogHelpInfo;
        private InfoDialog infoDialog;

        public EndConfigurationHelpDialog(HelpDialogInfo _dialogHelpInfo)
        {
            this._dialogHelpInfo = _dialogHelpInfo;
            GenerateDialog();
        }

        public void ShowHelpDialog()
        {
            // ShowDialog blocks until the dialog closes, while Show returns at once.
            if (_dialogHelpInfo.IsModalDialogBox)
            {
                infoDialog.ShowDialog();
                return;
            }
            infoDialog.Show();
        }

        private void GenerateDialog()
        {
            infoDialog = new InfoDialog(_dialogHelpInfo.DialogType, _dialogHelpInfo.DialogResources);
            infoDialog.Text = _dialogHelpInfo.Title;
            infoDialog.Icon = _dialogHelpInfo.MainIcon;
        }

        /// <summary>
        /// Read after a modal ShowHelpDialog returns, this reflects the user's choice; read right
        /// after Show, it holds the dialog's initial state.
        /// </summary>
        public bool IsDoNotShowSelected
        {
            get
            {
                return infoDialog.IsDoNotShowSelected;
            }
        }
    }
}
