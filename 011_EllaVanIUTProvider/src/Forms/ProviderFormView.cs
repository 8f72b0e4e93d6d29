/*
 * MMC form view that, at initialization, takes the client proxy from its scope node's Tag and
 * exposes it, and whenever shown has its IUTControl load configuration.
 */
using System.Windows.Forms;

using Microsoft.ManagementConsole;

using EllaVan.ChangeReporterProviderInterfaces;


namespace EllaVan.IUTProvider.Forms
{
    public class ProviderFormView : FormView
    {

        IChangeReporterProviderClientProxy mClientProxy; 

        /// <summary>
        /// Null until OnInitialize has run.
        /// </summary>
        public IChangeReporterProviderClientProxy ClientProxy
        {
            get { return mClientProxy; }
        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            GetClientProxy();
        }

        private void GetClientProxy()
        {
            // A Tag of another type makes this cast throw; a null Tag leaves the proxy null.
            mClientProxy = (IChangeReporterProviderClientProxy)ScopeNode.Tag;
        }

        protected override void OnShow()
        {
            ((IUTControl)this.Control).LoadConfig();
        }

    }
}
