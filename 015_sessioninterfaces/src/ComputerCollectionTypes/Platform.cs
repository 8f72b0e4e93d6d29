/*
 * Represents one platform as a name, a numeric ID, a description, a syslog flag and an editable
 * flag, and all of these except Editable are written to XML. Two platforms are equal when their
 * IDs match, whatever their names. The static comparers order by ID or by name and put nulls last.
 * Icon looks up an image resource keyed by the enum name for the ID and falls back to an
 * unknown-platform icon.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using PrivaLio;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public class Platform : IEquatable<Platform>
    {
        private string _name;
        private int _id;
        private bool _isSyslog;
        private string _description;
        /// <summary>
        /// Defaults to true, so an instance built by the parameterless constructor (as during XML
        /// deserialization) is editable unless the flag is set later.
        /// </summary>
        private bool _editable = true;

        public Platform() { }

        public Platform(string name, int id, bool editable, bool isSyslog)
        {
            _name = name;
            _id = id;
            _editable = editable;
            _isSyslog = isSyslog;
            // Description is set to an empty string rather than left null when no description is
            // given.
            _description = string.Empty;
        }

        public Platform(string name, int id, bool editable, bool isSyslog, string description)
        {
            _name = name;
            _id = id;
            _editable = editable;
            _isSyslog = isSyslog;
            _description = description;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public Icon Icon
        {
            get
            {
                // The resource key is the enum name for the ID. An ID with no named member turns
                // into its digits (42 becomes "42"), and when GetObject finds nothing for that key
                // the unknown icon is used.
                var icon = (Icon) Resource.ResourceManager.GetObject(((PredefinedPlatform) _id).ToString());
                return icon ?? Resource.Unknown;
            }
        }

        /// <summary>
        /// Not stored in XML, so a deserialized platform keeps the default true;
        /// PlatformCollection.Load also sets it explicitly.
        /// </summary>
        [XmlIgnore]
        public bool Editable
        {
            get { return _editable; }
            set { _editable = value; }
        }

        public bool IsSyslog
        {
            get { return _isSyslog; }
            set { _isSyslog = value; }
        }

        public static int CompareByID(Platform x, Platform y)
        {
            // Null ranks after any non-null value, so in an ascending sort nulls end up at the
            // end: CompareByID(null, p) returns 1.
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null && y != null)
            {
                return 1;
            }
            if (x != null && y == null)
            {
                return -1;
            }
            return x.ID.CompareTo(y.ID);
        }

        public static int CompareByName(Platform x, Platform y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null && y != null)
            {
                return 1;
            }
            if (x != null && y == null)
            {
                return -1;
            }
            // Uses culture-sensitive string comparison. A null Name on x throws
            // NullReferenceException, while a null Name on y makes x rank greater.
            return x.Name.CompareTo(y.Name);
        }

        public bool Equals(Platform other)
        {
            if (other == null)
            {
                return false;
            }

            // Only the ID is compared; name, description and flags are ignored, so "Linux" with ID
            // 2 equals any other platform with ID 2.
            return (ID == other.ID);
        }

        public bool Equals(PredefinedPlatform other)
        {
            // Compares against the enum's underlying integer value.
            return (ID == (int) other);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
