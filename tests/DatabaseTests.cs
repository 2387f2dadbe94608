/*
 * Builds a new program database holding one imported process, then checks it. The start-up check
 * must create every table, the two views and the price function. The PROCESSES view must price a
 * process with the price list entry in force at its start. newDatabaseWithImportedProcess drops
 * the database and shows that checkTables then fails. It then adds a folder, a file, a recipe and
 * PROCESS rows as the import would, and marks the folder ImportedOK.
 */
using System;
using System.Data;
using System.Linq;
using JalriVex.Cfg;
using JalriVex.Database;
using JalriVex.Database.Rows;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using Xunit;

namespace JalriVex.Tests
{
    /// <summary>
    /// The program's database (SQL Server; here the stand-in in stubs/SqlServer) through MsSql and DB.
    /// </summary>
    public class DatabaseTests
    {
        private const string Repository = "/tmp/redas-db-test/";

        public DatabaseTests()
        {
            ProgramStart.Ensure();
        }

        [Fact]
        public void StartUpCheckBuildsEveryTableAndView()
        {
            long folderId = newDatabaseWithImportedProcess(new DateTime(2024, 3, 10, 8, 0, 0));

            // After the drop, the helper saw this same check fail; with the rows added it is
            // expected to pass.
            Assert.True(DB.checkTables(true));

            string[] tables = MsSql.getDBobjects(DatabaseObjectType.Table);
            // Except keeps the expected names the database lacks, so an empty result means all
            // sixteen exist; extra tables do not fail it.
            Assert.Empty(new[] { "FOLDERS", "FILES", "RECIPE", "FAZE", "PARAM", "HTRUN", "PROCESS", "PROCESSDAT", "PROCESSATTRIBUTES",
                "PROCESSSTATISTICS", "PLCCHAMBER", "PRICELIST", "INTERVENC", "STACKS", "ENUM_PHASE", "ENUM_SPECIES" }.Except(tables));
            Assert.True(DBenums.IsReady);
            // Sorted before comparing, so exactly these two views are required, in whatever order
            // getDBobjects gives them.
            Assert.Equal(new[] { "PROCESSES", "PROCESSESOVERVIEW" }, MsSql.getDBobjects(DatabaseObjectType.View).OrderBy(v => v));
            Assert.Contains(Database.Procedures.FnGetPrice.FN_GET_PRICENAME, MsSql.getDBfunctions());
            Assert.Equal(3, DB.Instance.PriceList.getRowsCount());
            Assert.Equal(folderId, new ViewProcesses().getRowByFolderId(folderId).FolderId);
            // A file of 3 GB keeps its size.
            long file = TblFiles.getRowId(@"CHAM7\2024_03_10", "PROCESS.DAT", DateTime.Now, 3_000_000_000L, true);
            Assert.Equal(3_000_000_000L, DB.Instance.Files.getRowById(file).FileSize);
        }

        [Fact]
        public void ProcessIsPricedAtItsStartDate()
        {
            var start = new DateTime(2024, 3, 10, 8, 0, 0);
            long folderId = newDatabaseWithImportedProcess(start);
            Assert.True(DB.checkTables(true));
            // One price a day before the start (2.33335) and one a day after (99); only the first
            // is in force at the start.
            new RowPriceList { Commodity = Commodity.Elektricity, ValidFrom = start.AddDays(-1), Price = 2.33335, Enabled = true }.InsertOrUpdate();
            new RowPriceList { Commodity = Commodity.Elektricity, ValidFrom = start.AddDays(1), Price = 99, Enabled = true }.InsertOrUpdate();

            // Worked numbers: 250.5 is the larger ITEM49 value of the two helper rows, 250.5 ×
            // 2.3334 = 584.5167, read as 584.52; 60 is the larger ITEM50 value.
            DataRow process = new ViewProcesses().getDataTable($"where FOLDERID={folderId}").Rows[0];

            Assert.Equal(start, process["DATETIMESTART"]);
            // ELEKTRO max 250.5 at the price of the day before the start, rounded as DECIMAL(18,4): 2.3334.
            Assert.Equal(584.52, Convert.ToDouble(process["ELEKTRO_CONS_MONEY"]));
            // No heat price but the sample one.
            Assert.Equal(60 * Settings.HeatPrice, Convert.ToDouble(process["HEAT_CONS_MONEY"]));
        }

        /// <summary>
        /// A new database with one process as the import leaves it: an imported folder with its
        /// file, a recipe with one phase and the rows of PROCESS.DBF.
        /// </summary>
        private static long newDatabaseWithImportedProcess(DateTime start)
        {
            MsSql.CheckDatabase();
            // Dropping the database and disposing DB.Instance together leave no tables and no
            // cached instance, which the next assert confirms.
            MsSql.dropDatabase();
            DB.InstanceDispose();
            Assert.False(DB.checkTables(true));

            CfgCache.SetParameter(Settings.keyRepositoryFolder, Repository);
            const string subFolder = @"CHAM7\2024_03_10";
            TblFiles.getRowId(subFolder, "PROCESS.DBF", start, 100, true);
            long folderId = DB.Instance.Folders.getRowId(subFolder, false);
            // The recipe takes its RowId from getRowIdForFolder with true before
            // updateRowWithFazes writes it with its single phase.
            var recipe = new RowRecipe { FolderId = folderId, Drevina = 1, Tloustka = 50, PocetFazi = 1, NazevRadu = "test", Faze = new[] { new RowFaze { Faze = 1, Doba = 48 } } };
            recipe.RowId = DB.Instance.Recipe.getRowIdForFolder(folderId, true);
            Assert.True(DB.Instance.Recipe.updateRowWithFazes(recipe));

            var rows = new DataTable();
            rows.Columns.Add("PHASE", typeof(decimal));
            // Each value column goes both into the DataTable and, by ALTER TABLE, into PROCESS,
            // with the SQL type MsSql gives decimal, so the INSERT has columns for them.
            foreach (string column in new[] { "ITEM49", "ITEM50", "MOISTEN", "ELAPSED" })
            {
                rows.Columns.Add(column, typeof(decimal));
                MsSql.execNonQuery($"ALTER TABLE PROCESS ADD [{column}] {MsSql.getMsSqlType(typeof(decimal))}");
            }
            rows.Columns.Add(Settings.DATETIMECONVERTED, typeof(DateTime));
            // Values follow the column order PHASE, ITEM49, ITEM50, MOISTEN, ELAPSED,
            // DATETIMECONVERTED: two rows 48 h apart, both in phase 10.
            rows.Rows.Add(10m, 100m, 20m, 5m, 0m, start);
            rows.Rows.Add(10m, 250.5m, 60m, 8m, 48m, start.AddHours(48));
            // FOLDERID is written into the SQL text; the other values come from the DataTable rows
            // through the @ parameters.
            Assert.True(MsSql.insertDataTable($"INSERT INTO PROCESS([FOLDERID],[PHASE],[ITEM49],[ITEM50],[MOISTEN],[ELAPSED],[DATETIMECONVERTED]) " +
                $"VALUES ({folderId}, @PHASE, @ITEM49, @ITEM50, @MOISTEN, @ELAPSED, @DATETIMECONVERTED)", rows, new RedasDbfImportDateTimeHelper(rows, "PROCESS.DBF")));
            // The status is set last, once the folder's rows are in.
            DB.Instance.Folders.setStatus(folderId, FileStatus.ImportedOK);
            return folderId;
        }
    }
}
