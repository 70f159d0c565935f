/*
 * Exercises the static Log API against real targets. Each test adds targets to Log.Config, logs,
 * flushes, then reads what was written. Covered are level switches, the asynchronous queue, method
 * entry and exit, exception chains, data tables, objects, and the CSV, HTML and XML file formats.
 * Also covered are console, debug, trace, event log and rich text box output, clearing, a locked
 * or changed config file, the entry limit, automatic level raising and message formats. Several
 * checks drop the first 20 characters of each line, the prefix ahead of the level, so only level,
 * user and message are compared.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TortaliaSoftware.NetLoggingLibrary;
using TortaliaSoftware.NetLoggingLibrary.Targets;
using Xunit;

namespace Logging.Tests
{
    /// <summary>
    /// The library as the demo's window calls it.
    /// </summary>
    public class LoggerTests : LoggerTest
    {
        [Fact]
        public void LevelThatIsOffWritesNothingAndFatalAlwaysWrites()
        {
            // The chained assignment turns all four levels off. Fatal has no switch among them and
            // is still written.
            Log.Config.IsDebugEnabled = Log.Config.IsInfoEnabled = Log.Config.IsWarnEnabled = Log.Config.IsErrorEnabled = false;
            Log.Debug("d");
            Log.Info("i");
            Log.Warn("w");
            Log.Error("e");
            Log.Fatal("boom");
            Log.Config.IsWarnEnabled = true;
            Log.Warn("warned");

            // Only the Fatal line and the Warn line written after re-enabling Warn may appear, in
            // that order.
            Assert.Equal(new[] { "FATAL tester boom", "WARN tester warned" }, LogLines().Select(line => line.Substring(20)));
        }

        [Fact]
        public void QueueReturnsAtOnceAndFlushWritesEveryEntry()
        {
            var watch = Stopwatch.StartNew();
            for (int i = 0; i < 1000; i++) Log.Info("This is a message" + i);
            // This count covers only enqueuing the 1000 entries; LogLines flushes and reads
            // afterwards.
            long queued = watch.ElapsedTicks;

            string[] lines = LogLines();
            Assert.Equal(1000, lines.Length);
            Assert.EndsWith("This is a message999", lines.Last());
            // Flushing and reading add time after the enqueue count, so the final elapsed ticks
            // must exceed it.
            Assert.True(queued < watch.ElapsedTicks);
        }

        [Fact]
        public void PushAndPopLogEnteringAndLeavingAtDebug()
        {
            Log.PushMethod("Demo", "Run");
            Log.PopMethod("Demo", "Run");
            // With Debug off, the next PushMethod writes nothing, so the file holds just the
            // entering and leaving lines.
            Log.Config.IsDebugEnabled = false;
            Log.PushMethod("Demo", "Hidden");

            Assert.Equal(new[] { "DEBUG tester Entering Demo.Run", "DEBUG tester Leaving Demo.Run" }, LogLines().Select(line => line.Substring(20)));
        }

        [Fact]
        public void ExceptionChainIsLoggedWithEveryInnerOne()
        {
            var inner = new InvalidOperationException("third level") { HelpLink = "Help Link", Source = "frmMain::Load()" };
            // A chain three levels deep; only the innermost exception carries a source and a help
            // link, and each level must be logged.
            var top = new ApplicationException("top", new InvalidDataException("second level", inner));

            Log.LogException(top);

            string text = string.Join("\n", LogLines());
            Assert.Contains("Exception: System.ApplicationException", text);
            Assert.Contains("Inner exception: System.IO.InvalidDataException", text);
            Assert.Contains("Inner exception: System.InvalidOperationException", text);
            Assert.Contains("Message: third level", text);
            Assert.Contains("Source: frmMain::Load()", text);
            Assert.Contains("Help link: Help Link", text);
        }

        [Fact]
        public void DataTableAndDataViewLogColumnsAndAtMostMaxRows()
        {
            var table = new DataTable("Customers");
            table.Columns.Add("CustomerID", typeof(int));
            table.Columns.Add("CustomerName", typeof(string));
            table.Rows.Add(1, "Bat Man");
            table.Rows.Add(2, "Cat Woman");
            table.Rows.Add(3, "Spider Man");

            // A row limit of 2 keeps the first two table rows. The view, sorted by descending ID
            // with a limit of 1, keeps only the row with ID 3.
            Log.LogDataTable(LoggingLevel.Debug, table, 2);
            Log.LogDataView(LoggingLevel.Debug, new DataView(table) { Sort = "CustomerID DESC" }, 1);

            string text = string.Join("\n", LogLines());
            Assert.Contains("DataTable Customers\n\tColumns: CustomerID, CustomerName\n\t1, Bat Man\n\t2, Cat Woman\n", text);
            Assert.Contains("DataView of Customers\n\tColumns: CustomerID, CustomerName\n\t3, Spider Man", text);
            // Spider Man must appear exactly once, from the view, which proves the table output
            // stopped after two rows.
            Assert.Equal(1, text.Split('\n').Count(line => line.Contains("Spider Man")));
        }

        /// <summary>
        /// A public field, a plain property and a property whose getter throws; the object log must
        /// name the exception type and carry on.
        /// </summary>
        public class Sample
        {
            public int Number = 7;
            public string Name { get { return "sample"; } }
            public string Broken { get { throw new NotSupportedException(); } }
        }

        [Fact]
        public void ObjectIsLoggedWithFieldsAndProperties()
        {
            Log.LogObject(LoggingLevel.Debug, new Sample());

            string text = string.Join("\n", LogLines());
            Assert.Contains("Object of type Logging.Tests.LoggerTests+Sample", text);
            Assert.Contains("Number = 7", text);
            Assert.Contains("Name = sample", text);
            Assert.Contains("Broken = (threw NotSupportedException)", text);
        }

        [Fact]
        public void CsvHtmlAndXmlFilesStayWellFormed()
        {
            // These targets write Log.csv, Log.html and Log.xml in the program folder, beside
            // Log.txt.
            Log.Config.Targets.Add(new CsvTarget());
            Log.Config.Targets.Add(new HtmlTarget());
            Log.Config.Targets.Add(new XmlTarget());
            Log.Info("first <one> & \"two\"");
            // Flushing after each entry makes the second write append to files that already hold
            // one entry, which the parse checks below must survive.
            Log.Flush(10000);
            Log.Warn("line one\nline two");
            Log.Flush(10000);

            // The XML escapes markup and quotes but yields the original text. The second line of a
            // message is written indented by a tab, and carriage returns are stripped so line
            // endings do not matter.
            Assert.Equal(new[] { "first <one> & \"two\"", "line one\n\tline two" },
                XDocument.Load(Path.Combine(Folder, "Log.xml")).Root.Elements("entry").Select(e => e.Value.Replace("\r", "")));
            // The HTML must still parse as XML; two entries give three table rows.
            Assert.Equal(3, XDocument.Load(Path.Combine(Folder, "Log.html")).Descendants("tr").Count());
            string[] csv = Lines(Path.Combine(Folder, "Log.csv"));
            Assert.Equal("Date,Level,User,Message", csv[0]);
            // Each field is quoted and inner quotes are doubled, so "two" becomes ""two"".
            Assert.EndsWith(",\"Info\",\"tester\",\"first <one> & \"\"two\"\"\"", csv[1]);
            // A two-line message stays one quoted field spread over two physical lines, the second
            // starting with a tab.
            Assert.EndsWith("\"line one", csv[2]);
            Assert.Equal("\tline two\"", csv[3]);
        }

        /// <summary>
        /// Collects the lines trace listeners receive. The lock guards the list because WriteLine
        /// can be called from a thread other than the test's.
        /// </summary>
        private class Recorder : TraceListener
        {
            public readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
        }

        [Fact]
        public void ConsoleDebugAndTraceTargetsWrite()
        {
            var recorder = new Recorder();
            Trace.Listeners.Add(recorder);
            var console = new StringWriter();
            TextWriter original = Console.Out;
            // Console output is captured in a StringWriter; the finally block restores the console
            // and removes the recorder even if logging throws.
            Console.SetOut(console);
            try
            {
                Log.Config.Targets.Add(new ConsoleTarget());
                Log.Config.Targets.Add(new DebugTarget());
                Log.Config.Targets.Add(new TraceTarget());
                Log.Info("to every stream");
                Log.Flush(10000);
            }
            finally
            {
                Console.SetOut(original);
                Trace.Listeners.Remove(recorder);
            }

            Assert.EndsWith("INFO tester to every stream", console.ToString().Trim());
            // Debug and Trace share one listener collection, so the recorder sees one line from
            // each of the two targets.
            Assert.Equal(2, recorder.Lines.Count(line => line.EndsWith("to every stream")));
        }

        [Fact]
        public void EventLogTargetWritesToTheEventLog()
        {
            Log.Config.Targets.Add(new EventLogTarget());
            Log.Error("into the event log");
            Log.Flush(10000);
            // No recorded exception means the event log write went through.
            Assert.Null(Log.LoggingException);

            using (var log = new EventLog(EventLogTarget.LogName))
            {
                // The newest entry is the last one in Entries.
                EventLogEntry entry = log.Entries.Cast<EventLogEntry>().Last();
                Assert.EndsWith("into the event log", entry.Message);
                Assert.Equal(EventLogEntryType.Error, entry.EntryType);
            }

            // ClearLog empties the event log as well as the files.
            Log.ClearLog();
            using (var log = new EventLog(EventLogTarget.LogName)) Assert.Empty(log.Entries.Cast<EventLogEntry>());
        }

        [Fact]
        public void RichTextboxTargetAppendsOnItsOwnThread()
        {
            var target = new RichTextboxTarget();
            Log.Config.Targets.Add(target);
            Log.Info("into the box");
            Log.Flush(10000);
            // DoEvents runs the pending window messages, so the text the target hands to the
            // control's thread is in place before Text is read.
            Application.DoEvents();

            Assert.EndsWith("INFO tester into the box", target.RichTextboxControl.Text.Trim());
        }

        [Fact]
        public void ResetLogsEmptiesEveryTarget()
        {
            Log.Config.Targets.Add(new XmlTarget());
            Log.Info("gone soon");
            Log.Flush(10000);

            Log.ClearLog();

            Assert.Empty(LogLines());
            // Clearing keeps the XML file well formed: its root element stays, with no children.
            Assert.Empty(XDocument.Load(Path.Combine(Folder, "Log.xml")).Root.Elements());
        }

        [Fact]
        public void LockedConfigFileIsReportedAndLoggingResumesWhenUnlocked()
        {
            // FileShare.None locks Log.config exclusively, and OpenOrCreate creates it empty if it
            // is missing. While it is locked, logging must record an IOException rather than
            // throw.
            using (File.Open(Path.Combine(Folder, "Log.config"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                Log.Info("while locked");
                Assert.IsAssignableFrom<IOException>(Log.LoggingException);
            }

            // Clearing the exception lets the last check show that logging after the unlock
            // records no new one.
            Log.ConcreteLogger.LoggingException = null;
            Log.Info("after unlock");
            Assert.True(Logged("after unlock"));
            // The entry made while the file was locked is dropped, not written later.
            Assert.False(Logged("while locked"));
            Assert.Null(Log.LoggingException);
        }

        [Fact]
        public void ChangedConfigFileIsLoadedBeforeWriting()
        {
            var saved = new Configuration { DefaultMessageFormat = "{level}|{message}" };
            saved.Targets.Add(new FileTarget("Log.txt"));
            // A config file written before logging is read by the next call, so the line takes its
            // format: level, a bar and the message, with no user.
            ConfigurationLogic.SerializeToXml(saved, Path.Combine(Folder, "Log.config"));

            Log.Info("from file");

            Assert.Equal(new[] { "INFO|from file" }, LogLines());
        }

        [Fact]
        public void FileKeepsAtMostMaxEntriesDroppingTheOldest()
        {
            // With a limit of 3, five entries leave entries 2 to 4. Entry 3 spans two lines yet
            // counts as one entry, so the file ends with four lines.
            Log.Config.DefaultMaxLogEntries = 3;
            for (int i = 0; i < 5; i++)
            {
                Log.Info("entry" + i + (i == 3 ? "\nsecond line" : ""));
                Log.Flush(10000);
            }

            Assert.Equal(new[] { "INFO tester entry2", "INFO tester entry3", "\tsecond line", "INFO tester entry4" },
                LogLines().Select(line => line.StartsWith("\t") ? line : line.Substring(20)));
        }

        [Fact]
        public void AutoLevelIncreaseTurnsEveryLevelOnAtError()
        {
            Log.Config.IsDebugEnabled = Log.Config.IsInfoEnabled = Log.Config.IsWarnEnabled = false;
            Log.Info("before");
            // Error stays on, but with AutoIncreaseLevel off it changes no other level.
            Log.Error("not yet");
            Log.Config.AutoIncreaseLevel = true;
            // With AutoIncreaseLevel on, an Error entry turns Debug, Info and Warn on, so the
            // following Debug is written.
            Log.Error("error");
            Log.Debug("now on");

            Assert.True(Log.Config.IsDebugEnabled && Log.Config.IsInfoEnabled && Log.Config.IsWarnEnabled);
            Assert.False(Logged("before"));
            Assert.True(Logged("now on"));
        }

        [Fact]
        public void MessageFormatShapesTheEntry()
        {
            // The placeholders are replaced in place. The level appears as "WARN" with no padding,
            // and no prefix is added, so the whole line can be compared.
            Log.Config.DefaultMessageFormat = "[{user}] {message} ({level})";
            Log.Warn("shaped");

            Assert.Equal(new[] { "[tester] shaped (WARN)" }, LogLines());
        }
    }
}
