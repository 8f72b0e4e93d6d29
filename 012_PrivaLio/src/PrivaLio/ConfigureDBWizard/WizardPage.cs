using System.ComponentModel;
using System.Windows.Forms;

namespace PrivaLio.ConfigureDBWizard
{
    /// <summary>
    /// One page of the database configuration Wizard. The wizard calls the On* methods when its
    /// buttons are pressed, and each raises the page's event for the page's own handlers.
    /// </summary>
    public class WizardPage : UserControl
    {
        public event CancelEventHandler SetActive;
        public event WizardPageEventHandler WizardNext;
        public event WizardPageEventHandler WizardBack;
        public event WizardPageEventHandler WizardRetry;
        public event CancelEventHandler WizardFinish;
        public event CancelEventHandler QueryCancel;

        /// <summary>
        /// The hosting wizard; null before the page is placed on one.
        /// </summary>
        protected Wizard GetWizard()
        {
            return (Wizard)this.ParentForm;
        }

        protected void SetWizardButtons(WizardButtons buttons)
        {
            GetWizard().SetWizardButtons(buttons);
        }

        public virtual void OnSetActive(CancelEventArgs e)
        {
            if (SetActive != null)
                SetActive(this, e);
        }

        public virtual void OnWizardNext(WizardPageEventArgs e)
        {
            if (WizardNext != null)
                WizardNext(this, e);
        }

        public virtual void OnWizardBack(WizardPageEventArgs e)
        {
            if (WizardBack != null)
                WizardBack(this, e);
        }

        public virtual void OnWizardRetry(WizardPageEventArgs e)
        {
            if (WizardRetry != null)
                WizardRetry(this, e);
        }

        public virtual void OnWizardFinish(CancelEventArgs e)
        {
            if (WizardFinish != null)
                WizardFinish(this, e);
        }

        public virtual void OnQueryCancel(CancelEventArgs e)
        {
            if (QueryCancel != null)
                QueryCancel(this, e);
        }
    }
}
