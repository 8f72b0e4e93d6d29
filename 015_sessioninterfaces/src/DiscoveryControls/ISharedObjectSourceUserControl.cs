using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// A control that edits one scan-scope source.
    /// </summary>
    public interface ISharedObjectSourceUserControl
    {
        string ErrorMessageCaption { get; set; }
        SharedObjectSource Source { get; }
        bool ValidateSource();
    }
}
