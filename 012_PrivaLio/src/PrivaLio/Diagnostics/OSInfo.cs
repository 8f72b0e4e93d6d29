using System;

namespace PrivaLio.Diagnostics
{
    /// <summary>
    /// Name of the running Windows version ("Windows XP", "Windows Vista", "Windows 7", ...), from
    /// its version number; empty where the system is not Windows or the version is not known.
    /// </summary>
    public static class OSInfo
    {
        public static string Name
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                if (os.Platform != PlatformID.Win32NT)
                    return string.Empty;
                Version v = os.Version;
                switch (v.Major * 10 + v.Minor)
                {
                    case 50: return "Windows 2000";
                    case 51: return "Windows XP";
                    case 52: return "Windows Server 2003";
                    case 60: return "Windows Vista";
                    case 61: return "Windows 7";
                    case 62: return "Windows 8";
                    case 63: return "Windows 8.1";
                    case 100: return "Windows 10";
                    default: return string.Empty;
                }
            }
        }
    }
}
