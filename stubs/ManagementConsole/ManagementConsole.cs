// Stands in for the MMC 3.0 SDK (Microsoft.ManagementConsole.dll), which only Windows' management
// console has: the members a snap-in's result-pane view uses. The console creates a FormView for a
// scope node, puts the view's control in it and calls OnInitialize, then OnShow whenever the view is
// shown; here the program that hosts the view does that through Initialize and Show.
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    /// <summary>A node of the console's scope tree; Tag holds what the snap-in keeps there.</summary>
    public class ScopeNode
    {
        public object Tag { get; set; }
    }

    /// <summary>Status of an asynchronous console operation.</summary>
    public class AsyncStatus
    {
    }

    /// <summary>A view's control that wants to know its view.</summary>
    public interface IFormViewControl
    {
        void Initialize(FormView view);
    }

    /// <summary>A result-pane view that shows a Windows Forms control.</summary>
    public class FormView
    {
        public ScopeNode ScopeNode { get; private set; }

        public Control Control { get; private set; }

        /// <summary>The console's part when it opens the view on a node.</summary>
        public void Initialize(ScopeNode scopeNode, Control control)
        {
            ScopeNode = scopeNode;
            Control = control;
            IFormViewControl viewControl = control as IFormViewControl;
            if (viewControl != null)
                viewControl.Initialize(this);
            OnInitialize(new AsyncStatus());
        }

        /// <summary>The console's part when it shows the view.</summary>
        public void Show()
        {
            OnShow();
        }

        protected virtual void OnInitialize(AsyncStatus status)
        {
        }

        protected virtual void OnShow()
        {
        }
    }
}
