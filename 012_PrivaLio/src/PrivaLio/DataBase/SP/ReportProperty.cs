/*
 * Immutable name with a from and a to value, compared by value. The constructor turns nulls into
 * empty strings, so Equals, GetHashCode and ToString never meet a null field.
 */
namespace PrivaLio.DataBase.SP
{
    public class ReportProperty
    {
        private readonly string _name;
        private readonly string _from;
        private readonly string _to;

        public ReportProperty(string name, string from, string to)
        {
            _name = name ?? string.Empty;
            _from = from ?? string.Empty;
            _to = to ?? string.Empty;
        }

        public string From { get { return _from; } }
        public string To { get { return _to; } }
        public string DisplayName { get { return _name; } }

        public override string ToString()
        {
            // For example, name Size with from 1 and to 2 gives "Size:1 -> 2".
            return DisplayName + ':' + From + " -> " + To;
        }

        public override bool Equals(object obj)
        {
            var prop = obj as ReportProperty;
            if (prop == null)
                return false;

            return DisplayName == prop.DisplayName && From == prop.From && To == prop.To;
        }

        public override int GetHashCode()
        {
            // XOR gives equal objects equal hashes; swapping From and To also gives the same hash,
            // while Equals still tells those two apart.
            return DisplayName.GetHashCode() ^ From.GetHashCode() ^ To.GetHashCode();
        }
    }
}
