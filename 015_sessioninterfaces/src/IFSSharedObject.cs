/*
 * Exposes two settable strings, one for a modification and one for a failed modification.
 */
namespace sessioninterfaces
{
    public interface IFSSharedObject
    {
        string Modification { get; set; }
        string FailedModification { get; set; }
    }
}
