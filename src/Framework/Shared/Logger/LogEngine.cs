/*
 * Writes each event as one trace line through the single Instance, categorized by source.
 */
using System;
using System.Diagnostics;

namespace Quest.Shared.Logger
{
    /// <summary>
    /// Writes events to the trace listeners.
    /// </summary>
    public sealed class LogEngine
    {
        public static readonly LogEngine Instance = new LogEngine();

        private LogEngine()
        {
        }

        public void WriteEvent(string source, EventLogEntryType type, string message, Exception exception = null)
        {
            // Error, "Db", "lost" gives "Error: Db: lost"; an exception is appended unseparated.
            Trace.WriteLine(string.Format("{0}: {1}: {2}{3}", type, source, message, exception), source);
        }
    }
}
