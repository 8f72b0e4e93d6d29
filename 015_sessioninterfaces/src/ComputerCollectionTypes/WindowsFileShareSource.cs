/*
 * Names a single share to audit by the full UNC path held in Name. The path is valid when it
 * starts with a double backslash, and two instances are equal when their type matches exactly and
 * their Name strings match case-sensitively.
 */
using System;
using PrivaLio;


namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public partial class WindowsFileShareSource : NameSource
    {
        private static string _hint = "e.g. \\\\<Computer Name>\\<Share Name>";

        /// <summary>
        /// Validates the properties of the object
        /// </summary>
        /// <param name="str">If the selection is not valid, describes the issue</param>
        /// <returns>True if valid</returns>
        public override bool Validate(out string str)
        {
            str = string.Empty;

            // Only the prefix is checked: "\\srv\docs" passes, while "srv\docs" or an empty name
            // fails.
            if (string.IsNullOrEmpty(Name) || !Name.StartsWith(@"\\"))
            {
                str = "Share path is incorrect";
                return false;
            }

            return true;
        }

        public override object Clone()
        {
            // The clone is rebuilt from Name alone, so no other state is carried over.
            return new WindowsFileShareSource(Name);
        }

        public override string Hint
        {
            get { return _hint; }
        }

        public override string SourceTypeName
        {
            get { return string.Empty; }
        }

        public override bool Equals(object other)
        {
            if ((other != null) && (other.GetType() == GetType()))
                return string.Equals(Name, ((WindowsFileShareSource)other).Name);
            return false;

        }
    }
}
