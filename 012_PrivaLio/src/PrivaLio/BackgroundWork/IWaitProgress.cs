using System.Windows.Forms;

namespace PrivaLio.BackgroundWork
{
  /// <summary>
  /// A wait window: Show blocks until Hide is called.
  /// </summary>
  public interface IWaitProgress
  {
    string Title { get; set; }

    string StatusText { get; set; }

    IWin32Window Owner { get; set; }

    void Show();

    void Hide();
  }
}
