/*
 * Exposes PrivaLio.Updater from privalio.dll through the IUpdater interface. lorveraLibAssembly
 * loads the library once, and each Updater creates its own instance from it. Every method and
 * property looks up the same-named member on that instance's runtime type at each call. It invokes
 * that member and casts the result to the interface's type.
 */
using System;
using System.Reflection;
using System.IO;

namespace belraLio
{
    /// <summary>
    /// Loads privalio.dll once per process, on first use, from the executable's folder.
    /// </summary>
    static class lorveraLibAssembly
    {
        static Assembly m_asm;
        
        /// <summary>
        /// The static constructor runs once, before the first use of Asm. If loading throws, that
        /// access and each later one in the process fail with a TypeInitializationException.
        /// </summary>
        static lorveraLibAssembly()
        {
            m_asm = Assembly.LoadFile(Directory.GetParent(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\privalio.dll");
        }

        public static Assembly Asm
        {
            get
            {
                return m_asm;
            }
        }

    }

    /// <summary>
    /// Forwards every member by reflection to a PrivaLio.Updater instance; a member missing from
    /// the library gives a null MethodInfo or PropertyInfo and throws at the call.
    /// </summary>
    public class Updater : IUpdater
    {
        object m_Updater;
        Type m_tUpdater;

        public Updater()
        {
            m_Updater = lorveraLibAssembly.Asm.CreateInstance("PrivaLio.Updater");
            m_tUpdater = m_Updater.GetType();
        }

        public string CheckUpdates(string product_code, string current_version, bool show_GUI, bool bShow_Err, string title)
        {
            // GetMethod by name alone throws AmbiguousMatchException when the type has several
            // overloads of that name. Exceptions thrown inside an invoked method arrive wrapped in
            // TargetInvocationException.
            MethodInfo v = m_tUpdater.GetMethod("CheckUpdates");
            return (string)v.Invoke(m_Updater, new object[] { product_code, current_version, show_GUI, bShow_Err, title });
        }

        public string EditUpdateSettings(string product_code, string current_version,string title)
        {
            MethodInfo v = m_tUpdater.GetMethod("EditUpdateSettings");
            return (string)v.Invoke(m_Updater, new object[] { product_code, current_version, title });
        }

        public string Url   
        {
            get
            {
                return (string)m_tUpdater.GetProperty("Url").GetValue(m_Updater, null);
            }
        }

        public string Date
        {
            get
            {
                return (string)m_tUpdater.GetProperty("Date").GetValue(m_Updater, null);
            }
        }

        public string Version
        {
            get
            {
                return (string)m_tUpdater.GetProperty("Version").GetValue(m_Updater, null);
            }
        }

        public object[] Comments
        {
            get
            {
                return (object[])m_tUpdater.GetProperty("Comments").GetValue(m_Updater, null);
            }
        }

        public string UpgrateNotes
        {
            get
            {
                return (string)m_tUpdater.GetProperty("UpgrateNotes").GetValue(m_Updater, null);
            }
        }

        public string GetUpdateInfo(string product_code, string current_version)
        {
            // The parameter types select the (string, string) overload, so this lookup works even
            // if other GetUpdateInfo overloads exist.
            MethodInfo v = m_tUpdater.GetMethod("GetUpdateInfo", new Type[]{ typeof(string), typeof(string) } );
            return (string)v.Invoke(m_Updater, new object[] { product_code, current_version });
        }

        public bool IsUpdateOn(string product_code)
        {
            MethodInfo v = m_tUpdater.GetMethod("IsUpdateOn");
            // The boxed result is unboxed to bool, so a null return throws.
            return (bool)v.Invoke(m_Updater, new object[] { product_code });
        }

        public void SetCheckUpdate(string code, bool check)
        {
            MethodInfo v = m_tUpdater.GetMethod("SetCheckUpdate");
            v.Invoke(m_Updater, new object[] { code, check });
        }
    }
}
