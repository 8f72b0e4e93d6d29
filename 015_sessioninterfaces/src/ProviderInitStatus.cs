/*
 * Provider initialization outcome: success, error or warning; psSuccess is 0, the default value.
 */
namespace sessioninterfaces
{
    public enum ProviderInitStatus
    {
        psSuccess,
        psError, //cannot initialize providerClass
        psWarning,
    }
}
