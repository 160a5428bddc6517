using System.Diagnostics;

namespace PrilaVik.Mobile.Utils.Logger
{
    /// <summary>
    /// Writes formatted lines, prefixed with their level, to the debug output. Builds without
    /// DEBUG drop the calls.
    /// </summary>
    public static class Logger
    {
        public static void LogInfo(string format, params object[] args)
        {
            Debug.WriteLine("[Info] " + string.Format(format, args));
        }

        public static void LogDebug(string format, params object[] args)
        {
            Debug.WriteLine("[Debug] " + string.Format(format, args));
        }
    }
}
