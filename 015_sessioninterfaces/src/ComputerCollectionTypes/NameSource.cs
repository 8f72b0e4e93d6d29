using System;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// A source given by one name typed by the user.
    /// </summary>
    [Serializable]
    public abstract class NameSource : SharedObjectSource
    {
        private string _name = string.Empty;

        protected NameSource()
        {
        }

        protected NameSource(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Example of the expected input, shown under the name box.
        /// </summary>
        public abstract string Hint { get; }

        public override string ToString()
        {
            return _name;
        }

        public override bool Equals(object other)
        {
            if (other != null && other.GetType() == GetType())
                return string.Equals(Name, ((NameSource)other).Name, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? string.Empty);
        }
    }
}
