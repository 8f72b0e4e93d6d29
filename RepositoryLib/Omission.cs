using System;
using System.Collections.Generic;
using System.IO;

namespace RepositoryLib
{
    /// <summary>
    /// The collector errors and warnings to leave out of reports: a text file, one piece of text
    /// a line. No file means nothing is left out.
    /// </summary>
    public class Omission
    {
        private readonly List<string> texts = new List<string>();

        public Omission(string path)
        {
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    if (line.Trim().Length > 0)
                        texts.Add(line.Trim());
        }

        /// <summary>True when the text holds one of the lines, whatever the case.</summary>
        public bool IsOmitErrOrWarning(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (string t in texts)
                if (text.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            return false;
        }
    }
}
