/*
 * Asks the pre-install question from PreInstallQuestionText, titled with the product name, and
 * stores the answer as "1" for Yes or "0" otherwise in PRE_INSTALL_QUESTION_RESULT.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using Microsoft.Deployment.WindowsInstaller;

namespace Wix3Lib
{
	static class UIHelper
	{
	    public static void ShowQuestion(Session session)
		{
			try
			{
                string messageBoxText = session["PreInstallQuestionText"];
                string messageBoxTitle = session["ProductName"];

                // A hidden top-most form serves as the owner so the question box shows on top of
                // other windows.
                using (Form invisibleTopMostForm = new Form())
                {
                    invisibleTopMostForm.TopMost = true;
                    invisibleTopMostForm.Hide();
                    DialogResult result = MessageBox.Show(invisibleTopMostForm, messageBoxText, messageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    session["PRE_INSTALL_QUESTION_RESULT"] = DialogResult.Yes == result ? "1" : "0";
                }
			}
			catch(Exception e)
			{
				// Errors are only traced, which leaves the result property unchanged.
				Trace.TraceError("Error in " + "UIHelper.ShowQuestion" + ": " + e);
				return;
			}
		}
	}
}
