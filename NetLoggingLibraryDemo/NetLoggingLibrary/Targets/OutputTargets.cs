/*
 * Targets that hand each entry's text to an output outside the program: the console, the Debug and
 * Trace listeners, the Windows event log, or a RichTextBox. None of them keep a count of entries,
 * so maxEntries goes unused here. The DEBUG symbol defined at the top keeps the Debug.WriteLine
 * calls of this file in a release build, since those calls are conditional on that symbol.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TortaliaSoftware.NetLoggingLibrary.Targets
{
    public class ConsoleTarget : BaseTarget
    {
        public override void Write(IList<LogEntry> entries, int maxEntries)
        {
            foreach (LogEntry entry in entries) Console.WriteLine(entry.Text);
        }
    }

    public class DebugTarget : BaseTarget
    {
        public override void Write(IList<LogEntry> entries, int maxEntries)
        {
            foreach (LogEntry entry in entries) Debug.WriteLine(entry.Text);
        }
    }

    public class TraceTarget : BaseTarget
    {
        public override void Write(IList<LogEntry> entries, int maxEntries)
        {
            foreach (LogEntry entry in entries) Trace.WriteLine(entry.Text);
        }
    }

    /// <summary>
    /// The event log "TortaliaLogger", with a source of the same name. Under Mono it is Mono's
    /// local event log when MONO_EVENTLOG_TYPE=local:&lt;folder&gt; is set.
    /// </summary>
    public class EventLogTarget : BaseTarget
    {
        public const string LogName = "TortaliaLogger";

        public override void Write(IList<LogEntry> entries, int maxEntries)
        {
            // The source and the log share one name, so the first write registers both.
            if (!EventLog.SourceExists(LogName)) EventLog.CreateEventSource(LogName, LogName);
            foreach (LogEntry entry in entries)
            {
                // Error and any level that compares above it map to Error, Warn maps to Warning,
                // and every other level, including those below Warn, maps to Information.
                EventLogEntryType type = entry.Level >= LoggingLevel.Error ? EventLogEntryType.Error
                    : entry.Level == LoggingLevel.Warn ? EventLogEntryType.Warning : EventLogEntryType.Information;
                EventLog.WriteEntry(LogName, entry.Text, type);
            }
        }

        public override void ClearLog()
        {
            if (EventLog.Exists(LogName))
            {
                using (var log = new EventLog(LogName)) log.Clear();
            }
        }
    }

    /// <summary>
    /// Owns a RichTextBox, made on the thread that creates the target, and appends each entry to
    /// it on that thread.
    /// </summary>
    public class RichTextboxTarget : BaseTarget
    {
        public RichTextboxTarget()
        {
            RichTextboxControl = new RichTextBox { ReadOnly = true };
            // Reading Handle creates the window handle now, on the constructing thread. Without
            // it, BeginInvoke in Write would throw, because a control with no handle has no thread
            // to post to.
            IntPtr handle = RichTextboxControl.Handle;
        }

        [XmlIgnore]
        public RichTextBox RichTextboxControl { get; }

        public override void Write(IList<LogEntry> entries, int maxEntries)
        {
            foreach (LogEntry entry in entries)
            {
                // Each queued append gets its own copy of the line to add.
                string text = entry.Text + Environment.NewLine;
                // BeginInvoke posts the append to the control's thread and returns at once, so
                // Write may be called from any thread without waiting for the UI.
                RichTextboxControl.BeginInvoke(new Action(() => RichTextboxControl.AppendText(text)));
            }
        }

        public override void ClearLog()
        {
            RichTextboxControl.BeginInvoke(new Action(RichTextboxControl.Clear));
        }
    }
}
