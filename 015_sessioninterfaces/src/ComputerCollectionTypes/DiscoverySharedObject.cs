/*
 * Pairs a platform with a shared-object source, set either through the constructor or through the
 * "Type" and "Name" XML elements. During XML reading, the Type setter picks a platform from
 * PlatformCollection.DefaulCollection, and the Name setter wraps the name in the source class
 * matching that platform's ID. Name keeps its raw value so that a later Type can replay it, which
 * makes the result the same whichever element comes first. Equality, hashing, cloning and text
 * output are all built from the source and the platform.
 */
using System;
using System.Xml.Serialization;
using sessioninterfaces.ADWatcher;
using PrivaLio;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public class DiscoverySharedObject : IEquatable<DiscoverySharedObject>, ICloneable
    {
        /// <summary>
        /// Raw name, kept so the Type setter can rebuild the source once a platform is known.
        /// </summary>
        string name;
        SharedObjectSource _source;
        Platform _platform;

        public DiscoverySharedObject()
        {
        }

        public DiscoverySharedObject(Platform platform, SharedObjectSource source)
        {
            _platform = platform;
            _source = source;
        }

        [XmlElement(ElementName = "Name")]
        public string Name
        {
            get
            {
                return null;
            }
            set
            {
                // With no platform yet, or an ID other than 4, 5 or 6, the source is left
                // unchanged and only the name is stored.
                if (_platform != null)
                    switch (_platform.ID)
                    {
                        case 4:
                            _source = new ComputerNameSource(value);
                            break;
                        case 5:
                            _source = new WindowsFileShareSource(value);
                            break;
                        case 6:
                            _source = new SQLInstanceSource(value);
                            break;
                    }
                name = value;
            }
        }

        [XmlElement(ElementName = "Type")]
        public string Type
        {
            get
            {
                return null;
            }
            set
            {
                // An unrecognized type string keeps the current platform. For example, "SQLServer"
                // selects entry 6, and the replayed name then becomes a SQLInstanceSource.
                switch (value)
                {
                    case ("Computer"):
                        _platform = PlatformCollection.DefaulCollection[4];
                        break;
                    case ("SQLServer"):
                        _platform = PlatformCollection.DefaulCollection[6];
                        break;
                    case ("FileShare"):
                        _platform = PlatformCollection.DefaulCollection[5];
                        break;
                }
                // Goes back through the Name setter so that a name read before the type gets its
                // matching source.
                if (name != null)
                    Name = name;
            }
        }
        public Platform Platform
        {
            get
            {
                return _platform;
            }
            set
            {
                _platform = value;
            }
        }
        public SharedObjectSource Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
            }
        }

        public bool Equals(DiscoverySharedObject other)
        {
            if (other == null || other.GetType() != GetType())
                return false;

            // Two objects count as equal when their types match and their
            // source-hash-XOR-platform-ID values are equal.
            return GetHashCode() == other.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as DiscoverySharedObject);
        }
        public override int GetHashCode()
        {
            // Needs both _source and _platform to be set.
            return _source.GetHashCode() ^ _platform.ID;
        }
        public object Clone()
        {
            // The platform reference is shared by the copy, while the source is duplicated through
            // its own Clone.
            return new DiscoverySharedObject(_platform, (SharedObjectSource)_source.Clone());
        }
        public override string ToString()
        {
            string ret = "{0} {1}";
            return string.Format(ret, _source, _platform.Name);
        }
    }
}
