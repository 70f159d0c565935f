using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TortaliaSoftware.NetLoggingLibrary;
using TortaliaSoftware.NetLoggingLibrary.Targets;
using TortaliaSoftware.NetLoggingLibraryDemo;
using Xunit;

namespace Logging.Tests
{
    /// <summary>
    /// The demo's window, driven through its own controls (it needs a display: Xvfb).
    /// </summary>
    public class DemoWindowTests : LoggerTest
    {
        /// <summary>
        /// Looks up a non-public instance field of Demo by name and casts its value to T. A
        /// misspelt name makes GetField return null, so the test fails with a
        /// NullReferenceException rather than an assertion message.
        /// </summary>
        private static T Control<T>(Demo demo, string name)
        {
            return (T)typeof(Demo).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(demo);
        }

        [Fact]
        public void WindowStartsAndItsControlsDriveTheLogger()
        {
            var demo = new Demo();
            // Showing the form is what writes the start line; Logged flushes the queue before
            // reading Log.txt, so the check does not race the writer.
            demo.Show();
            Assert.True(Logged("frmMain Started"));
            Assert.True(Control<CheckBox>(demo, "chkFile").Checked);
            Assert.Equal("Log.txt", Control<TextBox>(demo, "txtFileName").Text);
            Assert.Equal(Log.Config.DefaultMaxLogEntries.ToString(), Control<TextBox>(demo, "txtMaxEntries").Text);

            // Each check box is paired with the name the logger registers its target under.
            // Checking must add that target and unchecking must remove it, so after the loop the
            // target list is as it was before.
            var boxes = new[]
            {
                new { Box = "chkCsvFile", Target = "CsvTarget" }, new { Box = "chkHtmlFile", Target = "HtmlTarget" },
                new { Box = "chkXmlFile", Target = "XmlTarget" }, new { Box = "chkConsole", Target = "ConsoleTarget" },
                new { Box = "chkDebug", Target = "DebugTarget" }, new { Box = "chkTrace", Target = "TraceTarget" },
                new { Box = "chkEventLog", Target = "EventLogTarget" }, new { Box = "chkRichTextBox", Target = "RichTextboxTarget" },
                new { Box = "chkSqLite", Target = "SqLiteTarget" },
            };
            foreach (var pair in boxes)
            {
                Control<CheckBox>(demo, pair.Box).Checked = true;
                Assert.NotNull(Log.GetTargetByName(pair.Target));
                Control<CheckBox>(demo, pair.Box).Checked = false;
                Assert.Null(Log.GetTargetByName(pair.Target));
            }

            // Editing the file name box moves the existing FileTarget at once, with no button
            // press; the next message therefore lands in Window.txt in the program folder.
            Control<TextBox>(demo, "txtFileName").Text = "Window.txt";
            Assert.Equal("Window.txt", ((FileTarget)Log.GetTargetByName("FileTarget")).LogFilePath);
            Control<RadioButton>(demo, "radInformation").Checked = true;
            Control<TextBox>(demo, "txtSingleMessage").Text = "from the window";
            Control<Button>(demo, "btnSingleMessage").PerformClick();
            string windowFile = Path.Combine(Folder, "Window.txt");
            // Lines flushes first; the entry ends with the level padded to five characters, then
            // the message.
            Assert.Contains(Lines(windowFile), line => line.EndsWith("INFO  from the window"));

            // Save Config, change the screen, Load Config: the saved targets and settings come back.
            Control<CheckBox>(demo, "chkCsvFile").Checked = true;
            // The SQLite connection text and table name are entered before chkSqLite is checked;
            // after Load Config the reloaded target still carries the table name.
            Control<TextBox>(demo, "txtSqLite").Text = "Data Source=saved.db";
            Control<TextBox>(demo, "txtSqLiteTable").Text = "AppLog";
            Control<CheckBox>(demo, "chkSqLite").Checked = true;
            Control<TextBox>(demo, "txtMaxEntries").Text = "42";
            Control<Button>(demo, "btnSaveConfig").PerformClick();
            // Save Config writes Log.config in the program folder; this only checks that the CSV
            // target's name appears in its text.
            Assert.Contains("CsvTarget", File.ReadAllText(Path.Combine(Folder, "Log.config")));
            Control<CheckBox>(demo, "chkCsvFile").Checked = false;
            Control<CheckBox>(demo, "chkSqLite").Checked = false;
            Control<TextBox>(demo, "txtMaxEntries").Text = "7";
            // Load Config must undo the edits just made: both boxes come back checked and the size
            // box shows the saved 42 rather than 7.
            Control<Button>(demo, "btnLoadConfig").PerformClick();
            Assert.True(Control<CheckBox>(demo, "chkCsvFile").Checked);
            Assert.True(Control<CheckBox>(demo, "chkSqLite").Checked);
            Assert.Equal("Data Source=saved.db", Control<TextBox>(demo, "txtSqLite").Text);
            Assert.Equal("AppLog", ((SqLiteTarget)Log.GetTargetByName("SqLiteTarget")).TableName);
            Assert.Equal("42", Control<TextBox>(demo, "txtMaxEntries").Text);
            // The date format after loading is "MMM/dd/yyyy", a value this test never sets.
            Assert.Equal("MMM/dd/yyyy", Log.Config.DefaultDateFormat);
            // Unchecking removes the SQLite target again before the window closes.
            Control<CheckBox>(demo, "chkSqLite").Checked = false;

            // Clear Exceptions empties the box and the logger's exception.
            Log.ConcreteLogger.LoggingException = new Exception("old");
            Control<TextBox>(demo, "txtException").Text = "old";
            // Clear Exceptions must reset both the text box and the logger's exception.
            Control<Button>(demo, "btnClearErrors").PerformClick();
            Assert.Null(Log.LoggingException);
            Assert.Equal("", Control<TextBox>(demo, "txtException").Text);

            // Closing writes a final line to the current file target, which is still Window.txt.
            // Reset deletes only its fixed file names, so this test deletes Window.txt itself.
            demo.Close();
            Assert.Contains(Lines(windowFile), line => line.EndsWith("frmMain Closing"));
            File.Delete(windowFile);
        }

        [Fact]
        public void EmailLogFileSendsTheLogAsAttachment()
        {
            // If SMTP_TEST_MAILDIR is unset, maildir is null and Path.Combine further down throws
            // ArgumentNullException.
            string maildir = Environment.GetEnvironmentVariable("SMTP_TEST_MAILDIR");
            Log.Info("mailed entry");
            // Flushing puts the entry into Log.txt before the file is read for mailing.
            Log.Flush(10000);

            Log.EmailLogFile(new EmailParameters
            {
                FromEmail = "demo@example.com", ToEmail = "admin@example.com", Body = "Here is the log",
                SmtpServer = "127.0.0.1", UserName = "", Password = ""
            });

            // Any exception recorded while sending fails the test before the mailbox is read.
            Assert.Null(Log.LoggingException);
            // Takes the newest file in the maildir's "new" folder by last write time, so mails
            // left there by earlier runs are ignored.
            string mail = File.ReadAllText(Directory.GetFiles(Path.Combine(maildir, "new")).OrderBy(File.GetLastWriteTimeUtc).Last());
            Assert.Contains("Subject: Log file", mail);
            Assert.Contains("Here is the log", mail);
            Assert.Contains("Log.txt", mail);
            // The whole of Log.txt must appear in the mail as a single unbroken base64 run.
            Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(LogFile)), mail);
        }
    }
}
