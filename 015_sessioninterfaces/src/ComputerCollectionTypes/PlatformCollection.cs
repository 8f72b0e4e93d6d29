/*
 * Holds the known platforms: a built-in set with IDs 1 to 11 that is marked non-editable, plus
 * user-defined entries stored as XML in the common application data folder. Load starts from a
 * fresh default set and merges in file entries whose ID and name do not clash with existing ones,
 * marking them editable. Save writes back only the editable entries. Add and Contains keep the
 * collection unique by ID and by name. Read and write errors are traced, not thrown, and the ID
 * and name indexers scan the list and throw when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using PrivaLio;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public class PlatformCollection : ICollection<Platform>
    {
        /// <summary>
        /// Entries keep their insertion order until SortById or SortByName reorders the list in
        /// place.
        /// </summary>
        private readonly List<Platform> _platforms = new List<Platform>();

        /// <summary>
        /// Private, so instances come only from Load or DefaulCollection.
        /// </summary>
        private PlatformCollection()
        {
        }

        /// <summary>
        /// A single file in the machine-wide folder, shared by every user on the machine.
        /// </summary>
        private static readonly string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PlatformCollection.xml");

        public static PlatformCollection Load()
        {
            // DefaulCollection builds a new instance on every access, so changes made to the
            // loaded collection never leak into later defaults.
            var platformCollection = DefaulCollection;

            if (File.Exists(FilePath))
            {
                try
                {
                    string content = File.ReadAllText(FilePath);
                    List<Platform> platfoms = XmlUtility.XmlStr2Obj<List<Platform>>(content);
                    foreach (Platform platfom in platfoms)
                    {
                        // Contains matches on ID or name, so a saved entry that collides with a
                        // built-in or an earlier file entry is dropped without notice. For
                        // example, a saved "Linux" with ID 20 is skipped because its name matches
                        // built-in ID 2.
                        if (!platformCollection._platforms.Contains(platfom))
                        {
                            // Editable is not stored in the XML, so it is set here to mark the
                            // entry as user-defined and make Save write it back.
                            platfom.Editable = true;
                            platformCollection._platforms.Add(platfom);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Entries merged before the failure stay in the collection. If deserialization
                    // itself fails, only the defaults are returned.
                    Trace.TraceError(
                        "An unhandled exception occured while loading SupportedPlatforms :\r\n{0}", e.Message);
                }
            }
            return platformCollection;
        }

        public static PlatformCollection DefaulCollection
        {
            get
            {
                // The collection initializer calls Add, which throws on a repeated ID or name, so
                // every built-in entry must have a unique ID and name. Editable is false on each
                // one, so Save never writes them; IDs 1, 2, 3 and 11 are flagged as syslog.
                return new PlatformCollection
                {
                    new Platform("Microsoft Windows", 1, false, true, "Microsoft Windows"),
                    new Platform("Linux", 2, false, true, "Linux"),
                    new Platform("Unix", 3, false, true, "Unix"),
                    new Platform("SQL Server", 4, false, false, "Microsoft SQL Server"),
                    new Platform("NetApp Data ONTAP", 5, false, false, "NetApp Data ONTAP"),
                    new Platform("Dell/EMC Celerra", 6, false, false, "Dell/EMC Celerra"),
                    new Platform("Cisco", 7, false, false, "Cisco"),
                    new Platform("HP StorageWorks", 8, false, false, "HP StorageWorks"),
                    new Platform("Exchange Server", 9, false, false, "Microsoft Exchange Server"),
                    new Platform("SharePoint Server", 10, false, false, "Microsoft SharePoint Server"),
                    new Platform("IBM System p", 11, false, true, "Unix")
                };
            }
        }

        public void Save()
        {
            try
            {
                // Built-ins are rebuilt on every Load, so only editable entries need to be
                // persisted.
                var editedPlatform = _platforms.FindAll(delegate(Platform p) { return p.Editable; });
                var content = XmlUtility.Obj2XmlStr(editedPlatform);
                XmlUtility.WriteToFile(content, FilePath);
            }
            catch (Exception e)
            {
                // The error is only traced, so the caller cannot tell whether the file was
                // written.
                Trace.TraceError("An exception occurred while saving repository. Exception detail: {0}", e.Message);
            }
        }

        public void SortById()
        {
            // List.Sort is not stable, so entries that compare equal may change their relative
            // order.
            _platforms.Sort(Platform.CompareByID);
        }

        public void SortByName()
        {
            _platforms.Sort(Platform.CompareByName);
        }

        public Platform this[int ID]
        {
            get
            {
                // Linear scan that returns the first entry with this ID.
                foreach (var platform in _platforms)
                {
                    if (platform.ID == ID)
                        return platform;
                }
                throw new ArgumentOutOfRangeException(string.Format("The platform with ID={0} does not exist", ID.ToString()));
            }
        }

        public Platform this[string name]
        {
            get
            {
                // String equality here is ordinal and case-sensitive, so "linux" does not find
                // "Linux".
                foreach (var platform in _platforms)
                {
                    if (platform.Name == name)
                        return platform;
                }
                throw new ArgumentOutOfRangeException(string.Format("The platform with name='{0}' does not exist", name.ToString()));
            }
        }

        #region ICollection<Platform> Members

        public void Add(Platform item)
        {
            // Throws a plain Exception rather than ignoring the item when its ID or name already
            // exists.
            if (!Contains(item))
            {
                _platforms.Add(item);
            }
            else
            {
                throw new Exception("A platform with the same ID or name already exists.");
            }
        }

        public void Clear()
        {
            _platforms.Clear();
        }

        public bool Contains(Platform item)
        {
            foreach (var platform in _platforms)
            {
                // Matching on either field is enough. A null item throws NullReferenceException
                // once the list is non-empty.
                if (platform.ID == item.ID || platform.Name == item.Name)
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(Platform[] array, int arrayIndex)
        {
            _platforms.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _platforms.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(Platform item)
        {
            // List.Remove uses IEquatable<Platform>.Equals, so this removes the first entry with
            // the same ID even if the name differs.
            return _platforms.Remove(item);
        }

        #endregion

        #region IEnumerable<Platform> Members

        public IEnumerator<Platform> GetEnumerator()
        {
            return _platforms.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _platforms.GetEnumerator();
        }

        #endregion
    }
}
