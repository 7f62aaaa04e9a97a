/*
 * Routes library log messages, tagged with a severity, to one host-supplied callback, and drops
 * them when none is set. Each internal helper maps to a LogType and funnels through ShowLog.
 */
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 日志类
    /// </summary>
    public class Log
    {
        public delegate void LogCallback(LogType logType, string log);

        public enum LogType
        {
            Log,
            LogWarning,
            LogError
        }

        /// <summary>
        /// Static and shared by every caller; assigning it replaces any earlier handler, and
        /// setting it to null silences logging.
        /// </summary>
        public static LogCallback Callback { get; set; }

        internal static void LogInfo(string log)
        {
            ShowLog(LogType.Log, log);
        }

        internal static void LogWarning(string log)
        {
            ShowLog(LogType.LogWarning, log);
        }

        internal static void LogError(string log)
        {
            ShowLog(LogType.LogError, log);
        }

        internal static void LogError(System.Exception ex)
        {
			// Message and stack trace are joined with a newline into one string, so the callback
			// never receives the exception object itself.
			ShowLog(LogType.LogError, string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
        }

        internal static void ShowLog(LogType logType, string log)
        {
            if (Callback != null)
            {
                Callback(logType, log);
            }
        }
    }
}
