namespace PrivaLio
{
    /// <summary>
    /// Window message numbers compared against Message.Msg in WndProc overrides.
    /// </summary>
    public enum WindowMessages
    {
        WM_SYSCOMMAND = 0x0112
    }
}
