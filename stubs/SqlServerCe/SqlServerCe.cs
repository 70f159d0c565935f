// Stand-in for SQL Server Compact (System.Data.SqlServerCe, Windows-only): the connection and
// command that MapTilesOSMProvider calls, handed on to SQLite, so a tiles file is a SQLite
// database (tables tblParameter and tblTiles).
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        /// <summary>
        /// Only the Data Source of a SQL Server Compact connection string is taken.
        /// </summary>
        public SqlCeConnection(string connectionString)
        {
            var parts = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Inner = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = (string)parts["Data Source"] }.ConnectionString);
        }

        internal SQLiteConnection Inner { get; }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open() { Inner.Open(); }
        public void Close() { Inner.Close(); }
        public void Dispose() { Inner.Dispose(); }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        private readonly SQLiteCommand _command;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            _command = new SQLiteCommand(commandText, connection.Inner);
        }

        public SQLiteParameterCollection Parameters
        {
            get { return _command.Parameters; }
        }

        public object ExecuteScalar() { return _command.ExecuteScalar(); }
        public void Dispose() { _command.Dispose(); }
    }
}
