using JalriVex.Analyse;
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database;
using JalriVex.Redas;
using JalriVex.UI.Browse;
using JalriVex.UI.UserControls;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace JalriVex.Tests
{
    /// <summary>
    /// Filtering, summary and export on the sample repository tests/data/redas (CHAM1\P0042 spruce
    /// 32 mm, CHAM1\P0043 beech 50 mm with steaming, CHAM2\P0107 pine 25 mm).
    /// </summary>
    public class BrowseTests : IDisposable
    {
        public BrowseTests()
        {
            ProgramStart.Ensure();
        }

        private static void importSample()
        {
            string repositoryFolder = ProgramStart.CopySampleRepository();
            new RedasImporter().setRepositoryFolderAsync(repositoryFolder, true).Wait();
            Assert.True(DB.checkTables(true));
        }

        /// <summary>
        /// Waits with the messages pumped, as results come to the window's thread through Invoke.
        /// </summary>
        private static void waitFor(Func<bool> condition)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition() && stopwatch.Elapsed.TotalSeconds < 30)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        private static string[] select(Action setFilters)
        {
            DataTable before = FilteringFactory.Result;
            FilteringFactory.Enabled = false;
            setFilters();
            FilteringFactory.Enabled = true;
            waitFor(() => FilteringFactory.Result != before && !FilteringFactory.IsBusy);
            return FilteringFactory.Result.Rows.Cast<DataRow>().Select(r => r["DESCRIPTION"].ToString()).OrderBy(d => d).ToArray();
        }

        /// <summary>
        /// The filter stays as the test left it, but selects no more for the tests after it.
        /// </summary>
        public void Dispose()
        {
            FilteringFactory.Enabled = false;
        }

        [Fact]
        public void FilterSelectsTheProcessesOfItsListsPhasesAndDates()
        {
            importSample();
            var phases = FilteringFactory.getPhases().Cast<PhaseTypeItem>().ToArray();
            Assert.Equal(new[] { @"CHAM1\P0042", @"CHAM1\P0043", @"CHAM2\P0107" }, select(() =>
            {
                FilteringFactory.Chambers = FilteringFactory.getChambers();
                FilteringFactory.Species = FilteringFactory.getSpecies();
                FilteringFactory.Dimensions = FilteringFactory.getDimensions();
                FilteringFactory.Categories = FilteringFactory.getCategories();
                FilteringFactory.Phases = phases;
                FilteringFactory.PhasesExclude = false;
                FilteringFactory.DateOD = FilteringFactory.getMinDate();
                FilteringFactory.DateDO = FilteringFactory.getMaxDate();
                FilteringFactory.DateEmpty = false;
            }));

            // Steaming excluded: the beech run has it.
            Assert.Equal(new[] { @"CHAM1\P0042", @"CHAM2\P0107" }, select(() =>
            {
                FilteringFactory.Phases = phases.Where(p => p.Phase == Enums.Phase.Steaming).ToArray();
                FilteringFactory.PhasesExclude = true;
            }));

            // Up to the day the first process started.
            Assert.Equal(new[] { @"CHAM1\P0042" }, select(() =>
            {
                FilteringFactory.PhasesExclude = false;
                FilteringFactory.Phases = phases;
                FilteringFactory.DateDO = FilteringFactory.getMinDate().AddDays(1);
            }));

            Assert.Empty(select(() => FilteringFactory.Species = new string[0]));

            // A change made while a select runs is queried once that select has finished.
            DataTable before = FilteringFactory.Result;
            FilteringFactory.Species = FilteringFactory.getSpecies();
            FilteringFactory.Species = new string[0];
            waitFor(() => FilteringFactory.Result != before && !FilteringFactory.IsBusy && FilteringFactory.Result.Rows.Count == 0);
        }

        /// <summary>
        /// The filtering tab on a window, filled with every process, with the beech run unticked
        /// as a click on its check box does.
        /// </summary>
        private static FilteringControl showFilteringWithBeechUnticked(Form form)
        {
            var control = new FilteringControl { Dock = DockStyle.Fill };
            form.Controls.Add(control);
            form.Show();
            control.reload();
            var grid = control.browseTableFiltering;
            waitFor(() => grid.Rows.Count == 3);

            int row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["DESCRIPTION"].Value.ToString() == @"CHAM1\P0043").Index;
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns[grid.CheckboxColumnName].Index, row) });
            Assert.True(grid.Rows[row].DefaultCellStyle.Font.Strikeout);
            return control;
        }

        [Fact]
        public void SummaryCountsTheTickedProcessesOnlyAndTheUntickIsStored()
        {
            importSample();
            using (var form = new Form())
            {
                var control = showFilteringWithBeechUnticked(form);

                int dimension = control.summaryTable.Columns["DIMENSION"].Index;
                // Count, sum, average and median of 32 and 25 mm.
                Assert.Equal(new object[] { 2, 57.0, 28.5, 28.5 },
                    control.summaryTable.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[dimension].Value));

                long beech = DB.Instance.Folders.getRowId(@"CHAM1\P0043");
                waitFor(() => DB.Instance.ProcessAttributes.getRowByFolderId(beech).SummaryExclude);
            }
        }

        [Fact]
        public void CsvExportHoldsTheTickedRowsThenTheSummary()
        {
            importSample();
            // No exclusion stored for the pine run: it counts as included.
            MsSql.execNonQuery($"update PROCESSATTRIBUTES set SUMMARYEXCLUDE=null where FOLDERID={DB.Instance.Folders.getRowId(@"CHAM2\P0107")}");
            using (var form = new Form())
            {
                var control = showFilteringWithBeechUnticked(form);
                string file = Path.GetTempFileName();

                DataExport.WriteCSV(new BrowseTable[] { control.browseTableFiltering, control.summaryTable }, file);

                string[] lines = File.ReadAllLines(file);
                // The header, the two ticked runs (not the unticked beech), "-" and the summary.
                Assert.Equal(1 + 2 + 1 + 4, lines.Length);
                Assert.Equal(new[] { "\"Borovice\"", "\"Smrk\"" }, lines.Skip(1).Take(2).Select(l => l.Split(';')[0]).OrderBy(l => l));
                Assert.StartsWith("\"-\";", lines[3]);
                // The sum of the dimensions 32 and 25.
                Assert.Equal(57.0.ToString(Settings.DisplayNumberFormat, CfgCache.getCultureInfo()), lines[5].Split(';')[2]);
            }
        }
    }
}
