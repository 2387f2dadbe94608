// Stand-in for the SQL Server instance behind System.Data.SqlClient (see SqlConnection.cs): its
// data folder with one SQLite file per database, and the scalar functions created in each
// database, which SQLite runs as functions bound to every connection.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.Data.SqlClient
{
    internal static class LocalServer
    {
        private sealed class ScalarFunction
        {
            internal string Name;
            internal string[] ParameterNames;
            internal string Sql;
            internal int? Scale;
        }

        private const string FileExtension = ".sqlite";

        /// <summary>
        /// SERVERPROPERTY('instancedefaultdatapath'): a folder of the program's Katres folder in
        /// the user's application data folder.
        /// </summary>
        internal static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Katres", "SqlServer");

        /// <summary>
        /// Functions live as long as the process. The program issues its function (create or
        /// alter) each time it builds its database access, before anything uses it.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, ScalarFunction>> functions =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, ScalarFunction>>(StringComparer.OrdinalIgnoreCase);

        internal static string DatabaseFile(string name) => Path.Combine(DataFolder, name + FileExtension);

        internal static IEnumerable<string> Databases =>
            new[] { "master" }.Concat(Directory.Exists(DataFolder)
                ? Directory.GetFiles(DataFolder).Where(f => Path.GetExtension(f) == FileExtension).Select(Path.GetFileNameWithoutExtension)
                : new string[0]);

        internal static IEnumerable<string> FunctionNames(string catalog) =>
            functions.TryGetValue(catalog, out var catalogFunctions) ? catalogFunctions.Keys.ToArray() : new string[0];

        internal static void CreateDatabase(string name)
        {
            if (File.Exists(DatabaseFile(name)))
                throw new InvalidOperationException($"Database '{name}' already exists. Choose a different database name.");
            Directory.CreateDirectory(DataFolder);
            using (var connection = new SQLiteConnection($"Data Source={DatabaseFile(name)}"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA journal_mode=WAL";
                    command.ExecuteNonQuery();
                }
            }
        }

        internal static void DropDatabase(string name)
        {
            if (!File.Exists(DatabaseFile(name)))
                throw new InvalidOperationException($"Cannot drop the database '{name}', because it does not exist or you do not have permission.");
            functions.TryRemove(name, out _);
            foreach (string suffix in new[] { "", "-wal", "-shm" })
                File.Delete(DatabaseFile(name) + suffix);
        }

        /// <summary>
        /// sql is the SQLite SELECT of the function's value, using its parameters by name; scale is
        /// that of a DECIMAL return type.
        /// </summary>
        internal static void CreateFunction(SqlConnection connection, string name, string[] parameterNames, string sql, int? scale)
        {
            var function = new ScalarFunction { Name = name, ParameterNames = parameterNames, Sql = sql, Scale = scale };
            functions.GetOrAdd(connection.Catalog, _ => new ConcurrentDictionary<string, ScalarFunction>(StringComparer.OrdinalIgnoreCase))[name] = function;
            bind(connection.Sqlite, function);
        }

        /// <summary>
        /// Binds tsql_decimal (CAST AS DECIMAL, see TSql) and the database's functions.
        /// </summary>
        internal static void BindFunctions(SqlConnection connection)
        {
            connection.Sqlite.BindFunction(new SQLiteFunctionAttribute("tsql_decimal", 2, FunctionType.Scalar),
                (SQLiteInvokeDelegate)((name, args) => RoundDecimal(args[0], Convert.ToInt32(args[1]))), null);
            if (functions.TryGetValue(connection.Catalog, out var catalogFunctions))
            {
                foreach (ScalarFunction function in catalogFunctions.Values)
                    bind(connection.Sqlite, function);
            }
        }

        /// <summary>
        /// SQL Server's DECIMAL rounds half away from zero on exact decimals; a double such as
        /// 1.45 is taken as the decimal it prints as.
        /// </summary>
        internal static object RoundDecimal(object value, int scale)
        {
            if (value == null || value is DBNull)
                return DBNull.Value;
            return (double)Math.Round(Convert.ToDecimal(value, CultureInfo.InvariantCulture), scale, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The body runs on the calling connection, inside the statement that calls it.
        /// </summary>
        private static void bind(SQLiteConnection sqlite, ScalarFunction function)
        {
            sqlite.BindFunction(new SQLiteFunctionAttribute(function.Name, function.ParameterNames.Length, FunctionType.Scalar),
                (SQLiteInvokeDelegate)((name, args) =>
                {
                    using (SQLiteCommand command = sqlite.CreateCommand())
                    {
                        command.CommandText = function.Sql;
                        for (int i = 0; i < args.Length; i++)
                            command.Parameters.AddWithValue(function.ParameterNames[i], args[i]);
                        object value = command.ExecuteScalar();
                        return function.Scale.HasValue ? RoundDecimal(value, function.Scale.Value) : value;
                    }
                }), null);
        }
    }
}
