// Stand-in for SQL Server's T-SQL (see SqlConnection.cs): translates the statements JalriVex sends
// into SQLite, in the order of the rules below; only the forms the program uses.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.SqlClient
{
    internal static class TSql
    {
        internal sealed class Statement
        {
            internal string Sql;
            /// <summary>count_big counts as bigint (long); other counts are int.</summary>
            internal bool BigintCounts;
        }

        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Compiled;

        /// <summary>Statements are translated once; calls come from several threads.</summary>
        private static readonly ConcurrentDictionary<string, Statement> translations = new ConcurrentDictionary<string, Statement>();

        // 1. Server statements, done here: the answer is no SQLite statement.
        private static readonly Regex CreateDatabase = new Regex(@"^\s*CREATE\s+DATABASE\s+\[?(?<name>\w+)\]?", Options);
        private static readonly Regex DropDatabase = new Regex(@"^\s*DROP\s+DATABASE\s*\[?(?<name>\w+)\]?\s*$", Options);
        /// <summary>
        /// Database options (recovery, single user, query store) and constraint drops, which
        /// SQLite has no counterpart for (it drops a table with its constraints).
        /// </summary>
        private static readonly Regex NoOperation = new Regex(@"^\s*ALTER\s+(DATABASE\b|TABLE\s+\S+\s+DROP\s+CONSTRAINT\b)", Options);
        /// <summary>A scalar function that sets a variable to one expression and returns it.</summary>
        private static readonly Regex CreateFunction = new Regex(
            @"^\s*create\s+(?:or\s+alter\s+)?function\s+(?:dbo\.)?(?<name>\w+)\s*\((?<parameters>[^)]*)\)\s*returns\s+(?<type>\w+\s*(?:\([^)]*\))?)" +
            @"[\s\S]*?\bbegin\b[\s\S]*?\bset\s+(?<variable>@\w+)\s*=\s*(?<expression>[\s\S]*?)\s*;\s*return\s+\k<variable>\s*;\s*end\b", Options);

        // 2. Catalog views become derived tables over SQLite's own catalog.
        private static readonly Regex ServerCatalog = new Regex(@"\bsys\.(?<view>databases|schemas|objects|sql_modules)\b", Options);
        private static readonly Regex ColumnsOfTable = new Regex(@"\bINFORMATION_SCHEMA\.COLUMNS\s+WHERE\s+TABLE_NAME\s*=\s*(?<table>'[^']*'|@\w+)", Options);
        private static readonly Regex TableConstraints = new Regex(@"\bINFORMATION_SCHEMA\.TABLE_CONSTRAINTS\b", Options);
        private static readonly Regex DataPath = new Regex(@"\bSERVERPROPERTY\s*\(\s*'instancedefaultdatapath'\s*\)", Options);

        // 3. Table definitions (CREATE TABLE, ALTER TABLE ADD).
        private static readonly Regex TableDefinition = new Regex(@"^\s*(CREATE|ALTER)\s+TABLE\b", Options);
        /// <summary>An SQLite rowid column numbers rows as an identity does and never reuses a number.</summary>
        private static readonly Regex Identity = new Regex(@"\b\w+\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s*PRIMARY\s+KEY", Options);
        private static readonly Regex ColumnForeignKey = new Regex(@"\bFOREIGN\s+KEY\s+(?=REFERENCES\b)", Options);
        /// <summary>T-SQL takes a table constraint without the comma before it.</summary>
        private static readonly Regex ConstraintWithoutComma = new Regex(@"(?<![,(]\s*)\s+(?=CONSTRAINT\s+\w+\s+UNIQUE\s*\()", Options);
        /// <summary>
        /// SQLite keeps whole DECIMAL values as integers, so 100/3 would be 33; REAL divides as
        /// DECIMAL does. (Values then read as double, not decimal.)
        /// </summary>
        private static readonly Regex DecimalColumn = new Regex(@"(?<!\[)\b(DECIMAL|NUMERIC)\b(\s*\(\s*\d+\s*(,\s*\d+\s*)?\))?", Options);
        /// <summary>SQLite reads INTEGER as long; SqlClient reads INTEGER (int) as int.</summary>
        private static readonly Regex IntegerColumn = new Regex(@"(?<!\[)\bINTEGER\b(?!\s+PRIMARY\s+KEY)", Options);

        // 4. Expressions.
        private static readonly Regex ViewDefinition = new Regex(@"^\s*CREATE\s+VIEW\b", Options);
        /// <summary>
        /// The PROCESSES columns CHAMBER and CATEGORY are INT in SQL Server (isnull of INT columns);
        /// in SQLite an expression has no type, so CHAMBER in ('7') would compare a number with text.
        /// </summary>
        private static readonly Regex IntegerViewColumn = new Regex(@"\bisnull\s*\((?<arguments>[^()]*)\)\s+(?<name>CHAMBER|CATEGORY)\b", Options);
        private static readonly Regex Comment = Code(@"--[^\r\n]*");
        private static readonly Regex Dbo = Code(@"\bdbo\.");
        private static readonly Regex IsNull = Code(@"\bisnull\s*\(");
        private static readonly Regex CountBig = Code(@"\bcount_big\s*\(");
        private static readonly Regex DecimalType = new Regex(@"^\s*(DECIMAL|NUMERIC)\s*(\(\s*\d+\s*(,\s*(?<scale>\d+)\s*)?\))?\s*$", Options);
        /// <summary>+ next to a string literal joins strings (SQLite's ||).</summary>
        private static readonly Regex StringPlus = new Regex(@"'(?:[^']|'')*'(?<plus>\s*\+)?|(?<code>\+)(?=\s*')", Options);

        /// <summary>
        /// Null when the statement is done here and SQLite has nothing to run.
        /// </summary>
        internal static Statement Translate(string tsql, SqlConnection connection)
        {
            Match match;
            if ((match = CreateDatabase.Match(tsql)).Success)
                LocalServer.CreateDatabase(match.Groups["name"].Value);
            else if ((match = DropDatabase.Match(tsql)).Success)
                LocalServer.DropDatabase(match.Groups["name"].Value);
            else if ((match = CreateFunction.Match(tsql)).Success)
                LocalServer.CreateFunction(connection, match.Groups["name"].Value,
                    Regex.Matches(match.Groups["parameters"].Value, @"@\w+").Cast<Match>().Select(p => p.Value).ToArray(),
                    "SELECT " + translate(match.Groups["expression"].Value).Sql, scale(match.Groups["type"].Value));
            else if (!NoOperation.IsMatch(tsql))
            {
                // The catalog changes with the databases and functions, so it is not cached.
                return ServerCatalog.IsMatch(tsql)
                    ? translate(ServerCatalog.Replace(tsql, m => catalogView(m.Groups["view"].Value, connection.Catalog)))
                    : translations.GetOrAdd(tsql, translate);
            }
            return null;
        }

        private static Statement translate(string tsql)
        {
            string sql = Comment.Replace(tsql, m => m.Groups["code"].Success ? "" : m.Value);

            sql = ColumnsOfTable.Replace(sql, "(SELECT ${table} AS TABLE_NAME, name AS COLUMN_NAME, cid + 1 AS ORDINAL_POSITION, type AS DATA_TYPE, " +
                "iif(\"notnull\", 'NO', 'YES') AS IS_NULLABLE FROM pragma_table_info(${table}))");
            sql = TableConstraints.Replace(sql, "(SELECT NULL AS constraint_catalog, NULL AS table_name, NULL AS constraint_name WHERE 0)");
            sql = DataPath.Replace(sql, quote(LocalServer.DataFolder + IO.Path.DirectorySeparatorChar));

            if (TableDefinition.IsMatch(sql))
            {
                sql = Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
                sql = ColumnForeignKey.Replace(sql, "");
                sql = ConstraintWithoutComma.Replace(sql, ", ");
                sql = DecimalColumn.Replace(sql, "REAL");
                sql = IntegerColumn.Replace(sql, "INT");
            }

            if (ViewDefinition.IsMatch(sql))
                sql = IntegerViewColumn.Replace(sql, "CAST(ifnull(${arguments}) AS INT) ${name}");
            sql = replaceCode(sql, Dbo, "");
            sql = replaceCode(sql, IsNull, "ifnull(");
            bool bigintCounts = CountBig.Matches(sql).Cast<Match>().Any(m => m.Groups["code"].Success);
            sql = replaceCode(sql, CountBig, "count(");
            sql = replaceCalls(sql, "left", inner =>
            {
                string[] arguments = topLevelArguments(inner);
                return $"substr({arguments[0]}, 1, {arguments[1]})";
            });
            // Hour boundaries crossed, as DateDiff counts them (10:59 to 11:01 is 1).
            sql = replaceCalls(sql, "DateDiff", inner =>
            {
                string[] arguments = topLevelArguments(inner);
                if (!arguments[0].Equals("HOUR", StringComparison.OrdinalIgnoreCase))
                    return $"DateDiff({inner})";
                return $"((CAST(strftime('%s', strftime('%Y-%m-%d %H:00:00', {arguments[2]})) AS INTEGER)" +
                       $" - CAST(strftime('%s', strftime('%Y-%m-%d %H:00:00', {arguments[1]})) AS INTEGER)) / 3600)";
            });
            // avg of integers is an integer in SQL Server (truncated), a real in SQLite.
            sql = replaceCalls(sql, "avg", inner => $"iif(max(typeof({inner}) = 'real'), avg({inner}), sum({inner}) / count({inner}))");
            // SQLite's CAST AS DECIMAL keeps every digit; SQL Server rounds to the scale.
            sql = replaceCalls(sql, "CAST", inner =>
            {
                Match separator = Regex.Match(topLevel(inner), @"\s+as\s+", RegexOptions.IgnoreCase);
                string type = inner.Substring(separator.Index + separator.Length);
                return DecimalType.IsMatch(type)
                    ? $"tsql_decimal({inner.Substring(0, separator.Index)}, {scale(type)})"
                    : $"CAST({inner})";
            });
            sql = StringPlus.Replace(sql, m => m.Groups["code"].Success ? "||" : m.Groups["plus"].Success ? m.Value.Substring(0, m.Value.Length - 1) + "||" : m.Value);
            return new Statement { Sql = sql, BigintCounts = bigintCounts };
        }

        private static string catalogView(string view, string catalog)
        {
            switch (view.ToLowerInvariant())
            {
                case "databases":
                    return $"(SELECT column1 AS name FROM (VALUES {values(LocalServer.Databases)}))";
                case "schemas":
                    return "(SELECT 1 AS schema_id, 'dbo' AS name)";
                case "objects":
                    string[] functionNames = LocalServer.FunctionNames(catalog).ToArray();
                    return "(SELECT name, name AS object_id, iif(type = 'table', 'U', 'V') AS type, iif(type = 'table', 'USER_TABLE', 'VIEW') AS type_desc, 1 AS schema_id " +
                           "FROM sqlite_schema WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!'" +
                           (functionNames.Length == 0 ? "" : $" UNION ALL SELECT column1, column1, 'FN', 'SQL_SCALAR_FUNCTION', 1 FROM (VALUES {values(functionNames)})") + ")";
                default:
                    string[] moduleNames = LocalServer.FunctionNames(catalog).ToArray();
                    return moduleNames.Length == 0 ? "(SELECT NULL AS object_id WHERE 0)" : $"(SELECT column1 AS object_id FROM (VALUES {values(moduleNames)}))";
            }
        }

        private static string values(IEnumerable<string> items) => string.Join(", ", items.Select(item => "(" + quote(item) + ")"));

        private static string quote(string text) => "'" + text.Replace("'", "''") + "'";

        private static int? scale(string type)
        {
            Match decimalType = DecimalType.Match(type);
            return !decimalType.Success ? (int?)null : decimalType.Groups["scale"].Success ? int.Parse(decimalType.Groups["scale"].Value) : 0;
        }

        /// <summary>A pattern whose group "code" matches outside string literals only.</summary>
        private static Regex Code(string pattern) => new Regex(CodePattern(pattern), Options);

        private static string CodePattern(string pattern) => @"'(?:[^']|'')*'|(?<code>" + pattern + ")";

        private static string replaceCode(string sql, Regex code, string replacement) =>
            code.Replace(sql, m => m.Groups["code"].Success ? replacement : m.Value);

        /// <summary>
        /// Replaces each call name(...) outside string literals; replace gets the text between its
        /// parentheses, with the calls in it already replaced.
        /// </summary>
        private static string replaceCalls(string sql, string name, Func<string, string> replace)
        {
            var result = new StringBuilder();
            int done = 0;
            foreach (Match call in Regex.Matches(sql, CodePattern($@"\b{name}\s*\("), RegexOptions.IgnoreCase))
            {
                if (!call.Groups["code"].Success || call.Index < done)
                    continue;
                int open = call.Index + call.Length - 1;
                int close = topLevel(sql.Substring(open + 1)).IndexOf(')');
                if (close < 0)
                    throw new FormatException($"Missing ')' after {name} in: {sql}");
                close += open + 1;
                result.Append(sql, done, call.Index - done).Append(replace(replaceCalls(sql.Substring(open + 1, close - open - 1), name, replace)));
                done = close + 1;
            }
            return result.Append(sql, done, sql.Length - done).ToString();
        }

        /// <summary>
        /// The text with string literals and everything in parentheses blanked ('_'), leaving its
        /// top level; a ')' that closes more than the text opened stays.
        /// </summary>
        private static string topLevel(string sql)
        {
            char[] text = Regex.Replace(sql, "'(?:[^']|'')*'", m => new string('_', m.Length)).ToCharArray();
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                if (character == '(')
                    depth++;
                if (depth > 0)
                    text[i] = '_';
                if (character == ')')
                    depth--;
            }
            return new string(text);
        }

        private static string[] topLevelArguments(string inner)
        {
            string top = topLevel(inner);
            var arguments = new List<string>();
            int start = 0;
            for (int comma = top.IndexOf(','); comma >= 0; start = comma + 1, comma = top.IndexOf(',', start))
                arguments.Add(inner.Substring(start, comma - start).Trim());
            arguments.Add(inner.Substring(start).Trim());
            return arguments.ToArray();
        }
    }
}
