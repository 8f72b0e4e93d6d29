/*
 * A file server source whose only change is reporting an empty source type name.
 */
using System;
using PrivaLio;


namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public class CelerraFileServerSource : WindowsFileServerSource
    {
        public override string SourceTypeName
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
