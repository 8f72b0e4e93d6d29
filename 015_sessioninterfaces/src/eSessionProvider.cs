namespace sessioninterfaces
{
    /// <summary>
    /// The provider that made a session. Callers from several versions name the same providers
    /// differently, so the later names are aliases of one value.
    /// </summary>
    public enum eSessionProvider
    {
        None = 0,
        SESSION_PROVIDER_NONE = None,
        ADProvider = 1,
        SESSION_PROVIDER_ACTIVE_DIRECTORY = ADProvider,
        EventLogManager = 2,
        EventManager = EventLogManager,
        espEventManager = EventLogManager,
        InactiveUsers = 3,
        /// <summary>
        /// The inactive-users console provider names its own provider so.
        /// </summary>
        Provider = InactiveUsers,
        PwdExpNotifier = 4
    }
}
