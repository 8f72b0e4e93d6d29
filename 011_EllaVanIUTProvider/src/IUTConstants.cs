using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace EllaVan.IUTProvider
{
    internal static class IUTConstants
    {
        /// <summary>
        /// The console's type name of an organizational unit ("OU", as the set-up step's type list
        /// names it), lower-cased.
        /// </summary>
        public const string ORGANIZATIONAL_UNIT_TYPENAME_IN_LOWER_CASE = "ou";

        /// <summary>
        /// The switch and its value that the provider's scheduled task starts with, before the
        /// managed object's name.
        /// </summary>
        public const string CHECKSRVMODE_PARAMETER = "-checksrvmode";
        public const string CHECKSRVMODE_PARAMETER_VALUE = "";
    }

    internal static class ErrorHandlerHelper
    {
        /// <summary>
        /// Traces the error and shows the message with the exception's own.
        /// </summary>
        public static void ErrorBox(string message, Exception ex, IWin32Window owner)
        {
            Trace.TraceError(message + " " + ex);
            MessageBox.Show(owner, message + Environment.NewLine + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
