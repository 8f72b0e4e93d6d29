/*
 * Creates any missing configuration text files beside the running program, writing each one from
 * the embedded resource of the same name. The program folder is worked out once from the assembly
 * location, and then each requested name is checked in turn. A file that already exists is left
 * untouched, so edits to it survive. New files are written as UTF-16 (Encoding.Unicode).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
namespace ADInactUserTracker
{
    public static class CheckFilesClass
    {
        public static void CheckUsingFiles(string[] namefiles)
        {
            // GetEntryAssembly can return null, for example when the code is loaded from unmanaged
            // code, so the calling assembly is used instead.
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            String strpath = "";

            // Cutting the module name off the full location leaves the folder with its trailing
            // separator: "C:\app\tool.exe" minus "tool.exe" gives "C:\app\". If the location does
            // not end with that name, strpath stays empty and the files are resolved against the
            // current directory.
            if (assembly.Location.EndsWith(assembly.ManifestModule.Name))
            {
                int iend = assembly.Location.LastIndexOf(assembly.ManifestModule.Name);
                strpath = assembly.Location.Remove(iend, assembly.ManifestModule.Name.Length);
            }
            // An empty array creates nothing.
            if (namefiles.Length != 0)
            {
                foreach (string namefile in namefiles)
                {
                    // Only these three names have a matching resource, and any other name is
                    // skipped without notice.
                    switch (namefile)
                    {
                        case "filter.txt":
                            {
                                String filepath = strpath + namefile;
                                if (!File.Exists(filepath))
                                {
                                    StreamWriter sw = new StreamWriter(filepath, false, Encoding.Unicode);
                                    sw.Write(Properties.Resources.filter);
                                    sw.Close();
                                }
                                break;
                            }
                        case "omitdclist.txt":
                            {
                                String filepath = strpath + namefile;
                                if (!File.Exists(filepath))
                                {
                                    StreamWriter sw = new StreamWriter(filepath, false, Encoding.Unicode);
                                    sw.Write(Properties.Resources.omitdclist);
                                    sw.Close();
                                }
                                break;
                            }
                        case "omitoulist.txt":
                            {
                                String filepath = strpath + namefile;
                                if (!File.Exists(filepath))
                                {
                                    StreamWriter sw = new StreamWriter(filepath, false, Encoding.Unicode);
                                    sw.Write(Properties.Resources.omitoulist);
                                    sw.Close();
                                }
                                break;
                            }
                    }
                }
            }
        }
    }
}
