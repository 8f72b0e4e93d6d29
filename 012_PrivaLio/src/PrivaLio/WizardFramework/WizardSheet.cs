using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PrivaLio.WizardFramework
{
    public enum NavButtonType
    {
        Previous,
        Next,
        Finish,
        Cancel
    }

    /// <summary>
    /// Texts of the wizard's navigation buttons.
    /// </summary>
    internal static class ButtonText
    {
        public static string WizardPrevButtonText() { return "< Previous"; }
        public static string WizardNextButtonText() { return "Next >"; }
        public static string WizardFinishButtonText() { return "Finish"; }
        public static string WizardCancelButtonText() { return "Cancel"; }
    }

    /// <summary>
    /// A wizard window: its pages are shown one at a time under the page's headline, above the
    /// navigation buttons. Next and Finish move on only when the page's OnNext agrees; Finish
    /// closes the sheet with OK, Cancel with Cancel.
    /// </summary>
    public class WizardSheet : Form
    {
        private readonly List<WizardPage> pages = new List<WizardPage>();
        private readonly Label headline = new Label();
        private readonly Panel pageArea = new Panel();
        private readonly WizardNavigationPanel navigation = new WizardNavigationPanel();
        private int current = -1;

        public WizardSheet()
        {
            headline.Dock = DockStyle.Top;
            headline.Height = 40;
            headline.Padding = new Padding(12, 0, 12, 0);
            headline.TextAlign = ContentAlignment.MiddleLeft;
            headline.Font = new Font(Font.FontFamily, 11F);
            pageArea.Dock = DockStyle.Fill;
            navigation.Dock = DockStyle.Bottom;
            Controls.Add(pageArea);
            Controls.Add(headline);
            Controls.Add(navigation);
            ClientSize = new Size(520, 440);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += delegate { if (pages.Count > 0) ShowPage(0); };
        }

        /// <summary>
        /// The pages in the order they are shown; add them before the sheet opens.
        /// </summary>
        public IList<WizardPage> Pages
        {
            get { return pages; }
        }

        public WizardPage CurrentPage
        {
            get { return current < 0 ? null : pages[current]; }
        }

        private void ShowPage(int index)
        {
            pageArea.Controls.Clear();
            current = index;
            WizardPage page = pages[index];
            page.Dock = DockStyle.Fill;
            pageArea.Controls.Add(page);
            headline.Text = page.Headline;
            bool last = index == pages.Count - 1;
            navigation.SetButtonEnabled(NavButtonType.Previous, index > 0);
            navigation.SetButtonVisible(NavButtonType.Next, !last);
            navigation.SetButtonEnabled(NavButtonType.Finish, last);
            navigation.FocusButton(last ? NavButtonType.Finish : NavButtonType.Next);
        }

        public void OnNextClick(object sender, EventArgs e)
        {
            if (CurrentPage != null && CurrentPage.OnNext() && current < pages.Count - 1)
                ShowPage(current + 1);
        }

        public void OnPrevClick(object sender, EventArgs e)
        {
            if (current > 0)
                ShowPage(current - 1);
        }

        public void OnFinishClick(object sender, EventArgs e)
        {
            if (CurrentPage != null && !CurrentPage.OnNext())
                return;
            DialogResult = DialogResult.OK;
            Close();
        }

        public void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
