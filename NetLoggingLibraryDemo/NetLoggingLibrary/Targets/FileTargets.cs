/*
 * Keeps log files that are rewritten whole on each batch. Write reads the current file back into
 * records, appends the new entries as formatted by the subclass, drops the oldest records beyond
 * maxEntries, and Save writes header, records and footer again. A record is one entry; its extra
 * lines start with a tab, which is how ReadRecords joins them back into a single record.
 * Subclasses supply the path, the per-entry format and, where the format needs them, a fixed
 * header and footer line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Xml.Serialization;

namespace TortaliaSoftware.NetLoggingLibrary.Targets
{
    /// <summary>
    /// A log file that is written whole after each batch, between its header and footer lines, so
    /// that it stays well formed and keeps at most maxEntries entries. An entry that spans lines
    /// goes on with lines that begin with a tab.
    /// </summary>
    public abstract class FileBasedTarget : BaseTarget
    {
        [XmlIgnore]
        public abstract string FullPath { get; }
        /// <summary>
        /// Null means no such line. ReadRecords drops any line equal to Header or Footer, so these
        /// must be lines that no record produces.
        /// </summary>
        protected virtual string Header { get { return null; } }
        protected virtual string Footer { get { return null; } }
        protected abstract string Format(LogEntry entry);

        protected static string Continued(string text)
        {
            // Turns CRLF into LF, then each LF into a newline plus a tab, e.g. "a\r\nb" becomes
            // "a", a newline, then "\tb". Null gives an empty string.
            return (text ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine + "\t");
        }

        public override void Write(IList<LogEntry> entries, int maxEntries)
        {
            List<string> records = ReadRecords();
            records.AddRange(entries.Select(Format));
            // E.g. with 8 stored records, 4 new ones and maxEntries 10, the first 2, which are the
            // oldest, are removed. Zero or less keeps everything.
            if (maxEntries > 0 && records.Count > maxEntries) records.RemoveRange(0, records.Count - maxEntries);
            Save(records);
        }

        public override void ClearLog()
        {
            // Leaves a file holding only the header and footer (or nothing at all); the file is
            // not deleted.
            Save(new List<string>());
        }

        private List<string> ReadRecords()
        {
            var records = new List<string>();
            // A missing file starts an empty list, and Save will then create it.
            if (!File.Exists(FullPath)) return records;
            foreach (string line in File.ReadAllLines(FullPath))
            {
                if (line == Header || line == Footer) continue;
                // A tab-led line with no record before it is kept as a record of its own.
                if (line.StartsWith("\t") && records.Count > 0) records[records.Count - 1] += Environment.NewLine + line;
                else records.Add(line);
            }
            return records;
        }

        private void Save(List<string> records)
        {
            var lines = new List<string>();
            if (Header != null) lines.Add(Header);
            lines.AddRange(records);
            if (Footer != null) lines.Add(Footer);
            // Writes every line followed by the platform's line ending, replacing whatever the
            // file held.
            File.WriteAllLines(FullPath, lines);
        }

        protected static string InProgramFolder(string fileName)
        {
            // Path.Combine returns fileName itself when fileName is rooted, so an absolute path is
            // used as given.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }
    }

    /// <summary>
    /// A text file of entries in the configured message format; a relative path is taken from the
    /// program folder.
    /// </summary>
    public class FileTarget : FileBasedTarget
    {
        public FileTarget()
        {
        }

        public FileTarget(string logFilePath)
        {
            LogFilePath = logFilePath;
        }

        public string LogFilePath { get; set; }

        public override string FullPath
        {
            get { return InProgramFolder(LogFilePath); }
        }

        protected override string Format(LogEntry entry)
        {
            // Only the line breaks of the text are changed here.
            return Continued(entry.Text);
        }
    }

    public class CsvTarget : FileBasedTarget
    {
        public override string FullPath { get { return InProgramFolder("Log.csv"); } }
        protected override string Header { get { return "Date,Level,User,Message"; } }

        protected override string Format(LogEntry entry)
        {
            // Every field is quoted, with inner quotes doubled: say "hi" becomes "say ""hi""", and
            // a null user name becomes "". A multi-line field continues on tab-led lines inside
            // its quotes.
            return string.Join(",", new[] { entry.FormattedDate, entry.Level.ToString(), entry.UserName, entry.Message }
                .Select(field => "\"" + Continued(field).Replace("\"", "\"\"") + "\""));
        }
    }

    public class HtmlTarget : FileBasedTarget
    {
        public override string FullPath { get { return InProgramFolder("Log.html"); } }

        protected override string Header
        {
            get
            {
                // pre-wrap keeps a message's continuation lines on separate lines within its cell.
                return "<html><head><title>Log</title><style>td { white-space: pre-wrap; }</style></head><body><table border=\"1\">" +
                    "<tr><th>Date</th><th>Level</th><th>User</th><th>Message</th></tr>";
            }
        }

        protected override string Footer { get { return "</table></body></html>"; } }

        protected override string Format(LogEntry entry)
        {
            // Each field is HTML-encoded first, and only then are its line breaks turned into
            // tab-led lines, so the added tabs are not encoded.
            return "<tr>" + string.Concat(new[] { entry.FormattedDate, entry.Level.ToString(), entry.UserName, entry.Message }
                .Select(field => "<td>" + Continued(WebUtility.HtmlEncode(field)) + "</td>")) + "</tr>";
        }
    }

    public class XmlTarget : FileBasedTarget
    {
        public override string FullPath { get { return InProgramFolder("Log.xml"); } }
        protected override string Header { get { return "<log>"; } }
        protected override string Footer { get { return "</log>"; } }

        protected override string Format(LogEntry entry)
        {
            // SecurityElement.Escape replaces <, >, &, quote and apostrophe, and gives null for
            // null, which the concatenation writes as nothing. Continued runs after the escape, so
            // the message's line breaks become tab-led lines.
            return "<entry date=\"" + SecurityElement.Escape(entry.FormattedDate) + "\" level=\"" + entry.Level +
                "\" user=\"" + SecurityElement.Escape(entry.UserName) + "\">" + Continued(SecurityElement.Escape(entry.Message)) + "</entry>";
        }
    }
}
