using System;
using System.Diagnostics;

namespace ELMLib
{
    /// <summary>
    /// Levelled trace of the event manager: a message goes to the trace listeners only when its
    /// level is at or below the detail level set in the registry ("TraceLevel", 0 by default, so
    /// only level-0 messages are written).
    /// </summary>
    public static class Tracer
    {
        static uint level;

        public static void InitFromRegistry()
        {
            level = Convert.ToUInt32(elm_lib.ReadValue(elm_lib.RegistryKey, "TraceLevel", 0));
        }

        public static void TraceInfo(uint messageLevel, string message)
        {
            if (messageLevel <= level)
                Trace.TraceInformation(message);
        }

        public static void TraceWarning(uint messageLevel, string message)
        {
            if (messageLevel <= level)
                Trace.TraceWarning(message);
        }

        public static void TraceError(uint messageLevel, string message)
        {
            if (messageLevel <= level)
                Trace.TraceError(message);
        }
    }
}
