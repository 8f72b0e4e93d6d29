/*
 * Base for sources identified by a name and a ComputerType flag set, which subclasses turn into a
 * list of computers.
 */
using System;
using System.Collections.Generic;
using PrivaLio;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public abstract class ADSource : SharedObjectSource
    {
        string _name;
        ComputerType _type;
        public abstract System.Collections.Generic.List<string> GetComputers();
        public string Name { get { return _name; } set { _name = value; } }
        public ComputerType ComputerType { get { return _type; } set { _type = value; } }

        public override string ToString()
        {
            return _name;
        }

        public override bool Equals(object other)
        {
            // Requires the exact same runtime type, so a domain source and a site source with the
            // same name and type are not equal; names compare ignoring case.
            if (other != null && other.GetType() == GetType())
            {
                ADSource isource = (ADSource)other;
                return string.Equals(Name, isource.Name, System.StringComparison.OrdinalIgnoreCase)
                    && ComputerType == isource.ComputerType;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashes the name case-insensitively, the same way Equals compares it, so equal
            // sources get equal hashes; a null Name makes StringComparer throw here.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name) ^ (int)_type;
        }
    }
}
