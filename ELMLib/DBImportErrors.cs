using System;
using System.Collections.Generic;
using System.IO;
using PrivaLio;

namespace ELMLib
{
    public class DBImportError
    {
        public string Message = string.Empty;
        public int OccuredCount;
    }

    /// <summary>
    /// The errors of a profile's deferred database imports, kept as "&lt;profile&gt;.errors.xml" in
    /// the profile's import folder. Dispose writes the list back, so errors a reader clears are gone.
    /// </summary>
    public class DBImportErrors : IDisposable
    {
        readonly string file;

        public List<DBImportError> Errors = new List<DBImportError>();

        public DBImportErrors(string profile, string importFolder)
        {
            file = Path.Combine(importFolder, profile + ".errors.xml");
            if (File.Exists(file))
                Errors = XmlUtility.XmlStr2Obj<List<DBImportError>>(XmlUtility.ReadFromFile(file));
        }

        public void Dispose()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            XmlUtility.WriteToFile(XmlUtility.Obj2XmlStr(Errors), file);
        }
    }
}
