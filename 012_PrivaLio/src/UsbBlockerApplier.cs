/*
 * Offers a static entry point that takes a USB blocker state.
 */
using PrivaLio.AgentState;

internal sealed class UsbBlockerApplier
{
    internal static void Apply(USBBlockerState state)
    {
    }
}
