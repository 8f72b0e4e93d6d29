/*
 * Bundles the settings EndConfigurationHelpDialog reads: a modal flag, the dialog type, title,
 * icon and a DialogResources. Each property is a plain get/set.
 */
using System.Drawing;

namespace PrivaLio.EndConfigurationHelpInfo
{
    public class HelpDialogInfo
    {
        private bool _isModalDialogBox;
        private HelpDialogType _dialogType;
        private string _title;
        private Icon _mainIcon;
        /// <summary>
        /// Created eagerly, so its hour count is fixed when this object is constructed, not when
        /// the dialog is shown; it is null only if set to null.
        /// </summary>
        private DialogResources _dialogResources = new DialogResources();
        public HelpDialogInfo()
        {
        }

        public bool IsModalDialogBox
        {
            get { return _isModalDialogBox; }
            set { _isModalDialogBox = value; }
        }

        public HelpDialogType DialogType
        {
            get { return _dialogType; }
            set { _dialogType = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public DialogResources DialogResources
        {
            get { return _dialogResources; }
            set { _dialogResources = value; }
        }
        public Icon MainIcon
        {
            get { return _mainIcon; }
            set { _mainIcon = value; }
        }
    }
}
