using System;
using System.Diagnostics;

namespace Common
{
    /// <summary>
    /// Writes the program's log lines to the trace output.
    /// </summary>
    public static class Logger
    {
        #region Methods (1)

        /// <summary>
        /// Writes the message with a time stamp to the trace output.
        /// </summary>
        public static void Log(string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message);
        }

        #endregion Methods
    }
}
