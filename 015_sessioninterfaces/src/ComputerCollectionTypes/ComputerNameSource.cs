/*
 * Names a single computer as a source. Validate rejects only a null or empty name, Clone copies
 * the name, the hint is a fixed string, and the type label comes from a resource lookup.
 */
using System;
using PrivaLio;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public partial class ComputerNameSource : NameSource
    {
        static char[] InvalidComputerNameChars = new char[] { '`', '~', '!', '@', '#', '$', '^', '&', '*', '(', ')', '=', '+', '[', ']', '{', '}', '\\', '|', ';', ':', '\'', '\"', ',', '<', '>', '/', '?' };
        static string _hint = "a@v%7JqQqUyy@QH%qYq - QyQl`8Q` Q@a.CU1 O,`QQQ{s`zQQ1 Q@a#9U0 Q@f3YUQU";
        public override bool Validate(out string str)
        {
            // str stays empty on success, so callers need to show it only when false is returned.
            str = string.Empty;
            if (string.IsNullOrEmpty(Name))
            {
                str = "The computer name should not be empty.";
                return false;
            }

            return true;
        }
        public override object Clone()
        {
            return new ComputerNameSource(Name);
        }
        public override string Hint
        {
            get
            {
                return _hint;
            }
        }

        public override string SourceTypeName
        {
            get
            {
                return Resources.Strings.ComputerNameSourceType();
            }
        }
    }
}
