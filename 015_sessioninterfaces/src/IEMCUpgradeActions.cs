namespace sessioninterfaces
{
    /// <summary>
    /// Upgrade contract: InitData takes two flags, and PerformUpgradeActions carries out the
    /// upgrade.
    /// </summary>
    public interface IEMCUpgradeActions
    {
        void InitData(bool setup_silent_mode,
                      bool _isMMCOpened);
        void PerformUpgradeActions();
    }
}
