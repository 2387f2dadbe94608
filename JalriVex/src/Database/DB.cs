/*
 * Holds one shared set of table objects for the application's SQL Server database, and checks,
 * empties or drops that database. checkTables verifies the database and its tables. When asked, it
 * also verifies that the data agrees with the configured repository and rebuilds the enum tables
 * and process views, and only that full pass sets IsReady. Status messages from the table objects
 * are funnelled into the static eStatusBarMessage event, so one subscriber sees progress from all
 * of them.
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
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal static readonly string DB_ERROR_MESSAGE =
            "Error while connecting to MsSQL-server! Please check, if MsSQL-Express is installed and the services 'MSSQL$SQLEXPRESS' and 'SQLAgent$SQLEXPRESS' are running !";

        private static DB instance = null;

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
        internal RedasDbfImport redasDbfImport;
        internal Procedures.FnGetPrice fnGetPrice;

        /// <summary>
        /// False until a checkData pass run with data verification succeeds on the current
        /// instance. A pass without verification can return true and still leave this false.
        /// </summary>
        internal static bool IsReady => instance?.dbIsReady ?? false;

        private bool dbIsReady = false;

        internal static DB Instance =>
            instance ?? (instance = new DB())
            ;

        internal static event HandlerMessage eStatusBarMessage;

        /// <summary>
        /// Static so the constructor can hook each table object's own event to it; a message raised
        /// by a table is re-raised here with the same progress arguments.
        /// </summary>
        internal static void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }

        /// <summary>
        /// Compared by exact, case-sensitive equality with the names the database reports.
        /// INTERVENC and STACKS are created by checkData but are not part of this test.
        /// </summary>
        readonly string[] REQUIRED_DBF_TABLES = { "FOLDERS", "FILES", "RECIPE", "FAZE", "PROCESS" };

        /// <summary>
        /// Building the table objects can itself reach the database: TblHtrun's constructor passes
        /// its create command to check.
        /// </summary>
        internal DB()
        {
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

            Folders.eStatusBarMessage += eMessage;
            Files.eStatusBarMessage += eMessage;
            Process.eStatusBarMessage += eMessage;
            Recipe.eStatusBarMessage += eMessage;
            Faze.eStatusBarMessage += eMessage;
            Param.eStatusBarMessage += eMessage;
            Htrun.eStatusBarMessage += eMessage;
            ProcessDat.eStatusBarMessage += eMessage;
            ProcessAttributes.eStatusBarMessage += eMessage;
            ProcessStatistics.eStatusBarMessage += eMessage;
            PlcChamber.eStatusBarMessage += eMessage;
            PriceList.eStatusBarMessage += eMessage;
            redasDbfImport.eStatusBarMessage += eMessage;
        }

        /// <summary>
        /// check db tables, create if not exists
        /// </summary>
        /// <param name="checkDataPresence">check data presence too</param>
        internal static bool checkTables(bool checkDataPresence = false)
        {
            // Short-circuits: when the first database check fails, the singleton is not created
            // and checkData does not run. Otherwise checkData checks the database again itself.
            return MsSql.CheckDatabase() && (Instance?.checkData(checkDataPresence) ?? false);
        }

        private bool checkData(bool verifyDataPresence = false)
        {
            eMessage($"Checking database '{MsSql.DBname}'");
            if (!MsSql.CheckDatabase())
            {
                log.Error(DB_ERROR_MESSAGE);
                eMessage(DB_ERROR_MESSAGE);
                return false;
            }

            bool rc = false;
            eMessage($"Checking database '{MsSql.DBname}' - tables");

            // Only INTERVENC and STACKS are created here when missing. The tables in
            // REQUIRED_DBF_TABLES are only tested, so a database lacking one of them makes rc
            // false.
            string[] existingTables = MsSql.getDBobjects(DatabaseObjectType.Table);
            if (!existingTables.Contains("INTERVENC"))
            {
                MsSql.execNonQuery(TblIntervenc.CreateCommand, null, true);
            }

            if (!existingTables.Contains("STACKS"))
            {
                MsSql.execNonQuery(TblStacks.CreateCommand, null, true);
            }

            existingTables = MsSql.getDBobjects(DatabaseObjectType.Table);
            rc = REQUIRED_DBF_TABLES.All(r => existingTables.Any(e => e == r));

            // Each step below runs only while rc is still true, so the first failing check decides
            // the outcome and the later queries are skipped.
            if (verifyDataPresence)
            {
                eMessage($"Checking data presence in  '{MsSql.DBname}'");

                if (rc)
                {
                    var repositoryFolder = CfgCache.GetParameter(Settings.keyRepositoryFolder);
                    rc = rc && (Folders.getRowsCount("") > 0);
                    // Every folder row must point to the configured repository folder, with quotes
                    // doubled for the SQL literal. Example: repository X and one row holding Y
                    // gives a count of 1, so rc turns false.
                    rc = rc && (Folders.getRowsCount($" where [REPOSITORY]<>'{repositoryFolder?.Replace("'", "''")}'") == 0);
                }

                if (rc)
                {
                    rc = rc && (Files.getRowsCount() > 0);
                }

                if (rc)
                {
                    // There must be at least as many PROCESS rows as FOLDERS rows; for example, 3
                    // folders and 2 process rows fail.
                    rc = rc && (Process.getRowsCount() >= Folders.getRowsCount());
                }

                if (rc)
                {
                    rc = rc && checkProcessViews();
                }

                if (rc)
                {
                    // Sample prices are written only into an empty PRICELIST, so prices already
                    // present are left alone. The count is cast straight to int.
                    if ((int)MsSql.execScalar($"select count(1) from PRICELIST") == 0)
                    {
                        TblPriceList.fillSamplePrices();
                    }
                }

                if (rc)
                {
                    dbIsReady = true;
                }
            }

            eMessage(rc ? $"Database {MsSql.DBname} is ready" : $"Database {MsSql.DBname} has no valid data ");
            return rc;
        }

        /// <summary>
        /// Throws away the DBenums singleton so checkEnums runs a fresh pass, then drops and
        /// recreates the PROCESSES and PROCESSESOVERVIEW views on every call. View names are
        /// compared upper-cased, and the result reflects only the enum check.
        /// </summary>
        internal bool checkProcessViews()
        {
            DBenums.InstanceDispose();
            bool rc = DBenums.Instance.checkEnums();

            eMessage($"Checking views in '{MsSql.DBname}'");
            if (MsSql.getDBobjects(DatabaseObjectType.View).Any(t => t.ToUpper() == "PROCESSES"))
            {
                MsSql.execNonQuery("drop view PROCESSES", null, true);
            }

            MsSql.execNonQuery(ViewProcesses.CreateCommand, null, true);

            if (MsSql.getDBobjects(DatabaseObjectType.View).Any(t => t.ToUpper() == "PROCESSESOVERVIEW"))
            {
                MsSql.execNonQuery("drop view PROCESSESOVERVIEW", null, true);
            }

            MsSql.execNonQuery(ViewProcessesOverview.CreateCommand, null, true);
            return rc;
        }

        internal bool deleteRepositoryData()
        {
            try
            {
                eMessage("Deleting data ...");
                // FOLDERS is emptied last, after the tables whose rows carry a FOLDERID, such as
                // HTRUN. Listed tables that do not exist are skipped, with names compared
                // upper-cased.
                string[] tables = { "PROCESSATTRIBUTES", "PROCESSSTATISTICS", "PROCESSDAT", "PROCESS", "FAZE", "RECIPE",
                "FILES", "HTRUN", "FOLDERS" };
                var objectNames = MsSql.getDBobjects(DatabaseObjectType.Table).Select(t => t.ToUpper()).ToHashSet();
                foreach (string table in tables)
                {
                    if (objectNames.Contains(table))
                    {
                        eMessage($"Deleting data from {table} ...");
                        MsSql.execNonQuery($"delete from {table}", null, true, 0);
                    }
                }

                eMessage("Deleting data ... done");
                return true;
            }
            catch (Exception ex)
            {
                // Any failure stops the loop; tables emptied before it stay empty and the method
                // returns false.
                log.Error(ex);
                eMessage($"Error while deleting data.");
            }

            return false;
        }

        /// <summary>
        /// Works in two stages: data is deleted first through deleteRepositoryData, and objects are
        /// dropped only when that succeeded. A failure while dropping stops the remaining drops and
        /// makes the result false, yet the closing message is still sent.
        /// </summary>
        internal static bool databaseReset()
        {
            DBenums.InstanceDispose();
            string resetDbMessage = "Deleting database ...";
            bool rc = Instance.deleteRepositoryData();
            if (rc)
            {
                eMessage(resetDbMessage, initProgressBar: 100);
                try
                {
                    // Clearing the singleton here makes the next Instance access construct new
                    // table objects, starting with IsReady false.
                    InstanceDispose();
                    log.Warn("Database reset - droping all objects");

                    // The progress bar starts at 100, and each dropped view, enum table,
                    // constraint or table moves it by 1.
                    eMessage(resetDbMessage, 1);

                    //smazani pohledu
                    foreach (string objName in MsSql.getDBobjects(DatabaseObjectType.View))
                    {
                        eMessage(resetDbMessage + objName, 1);
                        MsSql.execNonQuery($"DROP VIEW {objName}", null, true);
                    }

                    //smazani ciselniku (enumů)
                    foreach (string objName in MsSql.getDBobjects(DatabaseObjectType.Table)
                                 .Where(t => t.StartsWith("ENUM_")))
                    {
                        eMessage(resetDbMessage + objName, 1);
                        MsSql.execNonQuery($"DROP TABLE {objName}", null, true);
                    }

                    //smazani strukturalních definic
                    foreach (string objName in MsSql.getDBobjects(DatabaseObjectType.Table)
                                 .Where(t => t != "FOLDERS" && t != "RECIPE"))
                    {
                        //smazani constraintů
                        foreach (string constraintName in MsSql.getConstraints(objName))
                        {
                            eMessage(resetDbMessage + constraintName, 1);
                            MsSql.execNonQuery($"ALTER TABLE {objName} DROP CONSTRAINT {constraintName}", null, true);
                        }

                        // A table is dropped only after its constraints. FOLDERS and RECIPE are
                        // excluded from this loop and dropped last, RECIPE first. The ENUM_ tables
                        // are already gone because the table list is queried anew.
                        eMessage(resetDbMessage + objName, 1);
                        MsSql.execNonQuery($"DROP TABLE {objName}", null, true);
                    }

                    eMessage(resetDbMessage + "RECIPE", 1);
                    MsSql.execNonQuery("DROP TABLE RECIPE", null, true);
                    eMessage(resetDbMessage + "FOLDERS", 1);
                    MsSql.execNonQuery("DROP TABLE FOLDERS", null, true);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    rc = false;
                }

                eMessage($"Deleting database ... content of database {MsSql.DBname} deleted.", initProgressBar: 100);
            }

            return rc;
        }

        internal static void InstanceDispose()
        {
            DBenums.InstanceDispose();
            instance = null;
        }
    }
}
