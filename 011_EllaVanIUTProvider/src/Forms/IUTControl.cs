using System.Windows.Forms;
using EllaVan.IUTProvider.IUTConfiguration;
using Microsoft.ManagementConsole;

namespace EllaVan.IUTProvider.Forms
{
    /// <summary>
    /// The provider's result-pane control: the settings of the managed object's provider
    /// reference, read again each time the view is shown.
    /// </summary>
    public class IUTControl : UserControl, IFormViewControl
    {
        private readonly PropertyGrid settingsGrid = new PropertyGrid();
        private ProviderFormView view;

        public IUTControl()
        {
            settingsGrid.Dock = DockStyle.Fill;
            settingsGrid.ToolbarVisible = false;
            Controls.Add(settingsGrid);
        }

        public void Initialize(FormView formView)
        {
            view = (ProviderFormView)formView;
        }

        public void LoadConfig()
        {
            var configurator = new IUTConfigurator();
            configurator.Load(view.ClientProxy.ProviderConfiguration);
            settingsGrid.SelectedObject = configurator.Configuration;
        }
    }
}
