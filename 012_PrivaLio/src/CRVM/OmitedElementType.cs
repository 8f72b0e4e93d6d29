/*
 * Defines two element kinds, Object and Property, as a plain enum.
 */
namespace CRVM
{
    public enum OmitedElementType
    {
        /// <summary>
        /// Values follow declaration order (Object 0, Property 1), so reordering changes them.
        /// </summary>
        Object,
        Property
    }
}
