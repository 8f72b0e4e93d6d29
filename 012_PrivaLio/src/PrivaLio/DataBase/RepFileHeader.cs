/*
 * Serializable header with a version number and two string fields that default to empty.
 */
using System;

namespace PrivaLio.DataBase
{
    [Serializable]
    public class RepFileHeader
    {
        public int iVersion;
        public string configurationDN = string.Empty;
        public string schemaDN = string.Empty;	// since iVersion == 3
    }
}
