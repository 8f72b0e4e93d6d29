using System.Windows.Forms;

namespace PrivaLio.PathValidator
{
    /// <summary>
    /// Checks a path typed into a control and shows a tip at the control when it is not valid.
    /// </summary>
    public interface IPathChecker
    {
        bool CheckPath(Control txtbox, string name);
    }
}
