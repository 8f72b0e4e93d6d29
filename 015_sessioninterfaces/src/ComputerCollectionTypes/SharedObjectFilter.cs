/*
 * Narrows a sequence of discovered shared objects to those whose platform is in a given list of
 * supported platforms. Matching goes through Platform.Equals, so only the platform ID decides.
 */
using System.Collections.Generic;

namespace sessioninterfaces.ComputerCollectionTypes
{
    public class SharedObjectFilter
    {
        public SharedObjectFilter(IEnumerable<Platform> supportedPlatforms)
        {
            // The sequence is kept by reference and enumerated again on every check.
            supportedSharedObjectTypes = supportedPlatforms;
        }

        public List<DiscoverySharedObject> FilterSupportedSharedObjects(IEnumerable<DiscoverySharedObject> input)
        {
            var output = new List<DiscoverySharedObject>();
            // Output keeps the input order.
            foreach (var obj in input)
            {
                if (IsSharedObjectTypeSupported(obj.Platform))
                {
                    output.Add(obj);
                }
            }
            return output;
        }

        public bool IsSharedObjectTypeSupported(Platform platform)
        {
            foreach (var t in supportedSharedObjectTypes)
            {
                // Platform.Equals returns false for a null argument, so an object with no platform
                // is never supported.
                if (t.Equals(platform))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsSharedObjectSupported(DiscoverySharedObject obj)
        {
            return IsSharedObjectTypeSupported(obj.Platform);
        }

        private readonly IEnumerable<Platform> supportedSharedObjectTypes;
    }
}
