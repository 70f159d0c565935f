/*
 * Base class for the logger tests. Its constructor and Dispose both call Reset, so each test
 * starts, and leaves, with the shared static logger flushed, its known files deleted, and a fresh
 * Configuration holding a single FileTarget on Log.txt and the user "tester". The helpers read a
 * file's lines only after a successful flush. Test parallelization is switched off for the
 * assembly because all tests share the same static logger and files.
 */
using System;
using System.IO;
using System.Linq;
using TortaliaSoftware.NetLoggingLibrary;
using TortaliaSoftware.NetLoggingLibrary.Targets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Logging.Tests
{
    /// <summary>
    /// The logger is one static instance whose files lie in the program folder, so every test
    /// starts from a fresh configuration and no log files.
    /// </summary>
    public abstract class LoggerTest : IDisposable
    {
        protected static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        protected static readonly string LogFile = Path.Combine(Folder, "Log.txt");

        protected LoggerTest()
        {
            Reset();
        }

        public void Dispose()
        {
            Reset();
        }

        private static void Reset()
        {
            // Flushing before deleting keeps entries queued by the previous test from being
            // written after the delete, which would recreate a file.
            Log.Flush(10000);
            foreach (string name in new[] { "Log.config", "Log.txt", "Log.csv", "Log.html", "Log.xml" })
            {
                File.Delete(Path.Combine(Folder, name));
            }
            // Replacing Config drops every target and setting a test changed.
            Log.Config = new Configuration();
            Log.Config.Targets.Add(new FileTarget("Log.txt"));
            Log.ConcreteLogger.LoggingException = null;
            Log.UserName = "tester";
        }

        protected static string[] Lines(string path)
        {
            // The flush must succeed within 10 seconds or the test fails here. A file that was
            // never written gives an empty array rather than an exception.
            Assert.True(Log.Flush(10000));
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        protected static string[] LogLines()
        {
            return Lines(LogFile);
        }

        protected static bool Logged(string text)
        {
            return LogLines().Any(line => line.Contains(text));
        }
    }
}
