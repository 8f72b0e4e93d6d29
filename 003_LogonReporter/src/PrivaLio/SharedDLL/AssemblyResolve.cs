using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PrivaLio.SharedDLL
{
    /// <summary>
    /// Utility class for common assembly resolving
    /// </summary>
	static internal class AssemblyResolve
	{
        // Root directory for EllaVan Common installation under Program Files
        static string m_commonDir = String.Empty;

        /// <summary>
        /// Path to EllaVan Common installation folder
        /// </summary>
        static internal string CommonDir
        {
            get
            {
                // The path is computed once and cached; an empty cache means it has not been built
                // yet.
                if (String.IsNullOrEmpty(m_commonDir))
                {
                    // get folder during first get
                    string systemDir = (8 == IntPtr.Size ? // get OS bit type
                        Environment.GetEnvironmentVariable("CommonProgramFiles(x86)") :
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
					// Concatenate this dir with path to EllaVan components
                    m_commonDir = Path.Combine(systemDir, @"EllaVan\Management Console");
                }
                return m_commonDir;
            }
        }
        // list of already loaded assemblies
        static List<Assembly> sharedAssmb = new List<Assembly>();
		// attempt to load component from common dir
        internal static Assembly CommonDirLoad(object sender, ResolveEventArgs args)
        {
            // A resolve request carries the full display name, so only the text before the first
            // comma is used as the file name.
            int index = args.Name.IndexOf(',');
            string assemblyName = args.Name;
            if (index != -1)
            {
                assemblyName = args.Name.Substring(0, index);
            }
			// Null tells the runtime this handler could not supply the assembly, so any load
			// failure is swallowed and null returned.
			Assembly resAssembly = null;
            try
			{
				resAssembly = Assembly.LoadFrom(Path.Combine(CommonDir, String.Format("{0}.dll", assemblyName)));
			}
			catch
			{
			}
            return resAssembly;
        }
	}
}
