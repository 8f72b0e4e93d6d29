/*
 * Enumerates sub-product codes; its only member, spNLR, has the explicit value 71.
 */
namespace sessioninterfaces
{
    public enum ELMSubProducts
    {
        spNLR = 71,
    }
}
