namespace PrivaLio.ConfigureDBWizard
{
    /// <summary>
    /// Positions of the pages in Wizard.Pages, in the order DB_Utils adds them.
    /// </summary>
    public enum WizardPages
    {
        Welcome,
        StepOne,
        StepTwo,
        StepThree,
        Finish
    }
}
