namespace PrivaLio.AgentState
{
    /// <summary>
    /// Which identifier of a device a black or white list entry holds.
    /// </summary>
    public enum BWDevParam
    {
        DeviceID,
        ProductID,
        VendorID
    }

    /// <summary>
    /// State of an agent as written into its state file.
    /// </summary>
    public enum USBAgentStateEnum
    {
        Unknown
    }

    /// <summary>
    /// Whether Windows Update runs while power saving waits.
    /// </summary>
    public enum WURunningEnum
    {
        Unknown
    }
}
