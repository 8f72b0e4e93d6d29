using System;
using System.Xml.Serialization;
using PrivaLio;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// Each concrete source must be listed here so XmlSerializer can read and write it through this
    /// base type. A new subclass needs its own entry.
    /// </summary>
    [XmlInclude(typeof(CelerraFileServerSource))]
    [XmlInclude(typeof(OUSource))]
    [XmlInclude(typeof(FilePathSource))]
    [XmlInclude(typeof(IPRangeSource))]
    [XmlInclude(typeof(ADSiteSource))]
    [XmlInclude(typeof(ComputerNameSource))]
    [XmlInclude(typeof(ADDomainSource))]
    [XmlInclude(typeof(NetAppFileServerSource))]
    [XmlInclude(typeof(SQLInstanceSource))]
    [XmlInclude(typeof(WindowsFileServerSource))]
    [XmlInclude(typeof(WindowsFileShareSource))]

    [Serializable]
    public abstract class SharedObjectSource : ICloneable
    {
        public abstract string SourceTypeName { get; }

        public abstract object Clone();

        /// <summary>
        /// One-line summary for lists. Defaults to ToString.
        /// </summary>
        public virtual string ToStringEx()
        {
            return ToString();
        }

        /// <summary>
        /// Validates the properties of the object
        /// </summary>
        /// <returns>True if valid</returns>
        public bool Validate()
        {
            // The failure message is discarded.
            string message = null;
            return Validate(out message);
        }

        /// <summary>
        /// Validates the properties of the object
        /// </summary>
        /// <param name="message">If the selection is not valid, describes the issue</param>
        /// <returns>True if valid</returns>
        public virtual bool Validate(out string message)
        {
            // The base accepts everything. Subclasses override this with their own rules.
            message = string.Empty;
            return true;
        }
    }
}
