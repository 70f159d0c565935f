/*
 * Turns log calls into formatted entries and writes them off the caller's thread. Write reloads
 * Log.config when its write time changes, filters by level, formats the text, counts the entry as
 * pending and queues it; the thread started by the constructor drains the queue in batches, hands
 * each batch to every target under _writeLock, then lowers the pending count and signals idle at
 * zero. Flush waits for that signal, and ClearLog and EmailLogFile call it before touching
 * targets. The Log... helpers build text from exceptions, data rows or public members and pass it
 * to Write.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Threading;
using TortaliaSoftware.NetLoggingLibrary.Targets;

namespace TortaliaSoftware.NetLoggingLibrary
{
    /// <summary>
    /// The logger behind Log. Entries are queued and written to every target by a background
    /// thread; a failure is kept in LoggingException and never reaches the caller.
    /// </summary>
    public class ConcreteLogger
    {
        private readonly ConcurrentQueue<LogEntry> _queue = new ConcurrentQueue<LogEntry>();
        /// <summary>
        /// Wakes the writer; several Sets before it wakes collapse into one wake, which is enough
        /// because the writer drains the whole queue each time.
        /// </summary>
        private readonly AutoResetEvent _queued = new AutoResetEvent(false);
        private readonly ManualResetEventSlim _idle = new ManualResetEventSlim(true);
        /// <summary>
        /// Keeps target writes, ClearLog and the log-file read in EmailLogFile from overlapping.
        /// </summary>
        private readonly object _writeLock = new object();
        private int _pending;
        /// <summary>
        /// Write time of the last Log.config read; starts at its default so the first existing file
        /// is loaded.
        /// </summary>
        private DateTime _configFileTime;

        public ConcreteLogger()
        {
            Config = new Configuration();
            Config.Targets.Add(new FileTarget("Log.txt"));
            // Background thread: it never ends on its own, and entries still queued when the
            // process exits are lost unless Flush ran.
            new Thread(WriteQueue) { IsBackground = true, Name = "Logger" }.Start();
        }

        public Configuration Config { get; set; }
        public string UserName { get; set; }
        public string LicenseKey { get; set; }
        public Exception LoggingException { get; set; }

        /// <summary>
        /// Log.config in the program folder, loaded before writing whenever it has changed.
        /// </summary>
        public static string ConfigFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.config"); }
        }

        public bool IsEnabled(LoggingLevel level)
        {
            switch (level)
            {
                case LoggingLevel.Debug: return Config.IsDebugEnabled;
                case LoggingLevel.Info: return Config.IsInfoEnabled;
                case LoggingLevel.Warn: return Config.IsWarnEnabled;
                case LoggingLevel.Error: return Config.IsErrorEnabled;
                default: return true;
            }
        }

        public void Write(LoggingLevel level, string message)
        {
            try
            {
                LoadConfigFileIfChanged();
                // Local copy, so a Config replaced by another thread meanwhile does not mix two
                // configurations in one entry.
                Configuration config = Config;
                // An Error or Fatal entry with AutoIncreaseLevel switches every level on in this
                // Config, where they stay until it is replaced, so later Debug entries pass.
                if (config.AutoIncreaseLevel && level >= LoggingLevel.Error)
                {
                    config.IsDebugEnabled = config.IsInfoEnabled = config.IsWarnEnabled = config.IsErrorEnabled = true;
                }
                if (!IsEnabled(level)) return;

                var entry = new LogEntry { Date = DateTime.Now, Level = level, UserName = UserName, Message = message };
                entry.FormattedDate = entry.Date.ToString(config.DefaultDateFormat);
                // {message} is replaced last, so placeholder text inside the message itself stays
                // literal; a null UserName removes {user}.
                entry.Text = config.DefaultMessageFormat.Replace("{date}", entry.FormattedDate)
                    .Replace("{level}", level.ToString().ToUpperInvariant()).Replace("{user}", UserName)
                    .Replace("{message}", message);

                // Pending is raised and idle reset before the entry is queued, so the writer
                // cannot subtract it first and Flush cannot report idle while it waits in the
                // queue.
                lock (_idle)
                {
                    _pending++;
                    _idle.Reset();
                }
                _queue.Enqueue(entry);
                _queued.Set();
            }
            catch (Exception exception)
            {
                // Only the latest failure is kept; each new one overwrites it.
                LoggingException = exception;
            }
        }

        public bool Flush(int milliseconds)
        {
            // True once every queued entry is written, false on timeout; Timeout.Infinite waits
            // without limit.
            return _idle.Wait(milliseconds);
        }

        public BaseTarget GetTargetByName(string name)
        {
            return Config.Targets.FirstOrDefault(target => target.Name == name);
        }

        public void ClearLog()
        {
            // Waits for queued entries first, so they are not written after the clear.
            Flush(Timeout.Infinite);
            lock (_writeLock)
            {
                foreach (BaseTarget target in Config.Targets.ToArray())
                {
                    try
                    {
                        target.ClearLog();
                    }
                    catch (Exception exception)
                    {
                        LoggingException = exception;
                    }
                }
            }
        }

        public void LogException(Exception exception)
        {
            // One Error entry per exception along the InnerException chain: an exception with one
            // inner one gives two entries.
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                Write(LoggingLevel.Error, (current == exception ? "Exception: " : "Inner exception: ") + current.GetType().FullName +
                    Environment.NewLine + "Message: " + current.Message +
                    Environment.NewLine + "Source: " + current.Source +
                    Environment.NewLine + "Help link: " + current.HelpLink +
                    Environment.NewLine + "Stack trace: " + current.StackTrace);
            }
        }

        public void LogDataTable(LoggingLevel level, DataTable table, int maxRows)
        {
            LogRows(level, "DataTable " + table.TableName, table.Columns, table.Rows.Cast<DataRow>().Select(row => row.ItemArray), maxRows);
        }

        public void LogDataView(LoggingLevel level, DataView view, int maxRows)
        {
            LogRows(level, "DataView of " + view.Table.TableName, view.Table.Columns,
                view.Cast<DataRowView>().Select(row => row.Row.ItemArray), maxRows);
        }

        private void LogRows(LoggingLevel level, string title, DataColumnCollection columns, IEnumerable<object[]> rows, int maxRows)
        {
            var text = new StringBuilder(title);
            text.AppendLine().Append("Columns: ").Append(string.Join(", ", columns.Cast<DataColumn>().Select(column => column.ColumnName)));
            // At most maxRows rows after the column line; zero or a negative value logs the header
            // only.
            foreach (object[] row in rows.Take(maxRows))
            {
                text.AppendLine().Append(string.Join(", ", row));
            }
            Write(level, text.ToString());
        }

        public void LogObject(LoggingLevel level, object value)
        {
            // A null value throws here to the caller, since this runs outside Write's catch.
            Type type = value.GetType();
            var text = new StringBuilder("Object of type " + type.FullName);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                text.AppendLine().Append(field.Name).Append(" = ").Append(field.GetValue(value));
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0) continue;
                text.AppendLine().Append(property.Name).Append(" = ");
                try
                {
                    text.Append(property.GetValue(value, null));
                }
                catch (Exception exception)
                {
                    // Reflection wraps a getter's exception, so the inner type is shown when there
                    // is one.
                    text.Append("(threw " + (exception.InnerException ?? exception).GetType().Name + ")");
                }
            }
            Write(level, text.ToString());
        }

        /// <summary>
        /// Mails the file target's log file as an attachment, through SmtpServer on port 25.
        /// </summary>
        public void EmailLogFile(EmailParameters parameters)
        {
            try
            {
                Flush(5000);
                // A missing target gives null and a target of another type fails the cast; either
                // error ends in LoggingException.
                var fileTarget = (FileTarget)GetTargetByName("FileTarget");
                using (var message = new MailMessage(parameters.FromEmail, parameters.ToEmail, "Log file", parameters.Body))
                using (var client = new SmtpClient(parameters.SmtpServer, 25))
                {
                    byte[] log;
                    // Read under _writeLock so the writer is not mid-batch, then attached from
                    // memory so the lock is held only for the read.
                    lock (_writeLock) log = File.ReadAllBytes(fileTarget.FullPath);
                    message.Attachments.Add(new Attachment(new MemoryStream(log), Path.GetFileName(fileTarget.FullPath)));
                    if (!string.IsNullOrEmpty(parameters.UserName))
                    {
                        client.Credentials = new NetworkCredential(parameters.UserName, parameters.Password);
                    }
                    client.Send(message);
                }
            }
            catch (Exception exception)
            {
                LoggingException = exception;
            }
        }

        /// <summary>
        /// An empty Log.config (as Lock File leaves it) holds no configuration and is passed over.
        /// </summary>
        private void LoadConfigFileIfChanged()
        {
            string path = ConfigFilePath;
            if (!File.Exists(path)) return;
            DateTime time = File.GetLastWriteTimeUtc(path);
            if (time == _configFileTime) return;

            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // An empty file keeps the current Config, but its time is still recorded, so it is
                // not reopened until it changes.
                if (stream.Length > 0)
                {
                    // A deserialize failure leaves _configFileTime unchanged, so the next Write
                    // tries again; the error lands in LoggingException.
                    Config = (Configuration)new System.Xml.Serialization.XmlSerializer(typeof(Configuration)).Deserialize(stream);
                }
            }
            _configFileTime = time;
        }

        private void WriteQueue()
        {
            while (true)
            {
                // Waits for a signal, then takes everything queued so far as one batch.
                _queued.WaitOne();
                var batch = new List<LogEntry>();
                LogEntry entry;
                while (_queue.TryDequeue(out entry)) batch.Add(entry);
                if (batch.Count == 0) continue;

                lock (_writeLock)
                {
                    Configuration config = Config;
                    foreach (BaseTarget target in config.Targets.ToArray())
                    {
                        try
                        {
                            target.Write(batch, config.DefaultMaxLogEntries);
                        }
                        catch (Exception exception)
                        {
                            // A failing target does not stop the others, and the batch still
                            // counts as done.
                            LoggingException = exception;
                        }
                    }
                }

                lock (_idle)
                {
                    // Idle is set only when no entry queued by Write is left unwritten.
                    _pending -= batch.Count;
                    if (_pending == 0) _idle.Set();
                }
            }
        }
    }
}
