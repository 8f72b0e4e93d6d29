/*
 * Shows a WaitProgressBarForm modally with a configured title, status text and owner. The form is
 * created on the first Show and reused by later calls, so Title or StatusText changed after that
 * first Show do not reach it. Hide closes the form and throws ArgumentException if Show has never
 * created one.
 */
using System;
using System.Windows.Forms;

namespace PrivaLio.BackgroundWork
{
  /// <summary>
  /// Wait progress modal dialog.
  /// </summary>
  public class WaitProgressDialog : IWaitProgress
  {
    private WaitProgressBarForm waitForm;

    private string title = string.Empty;

    public string Title
    {
      get
      {
        return this.title;
      }
      set
      {
        this.title = value;
      }
    }

    private string statusText = string.Empty;

    public string StatusText
    {
      get
      {
        return this.statusText;
      }
      set
      {
        this.statusText = value;
      }
    }

    private IWin32Window owner;

    public IWin32Window Owner
    {
      get
      {
        return this.owner;
      }
      set
      {
        this.owner = value;
      }
    }

    /// <summary>
    /// Displays the wait dialog.
    /// </summary>
    public void Show()
    {
      // Reuse works because a form shown with ShowDialog is hidden, not disposed, when it is
      // closed.
      if (this.WaitForm == null)
        this.CreateWaitForm(this.Title, this.StatusText);
      this.ShowWaitForm(this.Owner);
    }

    /// <summary>
    /// Hides the wait dialog.
    /// </summary>
    public void Hide()
    {
      this.CloseWaitForm();
    }

    /// <summary>
    /// Gets whether the waitForm is already visible.
    /// </summary>
    public bool IsVisible
    {
      get
      {
        if (this.WaitForm != null)
          return this.WaitForm.Visible;
        return false;
      }
    }

    private WaitProgressBarForm WaitForm
    {
      get
      {
        return this.waitForm;
      }
    }

    private void SetWaitForm(WaitProgressBarForm waitForm)
    {
      this.waitForm = waitForm;
    }

    private void CreateWaitForm(string title, string statusText)
    {
      this.SetWaitForm(new WaitProgressBarForm());
      this.WaitForm.Text = title;
      this.WaitForm.DescriptionText = statusText;
    }

    /// <summary>
    /// Throws only when no form exists yet, that is, when Hide is called before any Show.
    /// </summary>
    private void CheckWaitForm()
    {
      if (this.WaitForm == null)
        throw new ArgumentException();
    }

    private void ShowWaitForm(IWin32Window owner)
    {
      this.CheckWaitForm();
      // ShowDialog does not return until the form is closed, so the caller of Show stays blocked
      // until Hide or another close.
      this.WaitForm.ShowDialog(owner);
    }

    private void CloseWaitForm()
    {
      this.CheckWaitForm();
      this.WaitForm.Close();
    }
  }
}
