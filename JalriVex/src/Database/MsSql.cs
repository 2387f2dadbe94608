/*
 * Manages one SQL Server database per product and computer. CheckDatabase builds the connection
 * string, looks the database up on master, creates it if absent and records creation or last-use
 * details in CfgCache. Each query helper calls CheckDatabase first, so the database is ready
 * before any statement runs. Each helper opens its own short-lived SqlConnection and binds an
 * optional name-to-value parameter dictionary. On failure it logs the command text with its
 * parameters instead of throwing, and returns a default such as null, -1, false or an empty table.
 * Schema helpers built on these list objects, columns and constraints and create or recreate
 * tables.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using FennoBex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;

namespace JalriVex.Database
{
    internal static class MsSql
    {
        /// <summary>
        /// Handlers get the status text, then a progress-bar increment, then an initial
        /// progress-bar value, in the order eMessage passes them.
        /// </summary>
        internal static event HandlerMessage eStatusBarMessage;

        /// <summary>
        /// Raises the eStatusBarMessage event with the given parameters.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="incrementProgressBar"></param>
        /// <param name="initProgressBar"></param>
        internal static void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            // With no subscribers the null-conditional call does nothing.
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// {0} is the table name and {1} the column definitions; every table made from it gets an
        /// auto-increment BIGINT ROWID primary key starting at 1 with step 1.
        /// </summary>
        internal static readonly string CREATE_TABLE_PATTERN = @"CREATE TABLE {0} ([ROWID] BIGINT IDENTITY (1,1) PRIMARY KEY, {1})";

        /// <summary>
        /// Formatted once at type initialization: "{0}" is inserted as literal text, so the table
        /// name stays a placeholder, and the column part becomes a FOLDERID foreign key to
        /// FOLDERS.ROWID followed by a new {1}. E.g. Format(pattern, "FILES", "[NAME]
        /// VARCHAR(500)") gives CREATE TABLE FILES ([ROWID] ..., [FOLDERID] BIGINT FOREIGN KEY ...
        /// ON DELETE CASCADE, [NAME] VARCHAR(500)). FOLDERS must exist before such a table is
        /// created, and deleting a folder row deletes its rows.
        /// </summary>
        internal static readonly string CREATE_TABLE_REFERENCE_FOLDER_PATTERN = String.Format(CREATE_TABLE_PATTERN, "{0}", @"[FOLDERID] BIGINT FOREIGN KEY REFERENCES FOLDERS(ROWID) ON DELETE CASCADE, {1}");

        /// <summary>
        /// {0} appears twice, so the table name also names the UNIQUE constraint on VALUE;
        /// inserting a duplicate VALUE fails.
        /// </summary>
        internal static readonly string ENUMERATION_TABLE_CREATE_PATTERN = @"CREATE TABLE {0} ([ROWID] BIGINT IDENTITY (1,1) PRIMARY KEY, [VALUE] INTEGER NOT NULL, [NAME] VARCHAR(50) NOT NULL, [DESCRIPTION_CZ] VARCHAR(500), [DESCRIPTION_DE] VARCHAR(500), [DESCRIPTION_EN] VARCHAR(500), CONSTRAINT {0}_UQ UNIQUE (VALUE))";
        /// <summary>
        /// Recomputed on each read as product name, underscore, computer stamp, so each computer
        /// gets its own database; the name is also spliced directly into CREATE, ALTER and DROP
        /// statements.
        /// </summary>
        internal static string DBname { get => Settings.AssemblyProductName + "_" + SystemInfo.ComputerStamp; }

        /// <summary>
        /// Tri-state: null means not checked yet, or the last lookup failed, or the database was
        /// dropped; true means ready; false means creation failed. Because CheckDatabase only does
        /// work while this is null, a false result stays until dropDatabase resets it.
        /// </summary>
        private static bool? msSqlIsReady = null;

        internal static bool IsReady => msSqlIsReady.HasValue && msSqlIsReady.Value;

        /// <summary>
        /// Runs a server query through execScalar on every read.
        /// </summary>
        internal static string DBdirectory => getDBfilesDirectory();

        /// <summary>
        /// Empty until CheckDatabase fills it; the exec helpers rely on each of them calling
        /// CheckDatabase before opening a connection.
        /// </summary>
        private static string dbConnectionString = "";


        /// <summary>
        /// Serializes the per-row ExecuteNonQuery calls in insertDataTable across threads.
        /// </summary>
        private static volatile object lockage = new object();

        private static readonly object checkLockage = new object();

        internal static bool CheckDatabase()
        {
            // One thread at a time: a second first call waits for the database the first one
            // creates instead of creating it again.
            lock (checkLockage)
            {
                // Later calls skip this block and just return IsReady.
                if (msSqlIsReady == null)
                {
                    dbConnectionString = String.Format(Settings.DatabaseConnectionStringPattern, DBname);
                    // Null here means the lookup threw; neither branch below runs, msSqlIsReady
                    // stays null and the next call tries again.
                    bool? databaseExists = dbExists();
                    if (databaseExists == false)
                    {
                        msSqlIsReady = createDatabase();

                        // msSqlIsReady is set before these calls, so a CheckDatabase reached again
                        // on this thread passes the re-entrant lock and skips this block. These
                        // values are written whatever createDatabase returned.
                        CfgCache.SetParameter(Settings.keyAppVerDbCreate, Settings.AssemblyFileVersion);
                        CfgCache.SetParameter(Settings.keyComputerStampDbCreate, SystemInfo.ComputerStamp);
                        CfgCache.SetParameter(Settings.keyDateDbCreate, Utilities.ToDateString(DateTime.Now));
                    }

                    if (databaseExists == true)
                    {
                        msSqlIsReady = true;

                        CfgCache.SetParameter(Settings.keyAppVerDbLastUsed, Settings.AssemblyFileVersion);
                        CfgCache.SetParameter(Settings.keyComputerStampLastUsed, SystemInfo.ComputerStamp);
                        CfgCache.SetParameter(Settings.keyDateLastUsed, Utilities.ToDateString(DateTime.Now));
                    }

                    if (IsReady)
                    {
                        // execScalar calls CheckDatabase again on this thread; the lock is
                        // re-entrant and msSqlIsReady is set, so it returns at once instead of
                        // recursing.
                        PurgeQueryStore();
                    }
                }
            }

            // Read outside the lock; only a non-null state reaches this point without another pass
            // through the setup block.
            return IsReady;
        }



        /// <summary>
        /// Checks if the database exists
        /// </summary>
        /// <returns>true if exists, false if not</returns>
        private static bool? dbExists()
        {
            // Stays null if anything throws, which lets CheckDatabase tell a failed lookup from a
            // missing database.
            bool? res = null;
            try
            {
                // Connects to master, because the application database may not exist yet.
                using (SqlConnection connection = new SqlConnection(String.Format(Settings.DatabaseConnectionStringPattern, "master")))
                {
                    connection.Open();
                    using (SqlCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT count(*) FROM sys.databases WHERE name=@name";
                        cmd.Parameters.AddWithValue("@name", DBname);
                        // The name is passed as a parameter; exactly one match means it exists.
                        res = (int)cmd.ExecuteScalar() == 1;
                        cmd.Dispose();
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return res;
        }

        /// <summary>
        /// Creates the database in the server's default data path, with data file DBname.mdf and
        /// log file DBnameLog.ldf, each starting at 5 MB and growing by 5 MB. Returns true only
        /// after both CREATE and ALTER succeeded; any exception is logged and gives false.
        /// </summary>
        private static bool createDatabase()
        {
            bool res = false;

            try
            {
                using (SqlConnection connection = new SqlConnection(String.Format(Settings.DatabaseConnectionStringPattern, "master")))
                {
                    connection.Open();

                    using (SqlCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT SERVERPROPERTY('instancedefaultdatapath') AS[DefaultFile]";
                        log.Info(cmd.CommandText);

                        // The file names below are appended directly to this path string.
                        string dbPath = cmd.ExecuteScalar().ToString();
                        cmd.CommandText = @"CREATE DATABASE " + DBname + " ON PRIMARY (NAME = " + DBname + ", FILENAME = '" + dbPath + DBname + ".mdf', SIZE = 5MB, FILEGROWTH = 5MB) LOG ON (NAME = " + DBname + "_Log, FILENAME = '" + dbPath + DBname + "Log.ldf', SIZE = 5MB, FILEGROWTH = 5MB)";
                        log.Info(cmd.CommandText);
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = @"ALTER DATABASE  " + DBname + @" SET RECOVERY SIMPLE"; //Need this so that we can shrink the transaction log
                        log.Info(cmd.CommandText);
                        cmd.ExecuteNonQuery();

                        log.Info("MsSql database " + DBname + " created.");
                        res = true;

                        cmd.Dispose();
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return res;
            }

            return res;
        }



        /// <summary>
        /// Clears the Query Store data of the application database; called once each time
        /// CheckDatabase finds or creates it ready.
        /// </summary>
        private static object PurgeQueryStore()
        {
            return execScalar(@"ALTER DATABASE " + DBname + " SET QUERY_STORE CLEAR");
        }

        /// <summary>
        /// Same server-property query as in createDatabase, but sent over the application database
        /// connection.
        /// </summary>
        private static string getDBfilesDirectory()
        {
            return execScalar(@"SELECT SERVERPROPERTY('instancedefaultdatapath') AS[DefaultFile]").ToString();
        }

        /// <summary>
        /// Streams rows to the callback one at a time while the reader is open, so the callback
        /// must copy what it needs before returning, because the reader moves on at the next Read.
        /// Does nothing if CheckDatabase fails. An exception, including one thrown by the callback,
        /// is logged and swallowed; rows already handled stay handled.
        /// </summary>
        internal static void execDataReader(string cmdText, Action<DbDataReader> doItForEachRow, Dictionary<string, object> commandParameters = null)
        {
            if (CheckDatabase())
            {
                if (Settings.IsDetailedLogging)
                {
                    log.Info(cmdText);
                }

                try
                {
                    using (SqlConnection connection = new SqlConnection(dbConnectionString))
                    {
                        connection.Open();

                        using (SqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.CommandText = cmdText;

                            addParameters(cmd, commandParameters);

                            SqlDataReader reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                doItForEachRow(reader);
                            }

                            cmd.Dispose();
                        }
                        connection.Close();
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"ERROR '{ex.Message}' while execDataReader for SQL command: " + cmdText + @" 
 " + getParametersString(commandParameters));
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row. Returns null when the database is not ready,
        /// when the command fails, or when there are no rows, and DBNull.Value when that column
        /// holds SQL NULL.
        /// </summary>
        internal static object execScalar(string cmdText, Dictionary<string, object> commandParameters = null)
        {
            object res = null;

            if (CheckDatabase())
            {
                if (Settings.IsDetailedLogging)
                {
                    log.Info(cmdText);
                }

                try
                {
                    using (SqlConnection connection = new SqlConnection(dbConnectionString))
                    {
                        connection.Open();
                        using (SqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.CommandText = cmdText;

                            addParameters(cmd, commandParameters);

                            res = cmd.ExecuteScalar();
                            cmd.Dispose();
                        }
                        connection.Close();
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"ERROR '{ex.Message}' while execScalar for SQL command: " + cmdText + @" 
 " + getParametersString(commandParameters));

                }
            }

            return res;
        }

        /// <summary>
        /// Returns the affected row count, or -1 when the database is not ready or the command
        /// fails. ADO.NET also returns -1 for statements that are not INSERT, UPDATE or DELETE,
        /// such as DDL, so -1 alone does not mean failure. A null commandTimeout keeps the provider
        /// default. With logIt set, the statement and its parameters are written at Warn level only
        /// after it ran without throwing.
        /// </summary>
        internal static int execNonQuery(string cmdText, Dictionary<string, object> commandParameters = null, bool logIt = false, int? commandTimeout = null)
        {
            int res = -1;

            if (CheckDatabase())
            {
                if (Settings.IsDetailedLogging)
                {
                    log.Info(cmdText);
                }

                try
                {
                    using (SqlConnection connection = new SqlConnection(dbConnectionString))
                    {
                        connection.Open();
                        using (SqlCommand cmd = connection.CreateCommand())
                        {
                            if (commandTimeout != null)
                            {
                                cmd.CommandTimeout = commandTimeout.Value;
                            }

                            addParameters(cmd, commandParameters);
                            cmd.CommandText = cmdText;

                            res = cmd.ExecuteNonQuery();

                            cmd.Dispose();
                            if (logIt)
                            {
                                log.Warn(cmdText + @" 
 " + getParametersString(commandParameters));
                            }
                        }
                        connection.Close();
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"ERROR '{ex.Message}' while execNonQuery for SQL command: " + cmdText + @" 
 " + getParametersString(commandParameters));

                }
            }

            return res;
        }

        /// <summary>
        /// Binds each dictionary entry by name, with the SQL type inferred from the value's .NET
        /// type. Keys must match the names used in the command text, including the @ prefix. A null
        /// dictionary adds nothing.
        /// </summary>
        private static void addParameters(SqlCommand cmd, Dictionary<string, object> commandParameters = null)
        {
            if (commandParameters != null)
            {
                foreach (KeyValuePair<string, object> item in commandParameters)
                {
                    cmd.Parameters.AddWithValue(item.Key, item.Value);
                }
            }
        }


        /// <summary>
        /// Formats the parameters for log messages, one per line after a tab, as name='value';
        /// gives an empty string for a null dictionary.
        /// </summary>
        private static string getParametersString(Dictionary<string, object> commandParameters = null)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (commandParameters != null)
            {
                foreach (KeyValuePair<string, object> item in commandParameters)
                {
                    stringBuilder.Append(@"
	" + string.Format("{0}='{1}'", item.Key, item.Value));
                }
            }
            return stringBuilder.ToString();
        }


        /// <summary>
        /// Splits the result into tables of at most pageSize rows. Each Fill runs the query again
        /// and skips startRecord rows. E.g. pageSize 100 over 250 rows: Fill(0,100) gives 100,
        /// Fill(100,100) 100, Fill(200,100) 50, and Fill(300,100) gives 0, which ends the loop with
        /// 3 tables. Pages collected before an exception are still returned, because the list is
        /// created outside the try.
        /// </summary>
        internal static DataTable[] getDataTables(string cmdText, int pageSize, Dictionary<string, object> commandParameters = null)
        {
            List<DataTable> dataTableList = new List<DataTable>();

            if (CheckDatabase())
            {
                if (Settings.IsDetailedLogging)
                {
                    log.Info(cmdText);
                }

                try
                {
                    using (SqlConnection connection = new SqlConnection(dbConnectionString))
                    {
                        connection.Open();
                        using (SqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.CommandText = cmdText;
                            if (commandParameters != null)
                            {
                                foreach (KeyValuePair<string, object> item in commandParameters)
                                {
                                    cmd.Parameters.AddWithValue(item.Key, item.Value);
                                }
                            }

                            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(cmd);

                            var rows = 1;
                            var pageNumber = 0;
                            while (rows > 0)
                            {
                                DataTable dt = new DataTable();

                                // The post-increment advances pageNumber after computing this
                                // page's start offset.
                                rows = sqlDataAdapter.Fill(pageNumber++ * pageSize, pageSize, dt);
                                if (rows > 0)
                                {
                                    dataTableList.Add(dt);
                                }
                            }

                            cmd.Dispose();
                        }
                        connection.Close();
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"ERROR '{ex.Message}' while executing getDataTables : " + cmdText + @"  
 " + getParametersString(commandParameters));

                }
            }

            return dataTableList.ToArray();
        }




        /// <summary>
        /// Fills one table with the whole result. A new empty table comes back when the database is
        /// not ready or the command fails.
        /// </summary>
        internal static DataTable getDataTable(string cmdText, Dictionary<string, object> commandParameters = null)
        {
            DataTable dataTable = new DataTable();

            if (CheckDatabase())
            {
                if (Settings.IsDetailedLogging)
                {
                    log.Info(cmdText);
                }

                try
                {
                    using (SqlConnection connection = new SqlConnection(dbConnectionString))
                    {
                        connection.Open();
                        using (SqlCommand cmd = connection.CreateCommand())
                        {
                            cmd.CommandText = cmdText;
                            if (commandParameters != null)
                            {
                                foreach (KeyValuePair<string, object> item in commandParameters)
                                {
                                    cmd.Parameters.AddWithValue(item.Key, item.Value);
                                }
                            }

                            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(cmd);
                            sqlDataAdapter.Fill(dataTable);

                            cmd.Dispose();
                        }
                        connection.Close();
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"ERROR '{ex.Message}' in SQLgetDataTable while executing : " + cmdText + @"  
 " + getParametersString(commandParameters));

                }
            }

            return dataTable;
        }


        internal static bool insertDataTable(string insertStatement, DataTable dataTable, RedasDbfImportDateTimeHelper dateTimeHelper)
        {
            bool res = false;

            if (CheckDatabase())
            {
                if (Settings.IsDetailedLogging)
                {
                    log.Info($"Executing '{insertStatement}' for {dataTable.Rows.Count} rows");
                }

                // Reused for every row, so after an exception the log shows the parameters of the
                // row that was being inserted.
                Dictionary<string, object> commandParameters = new Dictionary<string, object>();

                try
                {
                    using (SqlConnection connection = new SqlConnection(dbConnectionString))
                    {
                        connection.Open();


                        res = true;
                        foreach (DataRow dataRow in dataTable.Rows)
                        {

                            using (SqlCommand cmd = connection.CreateCommand())
                            {
                                commandParameters.Clear();
                                foreach (DataColumn dataColumn in dataTable.Columns)
                                {
                                    commandParameters.Add("@" + dataColumn.ColumnName, dataRow[dataColumn]);
                                }

                                if (dateTimeHelper.IsDateTimeColumn)
                                {
                                    commandParameters.Add("@DATETIMECONVERTED", dateTimeHelper.getDateTimeConverted(dataRow));
                                }

                                addParameters(cmd, commandParameters);

                                cmd.CommandText = insertStatement;
                                lock (lockage)
                                {
                                    // && short-circuits: once one row affects anything other than
                                    // exactly one row, res is false and ExecuteNonQuery is not
                                    // called for any later row. E.g. with 3 rows where row 2
                                    // inserts 0 rows, row 3 is never sent.
                                    res = res && cmd.ExecuteNonQuery() == 1;
                                }

                                cmd.Dispose();
                            }
                        }
                        connection.Close();
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"ERROR '{ex.Message}' in insertDataTable while executing : " + insertStatement + @" 
 " + getParametersString(commandParameters));

                }
            }

            return res;
        }


        /// <summary>
        /// whereCondition is appended right after the table name, so it must start with a space,
        /// e.g. " WHERE X=1". count_big returns bigint, which unboxes to long. A null result from a
        /// failed or not-ready query becomes 0.
        /// </summary>
        internal static long getRowsCount(string tblName, string whereCondition = "")
        {
            object res = execScalar($@"select count_big(1) from {tblName}{whereCondition}");
            if (res == null)
            {
                return 0;
            }

            return (long)res;
        }


        /// <summary>
        /// Lists object names in the dbo schema whose sys.objects type code matches dbType. Unknown
        /// gives an empty code, so it lists nothing.
        /// </summary>
        internal static string[] getDBobjects(DatabaseObjectType dbType = DatabaseObjectType.Table)
        {
            List<string> list = new List<string>();

            if (CheckDatabase())
            {
                DataTable dataTable = getDataTable($@"SELECT name FROM sys.objects where schema_id=(select schema_id from sys.schemas where name='dbo') and type ='{getObjectType(dbType)}'");
                foreach (DataRow row in dataTable.Rows)
                {
                    list.Add((string)row[0]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Takes any module whose type_desc contains "function", covering scalar and table-valued
        /// kinds, in every schema.
        /// </summary>
        internal static string[] getDBfunctions()
        {
            List<string> list = new List<string>();

            if (CheckDatabase())
            {
                DataTable dataTable = getDataTable($@"SELECT o.name FROM sys.sql_modules m INNER JOIN sys.objects o ON m.object_id = o.object_id WHERE o.type_desc like '%function%'");
                foreach (DataRow row in dataTable.Rows)
                {
                    list.Add((string)row[0]);
                }
            }

            return list.ToArray();
        }

        internal static string[] getConstraints(string tblName)
        {
            List<string> list = new List<string>();

            if (CheckDatabase())
            {
                // A null table name is sent as an empty string, so the parameter always has a
                // value.
                DataTable dataTable = getDataTable(@"SELECT constraint_name FROM information_schema.table_constraints WHERE constraint_catalog =@dbName AND table_name=@tblName",
                    new Dictionary<string, object> { { "@dbName", DBname }, { "@tblName", tblName ?? string.Empty } });
                foreach (DataRow row in dataTable.Rows)
                {
                    list.Add((string)row[0]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Turns the enum into the sys.objects type code: U for a user table, V for a view, and an
        /// empty string for anything else.
        /// </summary>
        private static string getObjectType(DatabaseObjectType dbType)
        {
            string res = "";
            switch (dbType)
            {
                case DatabaseObjectType.Table:
                    {
                        res = "U";
                        break;
                    }
                case DatabaseObjectType.View:
                    {
                        res = "V";
                        break;
                    }
            }

            return res;
        }

        /// <summary>
        /// Table names are compared case-insensitively, and only dbo tables count, not views. If
        /// the table exists and forceRecreate is false, returns true. With forceRecreate and
        /// commands, drops it, then the recursive call runs the commands. With forceRecreate and no
        /// commands, returns false and leaves the table alone. If the table is missing, runs each
        /// command (logged at Warn), then checks once more without commands, so the result shows
        /// whether creation worked and recursion stops. Missing with no commands returns false.
        /// </summary>
        internal static bool checkTable(string tableName, string[] tableCreateCommands = null, bool forceRecreate = false)
        {
            if (getDBobjects().Any(t => t.ToUpper() == tableName.ToUpper()))
            {
                if (forceRecreate)
                {
                    if (tableCreateCommands != null && tableCreateCommands.Length > 0)
                    {
                        execNonQuery($"drop table {tableName}");
                        return checkTable(tableName, tableCreateCommands);
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            else
            {
                if (tableCreateCommands != null && tableCreateCommands.Length > 0)
                {
                    foreach (string createCommand in tableCreateCommands)
                    {
                        execNonQuery(createCommand, null, true);
                    }

                    return checkTable(tableName);
                }

                return false;
            }
        }


        internal static List<string> getColumns(string tableName)
        {
            // Single quotes are doubled for the SQL literal, e.g. O'X becomes O''X. Matches the
            // table name in every schema of the current database.
            return getListString($"SELECT column_name FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='{tableName?.Replace("'", "''")}'");
        }


        /// <summary>
        /// Collects the value in column columnNumber of each row, with DBNull for NULLs. The list
        /// is empty when not ready, or partial if the reader fails midway.
        /// </summary>
        internal static List<object> getList(string cmdText, int columnNumber = 0)
        {
            List<object> res = new List<object>();
            execDataReader(cmdText, (r) =>
            {
                res.Add(r[columnNumber]);
            });

            return res;
        }

        /// <summary>
        /// Converts each value from getList with ToString.
        /// </summary>
        internal static List<string> getListString(string cmdText, int columnNumber = 0)
        {
            List<string> res = new List<string>();
            foreach (object item in getList(cmdText, columnNumber))
            {
                res.Add(item.ToString());
            }

            return res;
        }

        /// <summary>
        /// Matches on the full .NET type name. Decimal gets the precision and scale from Settings,
        /// and String is capped at 500 characters. Any other type returns its own .NET name
        /// unchanged, e.g. "System.Int64".
        /// </summary>
        internal static string getMsSqlType(Type dataType)
        {
            switch (dataType.ToString())
            {
                case "System.Decimal":
                    {
                        return String.Format("DECIMAL({0},{1})", Settings.NumericInternalPrecision, Settings.NumericInternalScale);
                    }
                case "System.Int32":
                    {
                        return "INTEGER";
                    }
                case "System.String":
                    {
                        return "VARCHAR(500)";
                    }
                case "System.Byte":
                    {
                        return "TINYINT";
                    }
                case "System.Boolean":
                    {
                        return "BIT";
                    }
                case "System.DateTime":
                    {
                        return "DATETIME";
                    }
                default:
                    {
                        return dataType.ToString();
                    }
            }
        }

        /// <summary>
        /// Works from master because a database cannot be dropped while connected to it. On
        /// success, resets msSqlIsReady to null, so the next CheckDatabase finds the database
        /// missing and creates it again. On an exception, logs it, returns false and leaves
        /// msSqlIsReady as it was.
        /// </summary>
        internal static bool dropDatabase()
        {
            bool res = false;
            string dbPath = "";
            try
            {
                log.Warn("Droping database " + DBname);

                using (SqlConnection connection = new SqlConnection(String.Format(Settings.DatabaseConnectionStringPattern, "master")))
                {
                    connection.Open();

                    using (SqlCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT SERVERPROPERTY('instancedefaultdatapath') AS[DefaultFile]";
                        log.Info(cmd.CommandText);
                        dbPath = cmd.ExecuteScalar().ToString();
                        log.Info($"dbPath:'{dbPath}'");


                        // SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back and disconnects other
                        // sessions, so the DROP is not blocked by open connections.
                        cmd.CommandText = @"ALTER DATABASE " + DBname + @" SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
                        log.Info(cmd.CommandText);
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "drop database" + $"[{DBname}]";
                        log.Info(cmd.CommandText);
                        cmd.ExecuteNonQuery();

                        cmd.Dispose();
                    }
                    connection.Close();
                }

                msSqlIsReady = null;
                log.Warn("Droping  database " + DBname + " done.");

                res = true;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                return res;
            }

            return res;
        }



        /// <summary>
        /// Builds an HTML table with one row per dbo object, ordered by name. Tables and views get
        /// a row-count cell, then one cell per INFORMATION_SCHEMA.COLUMNS field of each of their
        /// columns, e.g. "Column TABLE_NAME: FILES". Other object types get an empty row.
        /// </summary>
        internal static string GetMsSqlDescription()
        {
            DataTable dt = MsSql.getDataTable(@"SELECT * FROM sys.objects where schema_id=(select schema_id from sys.schemas where name='dbo') order by NAME");
            StringBuilder res = new StringBuilder();

            res.Append("<table>");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var name = dt.Rows[i]["NAME"].ToString();

                res.Append("<tr>");

                // The type column is fixed-width and padded, so "U " is trimmed to "U" before
                // comparing.
                if (dt.Rows[i]["TYPE"].ToString().Trim() == "U" || dt.Rows[i]["TYPE"].ToString().Trim() == "V")
                {
                    res.Append(string.Format(@"<td>Rows:{0}</td>", MsSql.getRowsCount(name)));
                    DataTable dt1 = MsSql.getDataTable(@"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME=@name",
                        new Dictionary<string, object> { { "@name", name } });

                    for (int j = 0; j < dt1.Rows.Count; j++)
                    {
                        for (int k = 0; k < dt1.Columns.Count; k++)
                        {
                            res.Append(string.Format(@"<td>Column {0}: {1}</td>", dt1.Columns[k], dt1.Rows[j][k]));
                        }
                    }
                }

                res.Append("</tr>");
            }
            res.Append("</table>");

            return res.ToString();
        }

    }
}
