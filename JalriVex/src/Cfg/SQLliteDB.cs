/*
 * Keeps application settings as key/value rows of a CONFIG table in a local SQLite file and
 * mirrors them in an in-memory cache. SQLliteFactory owns one lazily opened connection and wraps
 * queries; most wrappers log errors and return null, empty or false instead of throwing.
 * ConfigTable reads and writes rows by key or ROWID. CfgCache first fills its dictionary with the
 * default rows of every settings block, then overwrites them from CONFIG once SQLliteDB reports
 * the table ready, and writes later changes back through ConfigTable. SQLliteDB checks or creates
 * the table and compares a stored machine stamp with the current one, deleting the keys listed in
 * Settings.licEntries when they differ.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using JalriVex.Common;
using FennoBex;

namespace JalriVex.Cfg
{
    /// <summary>
    /// Readiness state for the CONFIG table; CfgCache reads from the database only after IsReady
    /// turns true.
    /// </summary>
    static class SQLliteDB
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        internal static readonly string DB_ERROR_MESSAGE = "Error while connecting/creating SqlLite database! Please check the error-log and contact support.";
        /// <summary>
        /// Set by CheckAndInitDatabase and cleared by dropDatabase.
        /// </summary>
        internal static bool databaseIsReady = false;
        /// <summary>
        /// Makes the stamp comparison run only on the first ready check, as long as this stays
        /// true.
        /// </summary>
        internal static bool hwChecked = false;

        internal static bool CheckAndInitDatabase() {
            // checkTable creates CONFIG when it is missing; a null result counts as not ready.
            bool? tblExists = SQLliteFactory.Instance?.checkTable(
                ConfigTable.TableName,
                ConfigTable.CreateCommand);

            databaseIsReady = (tblExists ?? false);

            //  ensure running application on the same hardware as first execution
            if (databaseIsReady && !hwChecked) {
                hwChecked = true;
                // Reads the stamp stored under the key Settings.PcId; when there is no row,
                // nothing is compared.
                var valueInDb = SQLliteFactory.Instance.getListString($"select HODNOTA from CONFIG where KLIC='{Settings.PcId}'");
                // licEntries is placed inside IN (...), so it must already be a comma-separated
                // list of quoted keys.
                if (valueInDb.Count > 0 && valueInDb[0] != SystemInfo.ComputerStamp) {
                    log.Warn("Unknown hardware!");
                    SQLliteFactory.Instance.executeScalar($"delete from CONFIG where KLIC in ({Settings.licEntries})");
                }
            }
            return IsReady;
        }

        /// <summary>
        /// Renders every CONFIG row as an HTML table row, key then value, ordered by KLIC; an empty
        /// table yields only the table tags.
        /// </summary>
        internal static string GetSqlLiteDescription()
        {
            var sb = new StringBuilder();
            sb.Append("<table>");
            SQLliteFactory.Instance.execDataReader("select * from CONFIG order by KLIC", dataReader =>
            {
                sb.Append($"<tr><td>{dataReader["KLIC"]}</td><td>{dataReader["HODNOTA"]}</td></tr>");
            });

            sb.Append("</table>");
            return sb.ToString();

        }

        internal static bool IsReady => databaseIsReady;

        /// <summary>
        /// Copies every CONFIG row into the cache, overwriting defaults that share a key and adding
        /// keys that have no default. Returns false without reading in design mode or before the
        /// table is ready; otherwise it returns true, even when the table is empty or the read
        /// fails.
        /// </summary>
        internal static bool updateCacheByDatabase(Dictionary<string, string> cache) {
            if (Settings.IsDesignMode) 
                return false;
            if (!IsReady) 
                return false;
            SQLliteFactory.Instance?.execDataReader(
                "select * from CONFIG order by KLIC", dataReader => {
                    var name = dataReader["KLIC"].ToString();
                    var value = dataReader["HODNOTA"].ToString();
                    if (!cache.ContainsKey(name))
                        cache.Add(name, value);
                    else
                        cache[name] = value;
                });
            return true;
        }

        /// <summary>
        /// Closes and discards the shared connection before deleting the file; DoEvents and the 200
        /// ms sleep come between the close and the delete. If the delete throws, it logs and
        /// returns false. databaseIsReady is cleared only on success, and the next Instance access
        /// creates a new file.
        /// </summary>
        internal static bool dropDatabase()
        {
            var ret = false;
            try {
                SQLliteFactory.InstanceDispose();
                Application.DoEvents();
                System.Threading.Thread.Sleep(200);
                log.Info($"Deleting database file {SQLliteFactory.configDBfileName}");
                File.Delete(SQLliteFactory.configDBfileName);
                databaseIsReady = false;
                ret = true;
            }
            catch (Exception e) {
                log.Error(e);
            }

            return ret;
        }
    }

    /// <summary>
    /// Row access to CONFIG. KLIC is unique, so each key has at most one row, and getRowId looks a
    /// key up before it inserts it.
    /// </summary>
    static class ConfigTable
    {
        internal const string TableName = "CONFIG";
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        internal static readonly string CreateCommand = $"CREATE TABLE {TableName} (ROWID INTEGER, KLIC TEXT NOT NULL, HODNOTA TEXT, POPIS TEXT, PRIMARY KEY(ROWID AUTOINCREMENT), UNIQUE(KLIC))";

        /// <summary>
        /// Returns a ConfigRow with RowId 0 and null strings when no row matches; NULL columns in a
        /// found row become 0 or "".
        /// </summary>
        internal static ConfigRow getRowById(long rowId) {
            ConfigRow row = new ConfigRow();
            var commandText = string.Format("select * from {0} where ROWID={1}", TableName, rowId);
            SQLliteFactory.Instance?.execDataReader(commandText, dataReader => {
                row.RowId = dataReader["ROWID"].Equals(DBNull.Value) ? 0 : Convert.ToInt64(dataReader["ROWID"]);
                row.Klic = dataReader["KLIC"].Equals(DBNull.Value) ? "" : dataReader["KLIC"].ToString();
                row.Hodnota = dataReader["HODNOTA"].Equals(DBNull.Value) ? "" : dataReader["HODNOTA"].ToString();
                row.Popis = dataReader["POPIS"].Equals(DBNull.Value) ? "" : dataReader["POPIS"].ToString();
            });
            return row;
        }

        /// <summary>
        /// RowId 0 marks a row that was never found, so nothing is written and false is returned;
        /// true means exactly one row changed.
        /// </summary>
        internal static bool Update(ConfigRow row) {
            if (row.RowId == 0)
                return false;
            using (var command = SQLliteFactory.Instance?.sqlLiteDatabaseConnection.CreateCommand()) {
                command.Parameters.Clear();
                command.CommandText = "update CONFIG set KLIC=@KLIC, HODNOTA=@HODNOTA , POPIS=@POPIS where ROWID=@ROWID";
                command.Parameters.AddWithValue("@ROWID", row.RowId);
                command.Parameters.AddWithValue("@KLIC", row.Klic);
                command.Parameters.AddWithValue("@HODNOTA", row.Hodnota);
                command.Parameters.AddWithValue("@POPIS", row.Popis);
                return command.ExecuteNonQuery() == 1;
            } 
        }

        /// <summary>
        /// When the key is missing and insertIfNeeded is true, inserts a row holding only KLIC and
        /// looks it up again with insertIfNeeded false, so the recursion goes only one level deep.
        /// Returns 0 when the key is absent and no insert was asked for, or when the insert did not
        /// produce a row.
        /// </summary>
        internal static long getRowId(string klic, bool insertIfNeeded = true) {
            // The key is spliced into the SQL text, so its apostrophes are doubled first: a'b
            // becomes a''b.
            var klicSql = klic?.Replace("'", "''");
            object rowId = SQLliteFactory.Instance?.executeScalar($"select ROWID from CONFIG where KLIC='{klicSql}'");

            if (insertIfNeeded && rowId == null) {
                SQLliteFactory.Instance?.executeScalar($"insert into CONFIG (KLIC) values ('{klicSql}')");
                rowId = getRowId(klic, false);
            }
            // executeScalar returns null both when no row matches and on error; both cases map to
            // 0.
            return (rowId != null) ? Convert.ToInt64(rowId) : 0L;
        }

        /// <summary>
        /// With insertIfNeeded false, an unknown key yields the empty row with RowId 0.
        /// </summary>
        internal static ConfigRow getRow(string klic, bool insertIfNeeded) {
            return getRowById(getRowId(klic, insertIfNeeded));
        }

        /// <summary>
        /// The whole row is read first and written back, so KLIC and POPIS keep their stored
        /// values.
        /// </summary>
        internal static void setAttributeValue(string klic, string hodnota) {
            var row = getRow(klic, true);
            row.Hodnota = hodnota;
            Update(row);
        }
    }

    /// <summary>
    /// The dictionary and flags are static and shared by every instance; the instance members give
    /// a per-block view, as used by CfgCacheBlock.
    /// </summary>
    abstract class CfgCache
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Uses the default Dictionary comparer, so keys are case-sensitive.
        /// </summary>
        static Dictionary<string, string> cache = new Dictionary<string, string>();
        /// <summary>
        /// Built with SystemInfo.ComputerStamp; only the encrypted parameter methods below use it.
        /// </summary>
        static FennoBex.StringCipher decoder = new FennoBex.StringCipher(SystemInfo.ComputerStamp);
        /// <summary>
        /// cacheIsReady means the defaults are loaded; configDbReady means the database values have
        /// also been merged. Reset clears both.
        /// </summary>
        static bool configDbReady = false;
        static bool cacheIsReady = false;
        /// <summary>
        /// The rows of one settings block, set by assignBlock; null until then.
        /// </summary>
        List<ConfigRow> parameters;

        static readonly HashSet<string> runtimeFlags = new HashSet<string>();

        /// <summary>
        /// True only the first time a flag is registered in this process.
        /// </summary>
        internal static bool RegisterRuntimeFlag(string flag)
        {
            // The set is only ever touched under a lock on itself. HashSet.Add returns false for a
            // flag already present.
            lock (runtimeFlags)
                return runtimeFlags.Add(flag);
        }

        /// <summary>
        /// After this, the next GetParameter call reloads the defaults and merges the database
        /// again.
        /// </summary>
        internal static void Reset()
        {
            configDbReady = false;
            cacheIsReady = false;
            cache.Clear();
        }

        /// <summary>
        /// Lists entries in dictionary enumeration order, not sorted by key the way
        /// GetSqlLiteDescription is.
        /// </summary>
        internal static string GetDescription()
        {
            var sb = new StringBuilder();
            sb.Append("<table>");
            foreach (var item in cache) {
                sb.Append($"<tr><td>{item.Key}</td><td>{item.Value}</td></tr>");
            }
            sb.Append("</table>");

            return sb.ToString();

        }

        /// <summary>
        /// A key already in the cache keeps its value, so when blocks share a key the block
        /// enumerated first wins. Always returns true.
        /// </summary>
        static bool initCache() {
            foreach (var row in SettingsBlockUtils.GetSettingsOfAllBlocks())
                if (!cache.ContainsKey(row.Klic))
                    cache.Add(row.Klic, row.Hodnota);
            return true;
        }

        internal static string GetParameter(string name) {

            // The defaults load on the first call. The database merge is then retried on every
            // call until updateCacheByDatabase returns true.
            if (!configDbReady) {  //  inicializace db  - magie 
                if (!cacheIsReady)
                    cacheIsReady = initCache();
                configDbReady = cacheIsReady && SQLliteDB.updateCacheByDatabase(cache);
            }

            // A missing key makes the indexer throw KeyNotFoundException, which the catch turns
            // into string.Empty.
            try {
                return cache[name];
            }
            catch {
                return string.Empty;
            }
        }


        internal static bool GetParameterChecked(string name)
        {
            // Reads the part before the first '|'; a value with no '|' is read whole.
            return CommonUtilities.toBooleanForce(GetParameter(name).Split('|')[0]);
        }

        internal static System.Drawing.Color GetParameterCheckedColor(string name)
        {
            try {
                // Takes the second '|'-separated part; a value with no '|' throws
                // IndexOutOfRangeException. Every failure is logged and gives Color.Gray.
                return Utilities.toRGBcolor(GetParameter(name).Split('|')[1]);
            }
            catch (Exception e) {
                log.Error(e);
            }

            return System.Drawing.Color.Gray;
        }

        internal static string GetParameterElektroUnit {
            get { return GetParameter(Settings.keyElektroUnit); }
        }

        internal static string GetParameterHeatUnit {
            get { return GetParameter(Settings.keyHeatUnit); }
        }

        internal static string GetParameterWaterUnit {
            get { return GetParameter(Settings.keyWaterUnit); }
        }

        internal static string GetParameterCurrency {
            get { return GetParameter(Settings.keyCurrency); }
        }

        internal static string Language {
            // Never triggers the load itself: until some GetParameter call has merged the
            // database, it returns the Settings default.
            get {
                string v = Settings.DefaultLanguage;  // the default, so the program runs without the database
                if (configDbReady) 
                    v = GetParameter(Settings.keyLanguage);
                if (CommonUtilities.IsNullOrEmpty(v)) v = "CZ";  // a default to be safe
                return v;
            }
        }

        internal static string Culture {
            get {
                string v = Settings.DefaultCultureInfo; // the default for running without the database
                if (configDbReady) 
                    v = GetParameter(Settings.keyCulture);
                if (CommonUtilities.IsNullOrEmpty(v)) v = "cs-CZ";
                return v;
            }
        }

        /// <summary>
        /// An unrecognised culture name makes the CultureInfo constructor throw.
        /// </summary>
        internal static System.Globalization.CultureInfo getCultureInfo() {
            return new System.Globalization.CultureInfo(CfgCache.Culture);
        }

        public static string Currency {
            // Unlike Language and Culture, an empty stored value is returned as it is; "CZK"
            // applies only before the merge.
            get {
                string v = "CZK";
                if (configDbReady) v = GetParameter(Settings.keyCurrency);
                return v;
            }
        }

        public static bool CommodityValuesAsMoney {
            get {
                bool b = false;
                if (configDbReady) {
                    b = CommonUtilities.toBooleanForce(GetParameter(Settings.keyCommodityValuesAsMoney));
                }
                return b;
            }
        }

        public static string AdminPassword { get { return Settings.AdminModusPassword; } }
        /// <summary>
        /// Calls GetParameter directly, so reading this property can itself trigger the cache load.
        /// </summary>
        public static bool NoAutoCheckRep { get { return CommonUtilities.toBooleanForce(GetParameter(Settings.keyNoAutoCheckRep)); } }

        /// <summary>
        /// Decrypts the stored value and converts it to the enum; any exception is logged as a
        /// warning and yields the enum default.
        /// </summary>
        internal static FennoBex.LicenseValueClient GetLicGranted()
        {
            var ret = default(FennoBex.LicenseValueClient);
            try {
                ret = FennoBex.CommonUtilities.GetEnumn<FennoBex.LicenseValueClient>(GetParameterEncrypted(Settings.licGranted));
            }
            catch (Exception e) {
                log.Warn(e);
            }
            return ret;
        }

        /// <summary>
        /// Works like GetLicGranted, but failures yield the default without being logged.
        /// </summary>
        internal static FennoBex.LicenseStatus GetLicStatus()
        {
            var ret = default(FennoBex.LicenseStatus);
            try {
                ret = FennoBex.CommonUtilities.GetEnumn<FennoBex.LicenseStatus>(GetParameterEncrypted(Settings.licStatus));
            }
            catch {
            }
            return ret;
        }

        /// <summary>
        /// The cache always takes the new value. A CONFIG row is created or updated only after the
        /// merge, and only when its stored value differs. Before the merge the value lives in
        /// memory alone, and the merge overwrites it with the database value for that key if one
        /// exists.
        /// </summary>
        internal static void SetParameter(string pName, string value)
        {
            cache[pName] = value; // always
            if (configDbReady) {  //  update database 
                var row = ConfigTable.getRow(pName, true);
                if (row.Hodnota != cache[pName]) {
                    row.Hodnota = cache[pName];
                    ConfigTable.Update(row);
                }
            }
        }

        internal CfgCache()
        {
        }

        internal void assignBlock(List<ConfigRow> parameters)
        {
            this.parameters = parameters;
        }

        public List<ConfigRow> Parameters => parameters;

        /// <summary>
        /// Adds the defaults without setting cacheIsReady, so GetParameter still runs its own load
        /// later; keys already present are left untouched.
        /// </summary>
        public void InitParams() {
            initCache();
        }

        /// <summary>
        /// These instance wrappers work on the static cache, so values are shared across all
        /// blocks.
        /// </summary>
        public void SetParamValue(string pName, string value)
        {
            SetParameter(pName, value);
        }

        public string GetParamValue(string name)
        {
            return GetParameter(name);
        }

        private static string GetParameterEncrypted(string pName)
        {
            // The cache holds the encrypted text; only reads through here return plain text.
            return decoder.Decrypt(GetParameter(pName));
        }

        internal static void SetParameterEncrypted(string pName, string value)
        {
            // Encrypts before storing, so both the cache and CONFIG hold the encrypted text.
            SetParameter(pName, decoder.Encrypt(value));
        }
    }

    /// <summary>
    /// The cache seen through one settings block, as the settings dialogs edit it.
    /// </summary>
    sealed class CfgCacheBlock : CfgCache
    {
        /// <summary>
        /// A block that GetBlockOfSettings does not map makes this constructor throw
        /// NotImplementedException.
        /// </summary>
        internal CfgCacheBlock(SettingsBlock settingsBlock)
        {
            assignBlock(settingsBlock.GetBlockOfSettings());
        }
    }

    /// <summary>
    /// Mirrors one CONFIG row; RowId 0 means the row is not stored.
    /// </summary>
    public class ConfigRow
    {
        internal long RowId { get; set; }
        internal string Klic { get; set; }
        internal string Hodnota { get; set; }
        internal string Popis { get; set; }
        internal ConfigRow() {}
        internal ConfigRow(string name, string defaultValue, string description) : this() {
            this.Klic = name;
            this.Hodnota = defaultValue;
            this.Popis = description;
        }
    }

    /// <summary>
    /// Lazily created singleton that holds the one connection to the config file.
    /// </summary>
    sealed class SQLliteFactory
    {
        private static readonly ILog log;
        static SQLliteFactory instance = null;
        internal SQLiteConnection sqlLiteDatabaseConnection;
        /// <summary>
        /// The folder and file name are joined directly, so ApplicationDataFolder must end with a
        /// path separator.
        /// </summary>
        internal static string configDBfileName => Settings.ApplicationDataFolder + Settings.AssemblyProductName + ".config.db";
        static SQLliteFactory()
        {
            log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// Creates the factory on first access and keeps it until InstanceDispose. A failed open is
        /// logged and the instance is kept anyway, so later commands fail and log inside the
        /// wrappers.
        /// </summary>
        internal static SQLliteFactory Instance {
            get {
                if (instance == null) {
                    instance = new SQLliteFactory(configDBfileName);
                }
                return instance;
            }
        }

        private SQLliteFactory(string dbFileName)
        {
            // Both branches open the connection the same way, and SQLite creates the file on Open
            // when it is missing. The branch decides only the log level and whether the creation
            // keys are written.
            if (File.Exists(dbFileName)) {
                try {
                    log.Info("Opening existing file :" + dbFileName);
                    sqlLiteDatabaseConnection = new SQLiteConnection(@"Data Source=" + dbFileName + "; Version = 3; New = True; Compress = True; ");
                    sqlLiteDatabaseConnection.Open();
                }
                catch (Exception e) {
                    log.Error(e);
                }
            }
            else {
                try {
                    log.Warn("Creating new database :" + dbFileName);
                    sqlLiteDatabaseConnection = new SQLiteConnection(@"Data Source=" + dbFileName + "; Version = 3; New = True; Compress = True; ");
                    sqlLiteDatabaseConnection.Open();
                    //  parametre datum vytvorenia databazy a verzia aplikacie
                    CfgCache.SetParameter(Settings.keyAppVerDbCreate, Settings.AssemblyFileVersion);
                    CfgCache.SetParameter(Settings.keyDateDbCreate, DateTime.Now.ToString());
                }
                catch (Exception e) {
                    log.Error(e);
                }
            }
        }

        /// <summary>
        /// Exec any scalar
        /// </summary>
        /// <returns>result, null by error</returns>
        internal object executeScalar(string cmdText)
        {
			// Returns the first column of the first row; returns null when there is no row, or on
			// any exception, which is logged with the command text.
			try {
				if (Settings.IsDetailedLogging) log.Info(cmdText);
				var command = sqlLiteDatabaseConnection.CreateCommand();
				command.CommandText = cmdText;
				return command.ExecuteScalar();
			}
			catch (Exception e) {
				log.Error($"ERROR '{e.Message}' while executing SQL command: {cmdText}"); 
			}
			return null;
        }

		/// <summary>
		/// get SQLiteDataReader
		/// </summary>
		/// <returns>SQLiteDataReader, null by error</returns>
		internal SQLiteDataReader getDataReader(string cmdText) {
            // The caller owns the returned reader and must close it.
            try {
                if (Settings.IsDetailedLogging) log.Info(cmdText);
                var command = sqlLiteDatabaseConnection.CreateCommand();
                command.CommandText = cmdText;
                return command.ExecuteReader();
            } catch (Exception e) {
				log.Error($"ERROR '{e.Message}' while executing SQL command: {cmdText}"); 
			}
			return null;
        }

        /// <summary>
        /// Exec command and return list of specified columns as objects
        /// </summary>
        /// <returns>list of specified columns, empty by error</returns>
        internal List<object> getList(string cmdText, int columnNumber = 0) {
            // A failed command yields a null reader, so Read throws; the catch logs it and the
            // list comes back empty.
            var ret = new List<object>();
            try {
                var tmpReader = getDataReader(cmdText);
                while (tmpReader.Read()) {
                    ret.Add(tmpReader[columnNumber]);
                }
                tmpReader.Close();
            }
            catch (Exception e) {
                log.Error($"ERROR '{e.Message}' while executing SQL command: {cmdText}");
            }
            return ret;
        }

        /// <summary>
        ///  Exec command and return list of specified columns representetd as strings 
        /// </summary>
        /// <returns>list of records as string, empty by error</returns>
        internal List<string> getListString(string cmdText, int columnNumber = 0)
            => (from object o in getList(cmdText, columnNumber) select o.ToString()).ToList();

        /// <summary>
        /// Exec command and return list of columns names 
        /// </summary>
        /// <returns>list of column name - upper case, empty by error</returns>
        internal List<string> getColumns(string tableName) 
            => getListString(@"select upper(NAME) from pragma_table_info('" + tableName + "')");

        /// <summary>
        /// Get rows count of table tblName
        /// </summary>
        /// <returns>row count of 0 by error</returns>
        internal long getRowsCount(string tblName) => (long)(Instance.executeScalar($"select count(*) from {tblName}") ?? 0L);

        /// <summary>
        /// Return array of specified dbobject in upper case
        /// </summary>
        /// <param name="objectType">table, view, trigger, index, ...</param>
        /// <returns>array of string</returns>
        internal string[] getDBobjects(string objectType = "table") 
            => getList($"select upper(NAME) from sqlite_master where type = '{objectType}' and name not like 'sqlite%'")
            .Cast<string>().Select(o => o.ToString()).ToArray();

        /// <summary>
        /// Exec any command and return DataTable
        /// </summary>
        /// <param name="rowsMax">maximum of row returned in DataTable</param>
        /// <returns>DataTable</returns>
        internal DataTable getDataTable(string commandText, int rowsMax = -1) {
            // When rowsMax is positive, reading stops after that many rows, so 10 stops after the
            // tenth; 0 or -1 reads all. A command that returns no rows or fails gives a table with
            // no columns at all. Columns take DataColumn's default string type, so each value is
            // stored in its string form.
            var dt = new DataTable();
            var tmpReader = Instance.getDataReader(commandText);
            if (tmpReader != null && tmpReader.HasRows) {
                //  ziskam nazvy stlpcov
                for (int c = 0; c < tmpReader.FieldCount; c++) {
                    dt.Columns.Add(new DataColumn(tmpReader.GetName(c)));
                }
                // prehodim len rowsMax radkov
                long cnt = 0;
                while (tmpReader.Read()) {
                    DataRow dataRow = dt.NewRow();
                    for (int c = 0; c < tmpReader.FieldCount; c++) {
                        dataRow[c] = tmpReader.GetValue(c);
                    }
                    dt.Rows.Add(dataRow);
                    cnt++;
                    if (rowsMax > 0 && cnt >= rowsMax)
                        break;
                }
            }
            tmpReader?.Close();
            return dt;
        }

        /// <summary>
        /// Exec any command and apply action for each row in result
        /// </summary>
        /// <returns>true if successful</returns>
        internal bool execDataReader(string commandText, Action<DbDataReader> doItForEachRow) {
            // Calls the action once per row, in reader order. Returns true only when the reader
            // had rows; no rows and a failed command both return false.
            var tmpReader = Instance?.getDataReader(commandText);
            if (tmpReader != null && tmpReader.HasRows) {
                while (tmpReader.Read()) {
                    doItForEachRow(tmpReader);
                }
                tmpReader.Close();
                return true;
            }
            tmpReader?.Close();
            return false;
        }

        /// <summary>
        /// Check existence of table or other object. If doesn't exists, execute tableCreateCommand
        /// </summary>
        /// <param name="tableName">expected table name</param>
        /// <param name="tableCreateCommand">command for creating table if doesn't exists, "" do not execute</param>
        /// <param name="forceRecreate">if true, drop and create new empty table</param>
        /// <returns>true if table exists</returns>
        internal bool checkTable(string tableName, string tableCreateCommand, bool forceRecreate = false) {
            // getDBobjects returns upper-case names, so both sides are upper-cased before
            // comparing. With forceRecreate the table is dropped and the method calls itself
            // without the flag, so it recreates the table once. After the create command the table
            // list is read again, so a failed create returns false instead of throwing.
            bool exists = getDBobjects("table").Any(t => t.ToUpper() == tableName.ToUpper());
            if (exists) {
                if (forceRecreate) {
                    Instance.executeScalar($"drop table {tableName}");   //  vymazem tabulu
                    return checkTable(tableName, tableCreateCommand);
                }
                else
                    return true;
            }
            else {
                Instance.executeScalar(tableCreateCommand);              //  vkladam tabulu
                return getDBobjects("table").Any(t => t.ToUpper() == tableName.ToUpper());
            }
        }

        public static string getSQLliteType(Type dataType) {
            // Maps a CLR type by its full name; DateTime is stored as TEXT, and an unlisted type
            // returns its own name, so typeof(double) gives "System.Double".
            switch (dataType.ToString()) {
                case "System.Decimal": return "NUMERIC"; //or real - obe viem
                case "System.Int32":
                case "System.Int64":
                case "System.Integer": return "INTEGER";
                case "System.String": return "TEXT";
                case "System.Byte": return "BYTE";
                case "System.Boolean": return "BOOLEAN";
                case "System.DateTime": return "TEXT";
                default: return dataType.ToString();
            }
        }

        /// <summary>
        /// Drops the singleton, so the next Instance access opens the file afresh; when there is no
        /// instance, it only logs.
        /// </summary>
        internal static void InstanceDispose() {
            log.Info($"Closing database {configDBfileName}");
            instance?.sqlLiteDatabaseConnection.Close();
            instance?.sqlLiteDatabaseConnection.Dispose();
            instance = null;
        }
    }

    static class SettingsBlockUtils
    {
        /// <summary>
        /// Maps each block to the Settings method that builds its default rows; an unmapped member
        /// throws NotImplementedException.
        /// </summary>
        internal static List<ConfigRow> GetBlockOfSettings(this SettingsBlock settingsBlock)
        {
            switch (settingsBlock) {
                case SettingsBlock.ApplicationSettings:
                    return Settings.getSettingsApplication();
                case SettingsBlock.ColorsApplication:
                    return Settings.getColorsApplication();
                case SettingsBlock.ColorsCommodity:
                    return Settings.getColorsCommodity();
                case SettingsBlock.ColorsGraph:
                    return Settings.getColorsGraph();
                case SettingsBlock.ColorsPhase:
                    return Settings.getColorsPhase();
                case SettingsBlock.ColorsAlarm:
                    return Settings.getColorsAlarmEvent();
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Concatenates every block's rows in enum entry order. Duplicate keys across blocks are
        /// kept here and resolved in initCache.
        /// </summary>
        internal static List<ConfigRow> GetSettingsOfAllBlocks() {
            var result = new List<ConfigRow>();
            foreach (var item in CommonUtilities.GetEnumEntries(typeof(SettingsBlock)))
                result.AddRange(GetBlockOfSettings(CommonUtilities.GetEnumn<SettingsBlock>(item.Key)));
            return result;
        }

        /// <summary>
        /// Maps each block to its key prefix in Settings, and throws for an unmapped member just as
        /// GetBlockOfSettings does.
        /// </summary>
        internal static string GetPrefix(this SettingsBlock settingsBlock)
        {
            switch (settingsBlock) {
                case SettingsBlock.ApplicationSettings:
                    return Settings.SettingsApplicationPrefix;
                case SettingsBlock.ColorsApplication:
                    return Settings.ColorsApplicationPrefix;
                case SettingsBlock.ColorsCommodity:
                    return Settings.ColorsCommodityPrefix;
                case SettingsBlock.ColorsGraph:
                    return Settings.ColorsGraphPrefix;
                case SettingsBlock.ColorsPhase:
                    return Settings.ColorsPhasePrefix;
                case SettingsBlock.ColorsAlarm:
                    return Settings.ColorsAlarmsPrefix;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
