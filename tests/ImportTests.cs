using JalriVex.Cfg;
using JalriVex.Database;
using JalriVex.Database.TablesViews;
using JalriVex.Redas;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace JalriVex.Tests
{
    /// <summary>
    /// The import of a copy of tests/data/redas (CHAM1\P0042, CHAM1\P0043, CHAM2\P0107) through
    /// RedasImporter, as the main window runs it.
    /// </summary>
    public class ImportTests
    {
        public ImportTests()
        {
            ProgramStart.Ensure();
        }

        [Fact]
        public async Task ImportOfRepositoryListsItsProcessesAndASecondImportAddsNothing()
        {
            string repositoryFolder = ProgramStart.CopySampleRepository();
            // The pine run's heat treatment ends on its last (34th) process row.
            string htrun = Path.Combine(repositoryFolder.TrimEnd('\\'), "CHAM2", "P0107", "HTRUN.DAT");
            byte[] run = File.ReadAllBytes(htrun);
            BitConverter.GetBytes(34).CopyTo(run, 0);
            File.WriteAllBytes(htrun, run);
            var importer = new RedasImporter();
            // A new repository: its data replace what the database held.
            await importer.setRepositoryFolderAsync(repositoryFolder, true);
            Assert.True(DB.checkTables(true));

            foreach (string table in new[] { "FOLDERS", "FILES", "PROCESS", "ALERT", "INTERVENC", "STACKS", "RECIPE", "FAZE",
                         "PARAM", "PROCESSDAT", "HTRUN", "PROCESSATTRIBUTES", "PROCESSSTATISTICS" })
                Assert.True(MsSql.getRowsCount(table) > 0, table + " is empty");
            // TREND.DAT in CHAM2\P0107 is no REDAS file the importer knows: not imported.
            Assert.Equal(24, MsSql.getRowsCount("FILES"));

            DataTable processes = new ViewProcesses().getDataTable("order by DESCRIPTION");
            Assert.Equal(new[] { @"CHAM1\P0042", @"CHAM1\P0043", @"CHAM2\P0107" },
                processes.Rows.Cast<DataRow>().Select(r => r["DESCRIPTION"].ToString()));
            DataRow spruce = processes.Rows[0];
            Assert.Equal(1, Convert.ToInt32(spruce["CHAMBER"]));
            Assert.Equal(32, Convert.ToInt32(spruce["DIMENSION"]));
            Assert.Equal(5, Convert.ToInt32(spruce["COUNTFAZE"]));
            Assert.Equal(39m, Convert.ToDecimal(spruce["SUMDOBAFAZE"]));
            Assert.Equal(2.30m, Convert.ToDecimal(spruce["ELEKTRO_CONS"]));
            // No volume set by the user: KUBATURA is PROCESS.DAT's, and the per-volume columns follow.
            Assert.Equal(new[] { 48.5m, 36m, 52m }, processes.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["KUBATURA"])));
            Assert.Equal(0.0473m, Convert.ToDecimal(spruce["ELEKTRO_KUBATURA"]));
            Assert.Equal(new[] { 1, 1, 2 }, processes.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["CHAMBER"])));
            Assert.Equal(new[] { 32, 50, 25 }, processes.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["DIMENSION"])));
            Assert.Equal(3, processes.Rows.Cast<DataRow>().Select(r => r["SPECIEANY"].ToString()).Distinct().Count());

            long pine = DB.Instance.Folders.getRowId(@"CHAM2\P0107", false);
            Assert.Equal((DateTime)MsSql.execScalar($"select max(DATETIMECONVERTED) from PROCESS where FOLDERID={pine}"), DB.Instance.Htrun.getRowByFolderId(pine).HtEnd);
            // A column with no value in the folder keeps the folder's row count.
            Assert.Equal(34L, Convert.ToInt64(MsSql.execScalar($"select COUNTROWS from PROCESSSTATISTICS where FOLDERID={pine} and COLUMNNAME='MC9'")));
            // Phase rows read back with their index save again in place.
            Assert.All(DB.Instance.Faze.getRows($"where FOLDERID={pine}"), phase => Assert.True(DB.Instance.Faze.updateRow(phase)));

            long processRows = MsSql.getRowsCount("PROCESS");
            await importer.setRepositoryFolderAsync(repositoryFolder);
            Assert.Equal(3, MsSql.getRowsCount("FOLDERS"));
            Assert.Equal(processRows, MsSql.getRowsCount("PROCESS"));

            // A new chamber numbered 0 gets a chamber of its own next to chambers 1 and 2.
            foreach (string file in Directory.GetFiles(Path.Combine(repositoryFolder.TrimEnd('\\'), "CHAM1", "P0042")))
                File.Copy(file, Path.Combine(Directory.CreateDirectory(Path.Combine(repositoryFolder.TrimEnd('\\'), "CHAM0", "P0001")).FullName, Path.GetFileName(file)));
            await importer.setRepositoryFolderAsync(repositoryFolder);
            Assert.Equal(3, MsSql.getRowsCount("PLCCHAMBER"));
        }

        [Fact]
        public void DbfWithAnInvalidColumnNameOrCutShortIsRefused()
        {
            string file = Path.GetTempFileName();
            byte[] dbf = File.ReadAllBytes(Path.Combine(ProgramStart.SampleRepository, "CHAM1", "P0042", "ALERT.DBF"));
            // The third field descriptor names ALARM: it becomes ALA-M.
            dbf[32 + 2 * 32 + 3] = (byte)'-';
            File.WriteAllBytes(file, dbf);

            Assert.False(DB.Instance.redasDbfImport.importDBF("ALERT", file, 1));

            // A PROCESS.DBF cut to 100 bytes, whose header still counts all its records.
            byte[] process = File.ReadAllBytes(Path.Combine(ProgramStart.SampleRepository, "CHAM1", "P0042", "PROCESS.DBF"));
            File.WriteAllBytes(file, process.Take(100).ToArray());
            Assert.False(DB.Instance.redasDbfImport.importDBF("PROCESS", file, 1));
        }

        [Fact]
        public async Task WithNoLicenceTheImportStopsAtTheDemoLimit()
        {
            var importer = new RedasImporter();
            var messages = new List<string>();
            importer.eStatusBarMessage += (message, increment, init) => messages.Add(message);
            // The database holds 19 processes of an earlier repository.
            Assert.True(DB.Instance.deleteRepositoryData());
            for (int i = 0; i < Settings.MaxCountFolderDemoVersion - 1; i++)
                DB.Instance.Folders.getRowId($@"CHAM9\P{i:D4}");

            await importer.setRepositoryFolderAsync(ProgramStart.CopySampleRepository());

            Assert.Equal(Settings.MaxCountFolderDemoVersion, MsSql.getRowsCount("FOLDERS"));
            Assert.StartsWith("DEMO-version", messages.Last());
        }
    }
}
