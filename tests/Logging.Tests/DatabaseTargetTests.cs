/*
 * Tests the logging library's database targets against real databases: SQLite files, the local
 * MariaDB and the local Firebird server. Each test creates the AppLog table from a script in the
 * library's Schemas folder, adds a target to the logger's configuration, logs, flushes, and reads
 * rows back over its own connection. Rows joins level, user and message with "|" in Id order.
 * Further tests check that unreachable targets surface in LoggingException while logging goes on,
 * and that every database target type survives an XML save and load.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using MySqlConnector;
using TortaliaSoftware.NetLoggingLibrary;
using TortaliaSoftware.NetLoggingLibrary.Targets;
using Xunit;

namespace Logging.Tests
{
    /// <summary>
    /// The database targets against SQLite files, the local MariaDB and the local Firebird
    /// server, each table made by the schema script that ships with the library.
    /// </summary>
    public class DatabaseTargetTests : LoggerTest
    {
        /// <summary>
        /// A fresh folder per test instance keeps the SQLite and Firebird files of different tests
        /// apart.
        /// </summary>
        private readonly string _work = Path.Combine(Path.GetTempPath(), "logdb" + Guid.NewGuid().ToString("N"));

        public DatabaseTargetTests()
        {
            Directory.CreateDirectory(_work);
        }

        private static void Execute(DbConnection connection, string sql)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private static string Schema(string name)
        {
            // Trimming whitespace first lets TrimEnd remove a semicolon that sits before a final
            // newline. For example "CREATE TABLE AppLog (...);\n" becomes "CREATE TABLE AppLog
            // (...)".
            return File.ReadAllText(Path.Combine(Folder, "Schemas", name)).Trim().TrimEnd(';');
        }

        private static string[] Rows(DbConnection connection)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                // Ordering by Id gives the rows in insertion order, which the expected arrays
                // follow. The user name "tester" comes from outside this class.
                command.CommandText = "SELECT LogLevel, UserName, Message FROM AppLog ORDER BY Id";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    var rows = new System.Collections.Generic.List<string>();
                    while (reader.Read()) rows.Add(reader.GetString(0) + "|" + reader.GetString(1) + "|" + reader.GetString(2));
                    return rows.ToArray();
                }
            }
        }

        private static string[] LogAndRead(DatabaseTarget target, DbConnection connection)
        {
            target.TableName = "AppLog";
            Log.Config.Targets.Add(target);
            Log.Info("first row");
            Log.Error("second row");
            // Flush must finish within 20000 and report true before rows are read, since targets
            // write in the background.
            Assert.True(Log.Flush(20000));
            // A null LoggingException shows that no target failed during the flush.
            Assert.Null(Log.LoggingException);
            return Rows(connection);
        }

        [Fact]
        public void SqLiteRowsArriveAreTrimmedAndCleared()
        {
            string connectionString = "Data Source=" + Path.Combine(_work, "log.db");
            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                Execute(connection, Schema("sqlite.sql"));
                var target = new SqLiteTarget { ConnectionString = connectionString };

                Assert.Equal(new[] { "Info|tester|first row", "Error|tester|second row" }, LogAndRead(target, connection));

                // The table already holds two rows. Adding four more gives six, and with a limit
                // of 3 only the newest three remain, more1 to more3.
                Log.Config.DefaultMaxLogEntries = 3;
                for (int i = 0; i < 4; i++) Log.Warn("more" + i);
                Log.Flush(20000);
                Assert.Equal(new[] { "Warn|tester|more1", "Warn|tester|more2", "Warn|tester|more3" }, Rows(connection));

                // ClearLog must empty the table through the target.
                Log.ClearLog();
                Assert.Empty(Rows(connection));
            }
        }

        [Fact]
        public void MySqlRowsArriveInMariaDb()
        {
            string connectionString = "Server=127.0.0.1;Port=" + Environment.GetEnvironmentVariable("MYSQL_TEST_PORT") +
                ";User ID=root;Database=" + Environment.GetEnvironmentVariable("MYSQL_TEST_DATABASE");
            using (var connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                // The MariaDB database outlives a run, unlike the fresh SQLite and Firebird files,
                // so any old table is dropped first.
                Execute(connection, "DROP TABLE IF EXISTS AppLog");
                Execute(connection, Schema("mysql.sql"));

                Assert.Equal(new[] { "Info|tester|first row", "Error|tester|second row" },
                    LogAndRead(new MySqlTarget { ConnectionString = connectionString }, connection));
            }
        }

        [Fact]
        public void FirebirdRowsArriveThroughTheLocalServer()
        {
            string connectionString = "DataSource=127.0.0.1;User=SYSDBA;Password=" + Environment.GetEnvironmentVariable("FIREBIRD_TEST_PASSWORD") +
                ";Database=" + Path.Combine(_work, "log.fdb");
            // The server creates a new database file in this test's work folder.
            FbConnection.CreateDatabase(connectionString);
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                Execute(connection, Schema("firebird.sql"));

                Assert.Equal(new[] { "Info|tester|first row", "Error|tester|second row" },
                    LogAndRead(new FirebirdTarget { ConnectionString = connectionString }, connection));
            }
            // Clearing the pools closes connections kept open after the using block, which would
            // otherwise stay attached to the database file.
            FbConnection.ClearAllPools();
        }

        [Fact]
        public void FailingConnectionsGoToLoggingExceptionAndOtherTargetsStillWrite()
        {
            // Each target points at something these tests expect it cannot reach. The two-second
            // connect timeout keeps the SQL Server attempt inside the 30000 flush wait.
            var failing = new DatabaseTarget[]
            {
                new SqlServerTarget { ConnectionString = "Server=127.0.0.1,1;Connect Timeout=2", StoredProcedureName = "spinsert_AppLog" },
                new OracleTarget { ConnectionString = "Data Source=127.0.0.1:1/none" },
                new MsAccessTarget { ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + Path.Combine(_work, "log.accdb") },
            };
            foreach (DatabaseTarget target in failing)
            {
                target.TableName = "AppLog";
                Log.Config.Targets.Add(target);
                Log.Info("through " + target.Name);
                // Flush still reports true when a target fails; the failure goes to
                // LoggingException instead.
                Assert.True(Log.Flush(30000));
                Assert.NotNull(Log.LoggingException);
                // Logged, from the base class, must still find the message despite the failing
                // target.
                Assert.True(Logged("through " + target.Name));
                Log.Config.Targets.Remove(target);
                // Removing the target and clearing LoggingException makes the next iteration's
                // NotNull check about that target alone.
                Log.ConcreteLogger.LoggingException = null;
            }
        }

        [Fact]
        public void DatabaseTargetsSurviveTheConfigurationRoundTrip()
        {
            var saved = new Configuration();
            saved.Targets.Add(new SqLiteTarget { ConnectionString = "Data Source=a.db", TableName = "T1" });
            saved.Targets.Add(new MySqlTarget { ConnectionString = "Server=m", TableName = "T2" });
            saved.Targets.Add(new FirebirdTarget { ConnectionString = "Database=f", TableName = "T3" });
            saved.Targets.Add(new SqlServerTarget { ConnectionString = "Server=s", TableName = "T4", StoredProcedureName = "spinsert_T4" });
            saved.Targets.Add(new OracleTarget { ConnectionString = "Data Source=o", TableName = "T5" });
            saved.Targets.Add(new MsAccessTarget { ConnectionString = "Provider=p", TableName = "T6" });
            string path = Path.Combine(_work, "round.config");

            ConfigurationLogic.SerializeToXml(saved, path);
            Configuration loaded = ConfigurationLogic.DeserializeFromXml<Configuration>(path);

            // Target order must survive the round trip, which lets the last assertion take index 3
            // as the SqlServerTarget.
            Assert.Equal(saved.Targets.Select(t => t.Name), loaded.Targets.Select(t => t.Name));
            Assert.Equal(saved.Targets.Cast<DatabaseTarget>().Select(t => t.ConnectionString + "/" + t.TableName),
                loaded.Targets.Cast<DatabaseTarget>().Select(t => t.ConnectionString + "/" + t.TableName));
            Assert.Equal("spinsert_T4", ((SqlServerTarget)loaded.Targets[3]).StoredProcedureName);
        }
    }
}
