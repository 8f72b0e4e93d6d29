using System;

namespace PrivaLio
{
    /// <summary>
    /// Tells whether the operating system is 32-bit or 64-bit.
    /// </summary>
    public class OSBits
    {
        /// <summary>
        /// X86 and x32 are both used by the callers for a 32-bit system, so they are one value.
        /// </summary>
        public enum Platform
        {
            Unknown = 0,
            X86 = 1,
            x32 = X86,
            X64 = 2
        }

        public Platform GetPlatform()
        {
            return Environment.Is64BitOperatingSystem ? Platform.X64 : Platform.X86;
        }
    }
}
