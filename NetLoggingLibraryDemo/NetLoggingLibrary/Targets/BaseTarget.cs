using System.Collections.Generic;
using System.Xml.Serialization;

namespace TortaliaSoftware.NetLoggingLibrary.Targets
{
    /// <summary>
    /// A destination of log entries. Its Name is its class name.
    /// </summary>
    [XmlInclude(typeof(FileTarget)), XmlInclude(typeof(CsvTarget)), XmlInclude(typeof(HtmlTarget)), XmlInclude(typeof(XmlTarget))]
    [XmlInclude(typeof(ConsoleTarget)), XmlInclude(typeof(DebugTarget)), XmlInclude(typeof(TraceTarget))]
    [XmlInclude(typeof(EventLogTarget)), XmlInclude(typeof(RichTextboxTarget))]
    [XmlInclude(typeof(SqLiteTarget)), XmlInclude(typeof(MySqlTarget)), XmlInclude(typeof(FirebirdTarget))]
    [XmlInclude(typeof(SqlServerTarget)), XmlInclude(typeof(OracleTarget)), XmlInclude(typeof(MsAccessTarget))]
    public abstract class BaseTarget
    {
        [XmlIgnore]
        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Writes the entries, keeping at most maxEntries where the destination can drop old ones.
        /// </summary>
        public abstract void Write(IList<LogEntry> entries, int maxEntries);

        public virtual void ClearLog()
        {
        }
    }
}
