using System.Collections.Generic;
using ELMLib;

namespace EventManager
{
    /// <summary>
    /// Reads the profile switch of the program's command line, as the scheduled task gives it:
    /// "-profile=NAME" (NAME may be quoted; it is the encoded profile name).
    /// </summary>
    public static class CmdLineParser
    {
        public const string ProfileSwitch = "-profile=";

        /// <summary>
        /// Sets ti.Profile from the first argument holding the profile switch and returns true;
        /// false, with ti unchanged, when no argument holds it or its name is empty.
        /// </summary>
        public static bool ParseParams(IEnumerable<string> arrParams, TaskInfo ti)
        {
            foreach (string param in arrParams)
            {
                int start = param.IndexOf(ProfileSwitch);
                if (start < 0)
                    continue;
                string profile = param.Substring(start + ProfileSwitch.Length).Trim().Trim('"');
                if (profile.Length == 0)
                    return false;
                ti.Profile = profile;
                return true;
            }
            return false;
        }

        /// <summary>The same for a whole command line, split on spaces.</summary>
        public static bool ParseParams(string strParams, TaskInfo ti)
        {
            return ParseParams(strParams.Split(' '), ti);
        }
    }
}
