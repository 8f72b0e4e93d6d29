using System;
using System.Collections.Generic;
using sessioninterfaces.ADWatcher;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// Computers of an organizational unit, given by its distinguished name.
    /// </summary>
    [Serializable]
    public class OUSource : ADSource
    {
        public OUSource()
        {
        }

        public OUSource(string name, ComputerType type)
        {
            Name = name;
            ComputerType = type;
        }

        public override string ToStringEx()
        {
            string computerType = ComputerTypeHelper.GetString(ComputerType);
            return string.Format("Computers of {0}{1}", Name, string.IsNullOrEmpty(computerType) ? string.Empty : string.Format(" ({0})", computerType));
        }

        public override string SourceTypeName
        {
            get { return "OU"; }
        }

        public override object Clone()
        {
            return new OUSource(Name, ComputerType);
        }

        public override List<string> GetComputers()
        {
            return ADWatcherUtils2.GetComputers(Name, ComputerType);
        }
    }

    /// <summary>
    /// Computers listed in a text file, one a line.
    /// </summary>
    [Serializable]
    public class FilePathSource : SharedObjectSource
    {
        private string _path = string.Empty;

        public FilePathSource()
        {
        }

        public FilePathSource(string path)
        {
            _path = path;
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public override string SourceTypeName
        {
            get { return string.Empty; }
        }

        public override object Clone()
        {
            return new FilePathSource(_path);
        }

        public override string ToString()
        {
            return _path;
        }

        public override bool Equals(object other)
        {
            if (other != null && other.GetType() == GetType())
                return string.Equals(_path, ((FilePathSource)other).Path, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(_path ?? string.Empty);
        }
    }

    [Serializable]
    public class NetAppFileServerSource : WindowsFileServerSource
    {
        public override string SourceTypeName
        {
            get { return string.Empty; }
        }
    }
}
