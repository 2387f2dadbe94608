// Stand-in for System.Data.SqlClient's command and its parameters (see SqlConnection.cs): runs
// the T-SQL, translated by TSql, on the connection's SQLite database.
using System.Collections.Generic;
using System.Data.SQLite;

namespace System.Data.SqlClient
{
    public sealed class SqlCommand : IDisposable
    {
        private readonly SqlConnection connection;
        private SQLiteCommand command;
        private SqlDataReader reader;

        internal SqlCommand(SqlConnection connection)
        {
            this.connection = connection;
        }

        public string CommandText { get; set; }

        /// <summary>Seconds; 0 waits without limit, as in SqlClient.</summary>
        public int CommandTimeout { get; set; } = 30;

        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        /// <summary>
        /// A statement SQLite has no counterpart for reports -1, as DDL does in SqlClient.
        /// </summary>
        public int ExecuteNonQuery()
        {
            SQLiteCommand sqlite = prepare(out _);
            return sqlite == null ? -1 : sqlite.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (SqlDataReader scalarReader = ExecuteReader())
            {
                return scalarReader.Read() ? scalarReader.GetValue(0) : null;
            }
        }

        public SqlDataReader ExecuteReader()
        {
            SQLiteCommand sqlite = prepare(out bool bigintCounts);
            if (sqlite == null)
            {
                sqlite = command = connection.Sqlite.CreateCommand();
                sqlite.CommandText = "SELECT NULL WHERE 0";
            }
            return reader = new SqlDataReader(sqlite.ExecuteReader(), bigintCounts);
        }

        /// <summary>
        /// Parameters are taken as SqlClient takes AddWithValue values: a DateTime keeps its
        /// clock time (SQLite compares dates as text), a decimal is a number (not text), and a
        /// C# null is a parameter not supplied. Null when the statement needs no SQLite run.
        /// </summary>
        private SQLiteCommand prepare(out bool bigintCounts)
        {
            reader?.Dispose();
            command?.Dispose();
            command = null;
            foreach (KeyValuePair<string, object> parameter in Parameters.Values)
            {
                if (parameter.Value == null)
                    throw new InvalidOperationException($"The parameterized query expects the parameter '{parameter.Key}', which was not supplied.");
            }

            TSql.Statement statement = TSql.Translate(CommandText, connection);
            bigintCounts = statement?.BigintCounts ?? false;
            if (statement == null)
                return null;

            command = connection.Sqlite.CreateCommand();
            command.CommandText = statement.Sql;
            command.CommandTimeout = CommandTimeout == 0 ? 24 * 3600 : CommandTimeout;
            foreach (KeyValuePair<string, object> parameter in Parameters.Values)
            {
                object value = parameter.Value;
                if (value is DateTime dateTime)
                    value = DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
                else if (value is decimal number)
                    value = (double)number;
                command.Parameters.AddWithValue(parameter.Key.StartsWith("@") ? parameter.Key : "@" + parameter.Key, value);
            }
            return command;
        }

        public void Dispose()
        {
            reader?.Dispose();
            command?.Dispose();
        }
    }

    public sealed class SqlParameterCollection
    {
        internal readonly List<KeyValuePair<string, object>> Values = new List<KeyValuePair<string, object>>();

        public void AddWithValue(string parameterName, object value)
        {
            Values.Add(new KeyValuePair<string, object>(parameterName, value));
        }
    }
}
