/*
 * Stores log entries as table rows through ADO.NET. Each subclass supplies only its connection
 * class and, where its provider needs it, its own parameter marker or a stored procedure. Write
 * opens one connection per batch and runs one parameterized INSERT per entry. Then, when
 * maxEntries is positive, Trim finds the Id of the row just past the newest maxEntries and deletes
 * that row and every row with a lower Id. PrepareInsert, Trim and AddParameter all go through
 * ParameterName, so the marker in the SQL text and the parameter's name stay in step. TableName is
 * joined into the SQL text as it stands; only the row values travel as parameters.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Data.SQLite;
using FirebirdSql.Data.FirebirdClient;
using MySqlConnector;

namespace TortaliaSoftware.NetLoggingLibrary.Targets
{
    /// <summary>
    /// Writes each entry as a row of TableName (Id, LogDate, LogLevel, UserName, Message), with
    /// its values as parameters. The table is made by the schema script of its database
    /// (Schemas/*.sql); the target does not create it.
    /// </summary>
    public abstract class DatabaseTarget : BaseTarget
    {
        /// <summary>
        /// The order of these names fixes both the order of the values built in Write and the order
        /// of the placeholders in the INSERT. The two must stay aligned, and the positional "?"
        /// markers of the OLE DB subclass bind by exactly this order.
        /// </summary>
        private static readonly string[] Columns = { "LogDate", "LogLevel", "UserName", "Message" };

        public string ConnectionString { get; set; }
        public string TableName { get; set; }

        /// <summary>
        /// Called anew for each Write and ClearLog. The caller sets the connection string and opens
        /// the connection, so a subclass returns a new, unopened one.
        /// </summary>
        protected abstract DbConnection CreateConnection();

        protected virtual string ParameterName(string column)
        {
            // Gives the placeholder as it appears in the SQL text, e.g. "@LogDate". AddParameter
            // strips a leading ':' from this same text to get the parameter's own name.
            return "@" + column;
        }

        protected virtual void PrepareInsert(DbCommand command)
        {
            // With the default marker and a TableName of Log this gives INSERT INTO Log (LogDate,
            // LogLevel, UserName, Message) VALUES (@LogDate, @LogLevel, @UserName, @Message). Id
            // is not listed, so its value must come from the table itself.
            command.CommandText = "INSERT INTO " + TableName + " (" + string.Join(", ", Columns) + ") VALUES (" +
                string.Join(", ", System.Array.ConvertAll(Columns, ParameterName)) + ")";
        }

        public override void Write(IList<LogEntry> entries, int maxEntries)
        {
            // One connection serves the whole batch and there is no transaction. If an insert
            // throws, the later entries are not written and Trim does not run, while the rows
            // already inserted stay.
            using (DbConnection connection = CreateConnection())
            {
                connection.ConnectionString = ConnectionString;
                connection.Open();
                foreach (LogEntry entry in entries)
                {
                    // A fresh command per entry means no parameters carry over from the previous
                    // row.
                    using (DbCommand command = connection.CreateCommand())
                    {
                        PrepareInsert(command);
                        // A null user name or message is stored as an empty string, and the level
                        // is stored as its enum name. This order matches Columns.
                        object[] values = { entry.Date, entry.Level.ToString(), entry.UserName ?? string.Empty, entry.Message ?? string.Empty };
                        for (int i = 0; i < Columns.Length; i++) AddParameter(command, Columns[i], values[i]);
                        command.ExecuteNonQuery();
                    }
                }

                // Zero or a negative maxEntries means no row limit.
                if (maxEntries > 0) Trim(connection, maxEntries);
            }
        }

        /// <summary>
        /// Deletes the oldest rows past maxEntries: those whose Id is below the newest maxEntries.
        /// </summary>
        private void Trim(DbConnection connection, int maxEntries)
        {
            // Stays null unless the table holds more than maxEntries rows.
            object cutoff = null;
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT Id FROM " + TableName + " ORDER BY Id DESC";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // Reads at most maxEntries + 1 Ids, newest first, and keeps the one at index
                    // maxEntries. E.g. with maxEntries 3 and Ids 10, 9, 8, 7, 6, the loop stops at
                    // Id 7, and the delete then removes 7 and 6, leaving 10, 9 and 8.
                    for (int row = 0; row <= maxEntries && reader.Read(); row++)
                    {
                        if (row == maxEntries) cutoff = reader.GetValue(0);
                    }
                }
            }
            // With maxEntries rows or fewer there is nothing to trim.
            if (cutoff == null) return;

            using (DbCommand command = connection.CreateCommand())
            {
                // The cutoff goes back as a parameter holding the value the reader returned, named
                // by the same marker rule as the inserts (e.g. ":Id" in the text for Oracle, "?"
                // for OLE DB).
                command.CommandText = "DELETE FROM " + TableName + " WHERE Id <= " + ParameterName("Id");
                AddParameter(command, "Id", cutoff);
                command.ExecuteNonQuery();
            }
        }

        private void AddParameter(DbCommand command, string column, object value)
        {
            DbParameter parameter = command.CreateParameter();
            // Oracle's ":" goes in the SQL text only, not in the parameter's name.
            parameter.ParameterName = ParameterName(column).TrimStart(':');
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        public override void ClearLog()
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.ConnectionString = ConnectionString;
                connection.Open();
                using (DbCommand command = connection.CreateCommand())
                {
                    // Removes every row of the table, whoever wrote it; the table itself stays.
                    command.CommandText = "DELETE FROM " + TableName;
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    public class SqLiteTarget : DatabaseTarget
    {
        protected override DbConnection CreateConnection() { return new SQLiteConnection(); }
    }

    public class MySqlTarget : DatabaseTarget
    {
        protected override DbConnection CreateConnection() { return new MySqlConnection(); }
    }

    public class FirebirdTarget : DatabaseTarget
    {
        protected override DbConnection CreateConnection() { return new FbConnection(); }
    }

    /// <summary>
    /// Calls StoredProcedureName (see Schemas/sqlserver.sql) with the row's values; with no
    /// procedure named, it inserts the row itself.
    /// </summary>
    public class SqlServerTarget : DatabaseTarget
    {
        public string StoredProcedureName { get; set; }

        protected override DbConnection CreateConnection() { return new SqlConnection(); }

        protected override void PrepareInsert(DbCommand command)
        {
            // A null or empty StoredProcedureName falls back to the plain INSERT. Otherwise the
            // procedure is called by name and the parameters, @LogDate and so on, bind by name, so
            // the procedure must declare those parameter names.
            if (string.IsNullOrEmpty(StoredProcedureName))
            {
                base.PrepareInsert(command);
                return;
            }
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = StoredProcedureName;
        }
    }

    public class OracleTarget : DatabaseTarget
    {
        protected override DbConnection CreateConnection() { return new OracleConnection(); }
        /// <summary>
        /// With this marker the INSERT reads VALUES (:LogDate, :LogLevel, :UserName, :Message), and
        /// Trim's delete ends with Id &lt;= :Id.
        /// </summary>
        protected override string ParameterName(string column) { return ":" + column; }
    }

    /// <summary>
    /// OLE DB takes its parameters by position, so each one is written as "?".
    /// </summary>
    public class MsAccessTarget : DatabaseTarget
    {
        protected override DbConnection CreateConnection() { return new OleDbConnection(); }
        /// <summary>
        /// The INSERT becomes VALUES (?, ?, ?, ?), and the values bind in the order AddParameter
        /// adds them, which is the Columns order.
        /// </summary>
        protected override string ParameterName(string column) { return "?"; }
    }
}
