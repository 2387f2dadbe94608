/*
 * Holds one lazily built set of table wrappers for the MsSQL database, and checks, prepares and
 * resets that database. checkTables is the entry point. It first asks MsSql whether the server
 * answers. checkData then creates two helper tables, confirms that five imported tables exist and,
 * when asked, checks that folder, file and process data are consistent before rebuilding the enum
 * tables and views. Status text goes out through the static eMessage event, which the table
 * wrappers also feed. databaseReset empties FOLDERS, drops the singleton, then drops views, enum
 * tables and other tables, and drops RECIPE and FOLDERS last.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database.TablesViews;
using log4net;
using System;
using System.Linq;
using System.Reflection;

namespace JalriVex.Database
{
    internal sealed class DB
    {
        /// <summary>
        /// Text that checkData both logs and sends to the status bar when the server check fails.
        /// </summary>
        internal static readonly String DB_ERROR_MESSAGE = "Error while connecting to MsSQL-server! " +
             "Please check, if MsSQL-Express is installed and the services 'MSSQL$SQLEXPRESS' and 'SQLAgent$SQLEXPRESS' are running !";
        static private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Backing field of the singleton; InstanceDispose sets it back to null, so the next
        /// Instance read builds fresh wrappers.
        /// </summary>
        static DB instance = null;
        static internal DB Instance
        {
            get
            {
                // Created on first read, so merely reading Instance runs the constructor and all
                // the table-wrapper constructors it calls.
                if (instance == null)
                {
                    instance = new DB();
                }
                return instance;
            }
        }

        /// <summary>
        /// False both when no instance exists and when checkData has not yet passed a full
        /// data-presence check; reading it never creates the instance.
        /// </summary>
        static internal bool IsReady { get => instance?.dbIsReady ?? false; }

        static internal event HandlerMessage eStatusBarMessage;

        /// <summary>
        /// Raises the status event with the given progress-bar values; when nothing is subscribed
        /// the call does nothing.
        /// </summary>
        internal static void eMessage(String message, Int32 incrementProgressBar = 0, Int32 initProgressBar = 0)
        {
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }
        /// <summary>
        /// Names are compared case-sensitively with the table list read from the database, and
        /// checkData requires every one of them to exist.
        /// </summary>
        readonly String[] REQUIRED_DBF_TABLES = { "FOLDERS", "FILES", "RECIPE", "FAZE", "PROCESS" };

        internal DB()
        {
            // parents first !
            Folders = new TblFolders();
            Files = new TblFiles();
            Process = new TblProcess();
            Recipe = new TblRecipe();
            Faze = new TblFaze();
            Param = new TblParam();
            Htrun = new TblHtrun();
            ProcessDat = new TblProcessdat();
            ProcessAttributes = new TblProcessAttributes();
            ProcessStatistics = new TblProcessStatistics();
            PlcChamber = new TblPlcChamber();
            PriceList = new TblPriceList();
            redasDbfImport = new RedasDbfImport();
            fnGetPrice = new Procedures.FnGetPrice();
            // Wrapper status messages are forwarded through eMessage to this class's static event.
            Folders.eStatusBarMessage += eMessage;
            Files.eStatusBarMessage += eMessage;
            Process.eStatusBarMessage += eStatusBarMessage;
            Recipe.eStatusBarMessage += eMessage;
            Faze.eStatusBarMessage += eMessage;
            Param.eStatusBarMessage += eMessage;
            Htrun.eStatusBarMessage += eMessage;
            ProcessDat.eStatusBarMessage += eMessage;
            ProcessAttributes.eStatusBarMessage += eMessage;
            ProcessStatistics.eStatusBarMessage += eMessage;
            PlcChamber.eStatusBarMessage += eMessage;
            redasDbfImport.eStatusBarMessage += eMessage;
        }
        /// <summary>
        /// Short-circuits: when the server check fails, Instance is not touched, so no wrappers are
        /// constructed against an unreachable server. Data checks run only when checkDataPresence
        /// is true.
        /// </summary>
        static internal bool checkTables(Boolean checkDataPresence = false)
        {
            return MsSql.CheckDatabase() && (Instance?.checkData(checkDataPresence) ?? false);
        }

        private Boolean checkData(Boolean verifyDataPresence = false)
        {
            eMessage($"Checking database '{MsSql.DBname}'");
            if (!MsSql.CheckDatabase())
            {
                log.Error(DB_ERROR_MESSAGE);
                eMessage(DB_ERROR_MESSAGE);
                return false;
            }
            Boolean dbDataReady = false;
            // check redasImport tables
            eMessage($"Checking database '{MsSql.DBname}' - tables");
            String[] existingTables = MsSql.getDBobjects(DatabaseObjectType.Table);
            // Only INTERVENC and STACKS are created here; the five required tables are checked but
            // never built by this method.
            if (!existingTables.Contains("INTERVENC")) MsSql.execNonQuery(TblIntervenc.CreateCommand, null, true);
            if (!existingTables.Contains("STACKS")) MsSql.execNonQuery(TblStacks.CreateCommand, null, true);
            existingTables = MsSql.getDBobjects(DatabaseObjectType.Table); // again, with newly created tables
            // Example: if PROCESS is missing, All finds no match for it and dbDataReady stays
            // false, so every data check below is skipped.
            dbDataReady = REQUIRED_DBF_TABLES.All(r => existingTables.Any(e => e == r));
            // tables are unable to rebuild automatically
            // verify that data folder exists and is not empty ()
            if (verifyDataPresence)
            {
                eMessage($"Checking data presence in  '{MsSql.DBname}'");
                if (dbDataReady)
                {
                    // Single quotes in the configured repository folder are doubled so the value
                    // can sit inside the SQL string literal below.
                    String c = CfgCache.GetParameter(Settings.keyRepositoryFolder)?.Replace("'", "''");
                    dbDataReady = dbDataReady && (Folders.getRowsCount() > 0);             // root row must exist and
                    dbDataReady = dbDataReady && (Folders.getRowsCount($" where [REPOSITORY]<>'{c}'") == 0); // repository must be ok, except root 
                }
                if (dbDataReady)
                {
                    dbDataReady = dbDataReady && (Files.getRowsCount() > 0); // files must exist
                }
                if (dbDataReady)
                {
                    // Example: 12 folders and 10 process rows give -2 and fail, while 12 and 12
                    // give 0 and pass. The counts are table totals, not per folder.
                    dbDataReady = dbDataReady && ((Process.getRowsCount() - Folders.getRowsCount()) >= 0); // processes for every folder at least
                }
                if (dbDataReady)
                {
                    // Also rebuilds the enum tables and both views, but only the enum result
                    // decides readiness.
                    dbDataReady = dbDataReady && checkProcessViews();
                }
                // Runs only after the earlier checks passed and only when PRICELIST holds no rows;
                // filling the samples does not affect readiness.
                if (dbDataReady && 0 == (Int32)MsSql.execScalar("select count(1) from PRICELIST"))
                {
                    TblPriceList.fillSamplePrices();
                }

                if (dbDataReady)
                {
                    // dbIsReady is only ever set to true here; it goes away only with the instance
                    // in InstanceDispose.
                    dbIsReady = true;
                }
            }
            eMessage(dbDataReady ? $"Database {MsSql.DBname} is ready" : $"Database {MsSql.DBname} has no valid data ");
            return dbDataReady;
        }

        internal Boolean checkProcessViews()
        {
            Int32 cnt = 1;
            // Disposing first forces a new DBenums instance whose enumsReady starts false, so
            // checkEnums really runs instead of returning an earlier result.
            DBenums.InstanceDispose();
            Boolean result = (cnt > 0) && DBenums.Instance.checkEnums();
            //  view PROCESSES
            eMessage($"Checking views in '{MsSql.DBname}'");
            // forced
            if (MsSql.getDBobjects(DatabaseObjectType.View).Any(t => t.ToUpper() == "PROCESSES")) MsSql.execNonQuery("drop view PROCESSES", suppressException: true);
            // Each view is dropped when present (name compared upper-cased) and then recreated, so
            // its definition matches the current create command. Errors are suppressed and do not
            // change the result.
            MsSql.execNonQuery(ViewProcesses.CreateCommand, suppressException: true);
            if (MsSql.getDBobjects(DatabaseObjectType.View).Any(t => t.ToUpper() == "PROCESSESOVERVIEW")) MsSql.execNonQuery("drop view PROCESSESOVERVIEW", suppressException: true);
            MsSql.execNonQuery(ViewProcessesOverview.CreateCommand, suppressException: true);
            return result;
        }

        internal Boolean deleteRepositoryData()
        {
            eMessage("Deleting data ...");
            // The count is taken before the delete so the two can be compared; true means every
            // counted row was removed.
            Int32 cntF = (Int32)MsSql.execScalar("select count(*) from FOLDERS");
            log.Warn($"Data reset - deleting from FOLDER - rows={cntF}");
            Int32 cnt = MsSql.execNonQuery("delete from FOLDERS", suppressException: true);
            log.Warn($"Data reset - deleted {cnt} rows from FOLDER ");
            eMessage($"Deleting data ... {cnt} processes deleted.");
            return (cnt == cntF);  
        }

        static internal Boolean databaseReset()
        {
            // Enum state is discarded before the reset; Instance below still builds a DB when none
            // exists.
            DBenums.InstanceDispose();
            const String s= "Deleting database ...";
            Boolean result = Instance.deleteRepositoryData();
            // When not every folder row was deleted, nothing is dropped and false is returned.
            if (result) // delete data OK
            {
                // The third argument initialises the progress bar to 100; each object dropped
                // below advances it by one.
                eMessage(s, 0, 100);
                try
                {
                    InstanceDispose(); // otherwise it would block db deletion
                    log.Warn($"Database reset - droping all objects");
                    eMessage(s, 1);
                    // Order is views, then ENUM_ tables, then the remaining tables. Each of those
                    // has its constraints dropped first so that references between tables cannot
                    // block the drop.
                    foreach (String v in MsSql.getDBobjects(DatabaseObjectType.View))
                    {
                        eMessage(s + v, 1);
                        MsSql.execNonQuery("DROP VIEW " + v, suppressException: true);
                    }
                    foreach (String enums in MsSql.getDBobjects(DatabaseObjectType.Table).Where(t => t.StartsWith("ENUM_")))
                    {
                        eMessage(s + enums, 1);
                        MsSql.execNonQuery("DROP TABLE " + enums, suppressException: true);
                    }
                    // The table list is read again here, after the ENUM_ tables are gone. RECIPE
                    // and FOLDERS are excluded and dropped last, FOLDERS after RECIPE.
                    foreach (String t in MsSql.getDBobjects(DatabaseObjectType.Table).Where(t => (t != "FOLDERS" && t != "RECIPE")))
                    {
                        foreach (String c in MsSql.getConstraints(t))
                        {
                            eMessage(s + c, 1);
                            MsSql.execNonQuery("ALTER TABLE " + t + " DROP CONSTRAINT " + c, suppressException: true);
                        }
                        eMessage(s + t, 1);
                        MsSql.execNonQuery("DROP TABLE " + t, suppressException: true);
                    }
                    eMessage(s + "RECIPE", 1);
                    MsSql.execNonQuery("DROP TABLE RECIPE", suppressException: true);

                    eMessage(s + "FOLDERS", 1);
                    MsSql.execNonQuery("DROP TABLE FOLDERS", suppressException: true);
                }
                catch (Exception e)
                {
                    // Every drop suppresses its own errors, so this catch mainly sees failures
                    // from listing objects or constraints; result then becomes false.
                    log.Error(e);
                    result = false;
                }
                eMessage(s + $"content of database {MsSql.DBname} deleted.", 0, 100);
            }
            return result;
        }

        /// <summary>
        /// Clears both the DB singleton and the DBenums one; IsReady reads false until a new
        /// instance passes checkData with data verification.
        /// </summary>
        static internal void InstanceDispose()
        {
            DBenums.InstanceDispose();
            instance = null;
        }

        private Boolean dbIsReady = false;

        // tables
        internal TblFolders Folders;
        internal TblFiles Files;
        internal TblRecipe Recipe;
        internal TblFaze Faze;
        internal TblParam Param;
        internal TblHtrun Htrun;
        internal TblProcess Process;
        internal TblProcessdat ProcessDat;
        internal TblProcessAttributes ProcessAttributes;
        internal TblProcessStatistics ProcessStatistics;
        internal TblPlcChamber PlcChamber;
        internal TblPriceList PriceList;
        internal Procedures.FnGetPrice fnGetPrice;
        internal RedasDbfImport redasDbfImport;
    }
}
