using System;

namespace sessioninterfaces
{
    /// <summary>
    /// One item that counts against the licence, such as a scanned server.
    /// </summary>
    [Serializable]
    public class LicensedItem
    {
        private string _name;
        private string _type;

        public LicensedItem()
        {
        }

        public LicensedItem(string name, string type)
        {
            _name = name;
            _type = type;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
