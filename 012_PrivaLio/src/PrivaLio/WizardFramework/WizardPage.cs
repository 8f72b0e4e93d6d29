using System.Windows.Forms;

namespace PrivaLio.WizardFramework
{
    /// <summary>
    /// One page of a WizardSheet, made for the sheet that lists it in its Pages. The sheet shows
    /// Headline above it and asks OnNext before it leaves the page forward; false keeps the page.
    /// </summary>
    public class WizardPage : UserControl
    {
        public WizardPage(WizardSheet wizard)
        {
        }

        public string Headline { get; set; }

        public virtual bool OnNext()
        {
            return true;
        }
    }
}
