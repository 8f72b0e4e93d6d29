/*
 * Header record whose version starts at zero and whose two DN strings start empty rather than
 * null.
 */
namespace PrivaLio.DataBase.AD
{
    public class RepFileHeader
    {
        public int iVersion = 0;

        public string configurationDN = "";
        public string schemaDN = "";
    }
}
