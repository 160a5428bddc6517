using System.Collections.Concurrent;
using System.Diagnostics;

namespace PrilaVik.Mobile.Utils
{
    /// <summary>
    /// Times the span between Start and Stop calls made with the same label and logs it. Starting a
    /// label again restarts its clock; a Stop without a Start does nothing.
    /// </summary>
    public static class Profiler
    {
        private static readonly ConcurrentDictionary<string, Stopwatch> stopwatches = new ConcurrentDictionary<string, Stopwatch>();

        public static void Start(string label)
        {
            stopwatches[label] = Stopwatch.StartNew();
        }

        public static void Stop(string label)
        {
            if (stopwatches.TryRemove(label, out Stopwatch stopwatch))
            {
                Logger.Logger.LogDebug("{0} took {1} ms", label, stopwatch.ElapsedMilliseconds);
            }
        }
    }
}
