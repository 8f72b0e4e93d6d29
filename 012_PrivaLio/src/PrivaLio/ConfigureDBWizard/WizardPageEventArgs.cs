using System.ComponentModel;

namespace PrivaLio.ConfigureDBWizard
{
    public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);

    /// <summary>
    /// The name of the page the wizard goes to; a handler may change it or cancel the move.
    /// </summary>
    public class WizardPageEventArgs : CancelEventArgs
    {
        public string NewPage { get; set; }
    }
}
