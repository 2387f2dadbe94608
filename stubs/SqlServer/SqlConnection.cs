// Stand-in for System.Data.SqlClient (SQL Server cannot run on these machines), compiled into
// JalriVex on non-Windows builds. It keeps each database as an SQLite file in one data folder and
// runs the program's T-SQL there through System.Data.SQLite (see TSql.cs); only the members
// MsSql.cs calls. This file: the connection.
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.SqlClient
{
    /// <summary>
    /// "Initial Catalog" names the database: the file &lt;catalog&gt;.sqlite in the data folder,
    /// which must exist (CREATE DATABASE makes it). master has no file; its statements are answered
    /// by TSql on an empty in-memory database. Each connection is used by one thread.
    /// </summary>
    public sealed class SqlConnection : IDisposable
    {
        internal readonly string Catalog;
        internal SQLiteConnection Sqlite;

        public SqlConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Catalog = builder.TryGetValue("Initial Catalog", out object catalog) ? catalog.ToString() : "master";
        }

        internal bool IsMaster => string.Equals(Catalog, "master", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Foreign keys (ON DELETE CASCADE), a busy wait instead of an error while another thread
        /// writes, and the program's database functions are per connection, so they are set on
        /// each open. WAL (set when the file is created) lets readers run beside that writer.
        /// </summary>
        public void Open()
        {
            string file = LocalServer.DatabaseFile(Catalog);
            if (!IsMaster && !IO.File.Exists(file))
                throw new InvalidOperationException($"Cannot open database \"{Catalog}\" requested by the login. The login failed.");
            Sqlite = new SQLiteConnection(IsMaster ? "Data Source=:memory:" : $"Data Source={file};FailIfMissing=True");
            Sqlite.Open();
            using (var pragmas = Sqlite.CreateCommand())
            {
                pragmas.CommandText = "PRAGMA foreign_keys=ON; PRAGMA busy_timeout=30000; PRAGMA synchronous=NORMAL;";
                pragmas.ExecuteNonQuery();
            }
            LocalServer.BindFunctions(this);
        }

        public SqlCommand CreateCommand() => new SqlCommand(this);

        public void Close()
        {
            Sqlite?.Dispose();
            Sqlite = null;
        }

        public void Dispose() => Close();
    }
}
