using System;

namespace PrivaLio.ConfigureDBWizard
{
    [Flags]
    public enum WizardButtons
    {
        None = 0,
        Back = 1,
        Next = 2,
        Finish = 4,
        Cancel = 8,
        Help = 16,
        Retry = 32
    }
}
