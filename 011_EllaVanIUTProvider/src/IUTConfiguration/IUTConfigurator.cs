/*
 * Binds the generic provider configurator to IUTConfiguration and takes its default configuration
 * from ProviderResources.GetSessionsTitle.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using IUTLib;
using EllaVan.ChangeReporterProviderInterfaces;


namespace EllaVan.IUTProvider.IUTConfiguration
{
    public class IUTConfigurator : ProviderConfigurator<IUTConfiguration>
    {
        public override string DefaultConfiguration { get { return ProviderResources.GetSessionsTitle(); } }
    }
}
