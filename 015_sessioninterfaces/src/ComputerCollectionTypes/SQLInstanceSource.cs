using System;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public partial class SQLInstanceSource : NameSource
    {
        private static string _hint = @"e.g. <Computer Name>\<SQL Instance Name>";

        /// <summary>
        /// Validates the properties of the object
        /// </summary>
        /// <param name="str">If the selection is not valid, describes the issue</param>
        /// <returns>True if valid</returns>
        public override bool Validate(out string str)
        {
            // The only check is that Name is non-empty. The format shown in the hint is not
            // enforced.
            str = !string.IsNullOrEmpty(Name) ? string.Empty : "Select at least one SQL instance to audit";
            return !string.IsNullOrEmpty(Name);
        }

        public override object Clone()
        {
            // Only Name is carried over to the copy.
            return new SQLInstanceSource(Name);
        }

        public override string Hint
        {
            get { return _hint; }
        }

        public override string SourceTypeName
        {
            get { return string.Empty; }
        }
    }
}
