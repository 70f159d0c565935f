/*
 * Holds the logger's settings and the data it passes around: the level enum, the XML-serializable
 * Configuration with its targets, generic XML save and load helpers, mail settings and the queued
 * entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TortaliaSoftware.NetLoggingLibrary.Targets;

namespace TortaliaSoftware.NetLoggingLibrary
{
    /// <summary>
    /// Order matters: ConcreteLogger treats every level from Error upward as an error, which covers
    /// Error and Fatal.
    /// </summary>
    public enum LoggingLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    /// <summary>
    /// What the logger writes and where. DefaultMessageFormat takes the placeholders {date},
    /// {level}, {user} and {message}; DefaultMaxLogEntries is how many entries a target keeps.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// All four levels start enabled; Fatal has no switch and is written regardless.
        /// </summary>
        public bool IsDebugEnabled { get; set; } = true;
        public bool IsInfoEnabled { get; set; } = true;
        public bool IsWarnEnabled { get; set; } = true;
        public bool IsErrorEnabled { get; set; } = true;
        public bool AutoIncreaseLevel { get; set; }
        public string DefaultMessageFormat { get; set; } = "{date} {level} {user} {message}";
        public string DefaultDateFormat { get; set; } = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Passed to each target's Write with every batch; how it is enforced is up to the target.
        /// </summary>
        public int DefaultMaxLogEntries { get; set; } = 5000;
        public List<BaseTarget> Targets { get; set; } = new List<BaseTarget>();
    }

    public static class ConfigurationLogic
    {
        /// <summary>
        /// File.Create replaces an existing file, so saving overwrites the previous configuration.
        /// </summary>
        public static void SerializeToXml<T>(T configuration, string path)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, configuration);
            }
        }

        /// <summary>
        /// FileShare.Read lets other readers open the file at the same time.
        /// </summary>
        public static T DeserializeFromXml<T>(string path)
        {
            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// EmailLogFile sends credentials only when UserName is non-empty; FromEmail and ToEmail go
    /// straight to MailMessage.
    /// </summary>
    public class EmailParameters
    {
        public string FromEmail { get; set; }
        public string ToEmail { get; set; }
        public string Body { get; set; }
        public string SmtpServer { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// One entry as the targets get it; Text is the entry in the configured message format.
    /// </summary>
    public class LogEntry
    {
        public DateTime Date { get; set; }
        public LoggingLevel Level { get; set; }
        public string UserName { get; set; }
        public string Message { get; set; }
        public string FormattedDate { get; set; }
        public string Text { get; set; }
    }
}
