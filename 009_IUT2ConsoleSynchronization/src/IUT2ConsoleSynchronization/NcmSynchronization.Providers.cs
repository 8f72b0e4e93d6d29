using System.Collections.Generic;
using sessioninterfaces;

namespace IUT2ConsoleSynchronization
{
    public partial class NcmSynchronization
    {
        /// <summary>
        /// The set-up step handles the console's inactive-users provider, which the console lists
        /// in the Active Directory order (the references ProcessStoringConfiguration fills with the
        /// tracker's settings).
        /// </summary>
        public NcmSynchronization()
        {
            _providersSupported = new List<eSessionProvider> { eSessionProvider.SESSION_PROVIDER_ACTIVE_DIRECTORY };
        }
    }
}
