using System;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Holder of hidden strings; they are not in the tree.
    /// </summary>
    internal static class Util
    {
        public static readonly IFormatProvider lw = null;
        public static readonly string mx = string.Empty;
        public static readonly string cl = string.Empty;
    }
}
