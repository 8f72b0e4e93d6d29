namespace PrivaLio
{
    /// <summary>
    /// Licence notices of the web pages; the ones with {0} are format strings.
    /// </summary>
    public static class LicenseMessages
    {
        public static string EvaluationDaysLeft()
        {
            return "Evaluation version: {0} days left.";
        }

        public static string LicenseExpired()
        {
            return "The license has expired.";
        }

        public static string LicenseDaysLeft()
        {
            return "The license expires in {0} days.";
        }

        public static string SupportEndsSoon()
        {
            return "Support ends soon.";
        }

        public static string SupportExpired()
        {
            return "Support for {0} has expired.";
        }

        public static string SupportDaysLeft()
        {
            return "Support expires in {0} days.";
        }
    }
}
