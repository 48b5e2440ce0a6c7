/*
 * Times named operations for debug logging. StartLocalRecording returns a LocalRecording whose
 * stopwatch starts when it is constructed. Stop halts the stopwatch and logs the name, the elapsed
 * milliseconds and an optional message, for example "Sync took 120 milliseconds: 3 channels".
 */
using System.Diagnostics;

namespace Lanveria.Mobile.Mothership.Infrastructure.Logging
{
    public static class Metrics
    {
        public static LocalRecording StartLocalRecording(string name)
        {
            return new LocalRecording(name);
        }

        public class LocalRecording
        {
            private readonly string _name;
            private readonly Stopwatch _stopwatch;

            public LocalRecording(string name)
            {
                _name = name;
                _stopwatch = Stopwatch.StartNew();
            }

            public void Stop(string message = null)
            {
                // Calling Stop a second time logs the same elapsed time again.
                _stopwatch.Stop();
                LogManager.Debug($"{_name} took {_stopwatch.ElapsedMilliseconds} milliseconds" + (message != null ? $": {message}" : ""));
            }
        }
    }
}
