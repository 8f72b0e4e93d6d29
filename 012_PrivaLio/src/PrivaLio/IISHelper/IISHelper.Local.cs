namespace PrivaLio.IISHelper
{
    public partial class IISHelper
    {
        /// <summary>
        /// A site of the local machine; "." addresses it in the ADSI path.
        /// </summary>
        public IISHelper(int siteID)
            : this(siteID, ".")
        {
        }
    }
}
