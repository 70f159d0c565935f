/*
 * A static facade: each member forwards to one shared ConcreteLogger, with one method per level
 * and PushMethod and PopMethod writing Debug entries for method entry and exit.
 */
using System;
using System.Data;
using TortaliaSoftware.NetLoggingLibrary.Targets;

namespace TortaliaSoftware.NetLoggingLibrary
{
    /// <summary>
    /// The static front of the logger: every call goes to ConcreteLogger.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Created with the Log type, which starts the logger's writer thread and adds the default
        /// Log.txt target before the first call.
        /// </summary>
        public static ConcreteLogger ConcreteLogger { get; } = new ConcreteLogger();

        public static string UserName
        {
            get { return ConcreteLogger.UserName; }
            set { ConcreteLogger.UserName = value; }
        }

        public static string LicenseKey
        {
            get { return ConcreteLogger.LicenseKey; }
            set { ConcreteLogger.LicenseKey = value; }
        }

        /// <summary>
        /// A Config set here is replaced by the next Write that finds Log.config with a write time
        /// not yet loaded.
        /// </summary>
        public static Configuration Config
        {
            get { return ConcreteLogger.Config; }
            set { ConcreteLogger.Config = value; }
        }

        /// <summary>
        /// Read-only here; holds the last error swallowed by the logger, if any.
        /// </summary>
        public static Exception LoggingException
        {
            get { return ConcreteLogger.LoggingException; }
        }

        public static void Debug(string message) { ConcreteLogger.Write(LoggingLevel.Debug, message); }
        public static void Info(string message) { ConcreteLogger.Write(LoggingLevel.Info, message); }
        public static void Warn(string message) { ConcreteLogger.Write(LoggingLevel.Warn, message); }
        public static void Error(string message) { ConcreteLogger.Write(LoggingLevel.Error, message); }
        /// <summary>
        /// Fatal passes every level filter, so it is written whatever the configuration says.
        /// </summary>
        public static void Fatal(string message) { ConcreteLogger.Write(LoggingLevel.Fatal, message); }

        public static bool Flush(int milliseconds) { return ConcreteLogger.Flush(milliseconds); }
        public static BaseTarget GetTargetByName(string name) { return ConcreteLogger.GetTargetByName(name); }
        public static void ClearLog() { ConcreteLogger.ClearLog(); }
        public static void EmailLogFile(EmailParameters parameters) { ConcreteLogger.EmailLogFile(parameters); }

        /// <summary>
        /// Both trace entries are Debug, so IsDebugEnabled set to false drops them.
        /// </summary>
        public static void PushMethod(string className, string methodName)
        {
            ConcreteLogger.Write(LoggingLevel.Debug, "Entering " + className + "." + methodName);
        }

        public static void PopMethod(string className, string methodName)
        {
            ConcreteLogger.Write(LoggingLevel.Debug, "Leaving " + className + "." + methodName);
        }

        public static void LogException(Exception exception) { ConcreteLogger.LogException(exception); }
        public static void LogDataTable(LoggingLevel level, DataTable table, int maxRows) { ConcreteLogger.LogDataTable(level, table, maxRows); }
        public static void LogDataView(LoggingLevel level, DataView view, int maxRows) { ConcreteLogger.LogDataView(level, view, maxRows); }
        public static void LogObject(LoggingLevel level, object value) { ConcreteLogger.LogObject(level, value); }
    }
}
