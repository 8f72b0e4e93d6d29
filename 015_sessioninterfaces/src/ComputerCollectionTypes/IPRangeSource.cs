using System;
using System.Collections.Generic;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// An IPv4 address; UInt holds it with the first byte highest, so addresses order as numbers.
    /// </summary>
    [Serializable]
    public class IP
    {
        private uint _value;

        public IP()
        {
        }

        public IP(uint value)
        {
            _value = value;
        }

        public IP(byte[] bytes)
        {
            _value = ((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3];
        }

        public uint UInt
        {
            get { return _value; }
            set { _value = value; }
        }

        public byte[] ToBytes()
        {
            return new byte[] { (byte)(_value >> 24), (byte)(_value >> 16), (byte)(_value >> 8), (byte)_value };
        }

        public override string ToString()
        {
            byte[] b = ToBytes();
            return string.Format("{0}.{1}.{2}.{3}", b[0], b[1], b[2], b[3]);
        }
    }

    /// <summary>
    /// The addresses from StartIP to EndIP, both included.
    /// </summary>
    [Serializable]
    public class IPRange
    {
        private IP _start = new IP();
        private IP _end = new IP();

        public IPRange()
        {
        }

        public IPRange(byte[] start, byte[] end)
        {
            _start = new IP(start);
            _end = new IP(end);
        }

        public IP StartIP
        {
            get { return _start; }
            set { _start = value; }
        }

        public IP EndIP
        {
            get { return _end; }
            set { _end = value; }
        }

        public bool Contains(IP ip)
        {
            return ip.UInt >= _start.UInt && ip.UInt <= _end.UInt;
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}", _start, _end);
        }
    }

    /// <summary>
    /// Computers of an address range, less the ranges excluded from it.
    /// </summary>
    [Serializable]
    public class IPRangeSource : SharedObjectSource
    {
        private IPRange _include = new IPRange();
        private List<IPRange> _exclude = new List<IPRange>();

        public IPRangeSource()
        {
        }

        public IPRangeSource(IPRange includeRange, List<IPRange> excludeRanges)
        {
            _include = includeRange;
            _exclude = excludeRanges;
        }

        public IPRange IncludeRange
        {
            get { return _include; }
            set { _include = value; }
        }

        public List<IPRange> ExcludeRanges
        {
            get { return _exclude; }
            set { _exclude = value; }
        }

        public override string SourceTypeName
        {
            get { return string.Empty; }
        }

        public override object Clone()
        {
            return new IPRangeSource(_include, new List<IPRange>(_exclude));
        }

        public override string ToString()
        {
            return _include.ToString();
        }

        public override bool Validate(out string message)
        {
            message = string.Empty;
            if (_include.StartIP.UInt > _include.EndIP.UInt)
            {
                message = "The start address of the range must not be greater than its end address.";
                return false;
            }
            return true;
        }

        public override bool Equals(object other)
        {
            IPRangeSource o = other as IPRangeSource;
            return o != null && o._include.StartIP.UInt == _include.StartIP.UInt && o._include.EndIP.UInt == _include.EndIP.UInt;
        }

        public override int GetHashCode()
        {
            return (int)(_include.StartIP.UInt ^ _include.EndIP.UInt);
        }

        /// <summary>
        /// Every address of the include range that no exclude range holds, in order.
        /// </summary>
        public static IEnumerable<IP> GetAllAddresses(IPRangeSource source)
        {
            ulong end = source.IncludeRange.EndIP.UInt;
            for (ulong a = source.IncludeRange.StartIP.UInt; a <= end; a++)
            {
                IP ip = new IP((uint)a);
                if (source.ExcludeRanges == null || !source.ExcludeRanges.Exists(r => r.Contains(ip)))
                    yield return ip;
            }
        }
    }
}
