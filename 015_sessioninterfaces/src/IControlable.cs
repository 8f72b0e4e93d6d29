/*
 * Lets any implementer carry an untyped controller object that can be read and replaced.
 */
namespace sessioninterfaces
{
    public interface IControlable
    {
        object Controller { get; set; }
    }
}
