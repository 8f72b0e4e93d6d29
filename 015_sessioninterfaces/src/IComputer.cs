/*
 * Mutable record of one computer: name, description, session status, error text and dump path.
 */
namespace sessioninterfaces
{
    public interface IComputer
    {
        string Name { get; set; }
        string Description { get; set; }
        SessionStatus Status { get; set; }
        string ErrorText { get; set; }
        string PathDump { get; set; }
    }
}
