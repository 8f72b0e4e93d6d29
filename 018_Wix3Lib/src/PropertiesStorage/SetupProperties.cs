using System;
using System.Collections.Generic;

namespace Wix3Lib.PropertiesStorage
{
    /// <summary>
    /// The installer properties kept between runs, by name.
    /// </summary>
    [Serializable]
    public class SetupProperties
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public Dictionary<string, string> Values
        {
            get { return m_values; }
        }
    }
}
