/*
 * Reports whether Windows is version 5.1 or older; for example 5.1 gives true, while 5.2 and 6.1
 * give false.
 */
using System;

namespace Wix3Lib
{
    public static class OSTypeDetector
    {
        public static bool IsNotGreaterXP()
        {
            Version version = Environment.OSVersion.Version;

            if (5 > version.Major)
                return true;

            if (5 == version.Major && 2 > version.Minor)
                return true;

            return false;
        }
    }
}
