using System;

namespace PrivaLio.UB
{
    /// <summary>
    /// Device classes the blocker supports and blocks.
    /// </summary>
    [Flags]
    public enum DeviceTypes : uint
    {
        UB_INTELLIGENT_ALL_UNITS = 0xFFFFFFFF
    }
}
