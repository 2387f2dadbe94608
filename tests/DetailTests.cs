/*
 * Drives the detail tab's controls on a freshly imported copy of the sample repository and checks
 * what they show against the database. importSample imports the copy and returns the folder id of
 * CHAM1\P0042. show docks a control in a visible 1280×800 form. find looks a control up by name at
 * any depth. waitFor pumps the message loop until a condition holds, for tabs that fill in the
 * background. The tests cover the header and each tab, saving the user attributes from the header,
 * and a reload of the main window that keeps the process shown.
 */
using JalriVex.Analyse;
using JalriVex.Database;
using JalriVex.Database.Procedures;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using JalriVex.Redas;
using JalriVex.UI;
using JalriVex.UI.Browse;
using JalriVex.UI.Detail;
using JalriVex.UI.Nastaveni;
using JalriVex.UI.UserControls;
using JalriVex.UI.UserControls.Graph;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace JalriVex.Tests
{
    /// <summary>
    /// The detail tab on the sample repository tests/data/redas, process CHAM1\P0042 (spruce
    /// 32 mm, five phases).
    /// </summary>
    public class DetailTests
    {
        public DetailTests()
        {
            ProgramStart.Ensure();
        }

        private static int importSample()
        {
            // CopySampleRepository also stores the copy as the repository setting.
            string repositoryFolder = ProgramStart.CopySampleRepository();
            // Off this thread, whose windows have no message loop running.
            System.Threading.Tasks.Task.Run(() => new RedasImporter().setRepositoryFolderAsync(repositoryFolder, true)).Wait();
            Assert.True(DB.checkTables(true));
            return (int)DB.Instance.Folders.getRowId(@"CHAM1\P0042", false);
        }

        private static T find<T>(Control parent, string name) where T : Control
        {
            // Single throws unless exactly one control of that name exists below parent, so a
            // renamed or duplicated control fails the test.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static Form show(Control control)
        {
            // The form is returned to a using block, whose Dispose closes it.
            var form = new Form { Size = new Size(1280, 800) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            return form;
        }

        private static void waitFor(Func<bool> condition)
        {
            // At most 500 passes of 20 ms, about 10 s; DoEvents lets queued UI work run, and the
            // final Assert checks once more, failing on timeout.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        private static string cell(BrowseTable table, string name, string column)
        {
            // Single throws if no row, or more than one, has that NAME.
            return table.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["NAME"].Value.ToString() == name).Cells[column].Value.ToString();
        }

        [Fact]
        public void ChoosingAProcessFillsTheHeaderAndEachTab()
        {
            int folderId = importSample();
            var detail = new DetailControl();
            using (show(detail))
            {
                // getReady(true) has to succeed before setDetailData is given the folder.
                Assert.True(detail.getReady(true));
                detail.setDetailData(folderId);

                Assert.Equal(@"CHAM1\P0042", find<Label>(detail, "labelFolder").Text);
                Assert.Equal("1", find<Label>(detail, "labelChamber").Text);
                Assert.Equal("32", find<Label>(detail, "labelDimension").Text);
                // The recipe table row with this caption must show the same 32 as the header.
                Assert.Equal("32", cell(find<BrowseTable>(detail, "browseTableRecipe2"), "Tloušťka [mm]", "VALUE"));
                Assert.Equal(5, find<BrowseTable>(detail, "browseTableFaze").Rows.Count);

                var tabs = find<TabControl>(detail, "tabControl1");
                tabs.SelectedTab = find<TabPage>(detail, "tabPageAlarms");
                long alarms = MsSql.getRowsCount("ALERT", $" where FOLDERID={folderId}");
                // Sums every control named browseTableAlert, so the count holds however many such
                // tables the tab has.
                waitFor(() => detail.Controls.Find("browseTableAlert", true).Sum(t => ((BrowseTable)t).Rows.Count) == alarms);

                tabs.SelectedTab = find<TabPage>(detail, "tabPageInterventions");
                // Interventions are compared at once, without waitFor.
                Assert.Equal(MsSql.getRowsCount("INTERVENC", $" where FOLDERID={folderId}"), find<BrowseTable>(detail, "browseTableIntervenc").Rows.Count);

                tabs.SelectedTab = find<TabPage>(detail, "tabPageBilance");
                var bilance = find<BrowseTable>(detail, "browseTableProcessValues");
                // One row per FAZE_TYPE, four here, read in table order.
                Assert.Equal(new[] { "Ohřev", "Sušení", "Egalizace", "Ochlazování" }, bilance.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["FAZE_TYPE"].Value));
                var heating = bilance.Rows[0].Cells;
                Assert.Equal(0.35m, Convert.ToDecimal(heating["ELEKTRO_CONS"].Value));
                // Priced at the process start, as the PROCESSES view prices it.
                decimal price = (decimal)FnGetPrice.getPrice(Commodity.Elektricity, new ViewProcesses().getRowByFolderId(folderId).StartDate);
                // E.g. at a price of 2.3334, 0.35 × 2.3334 = 0.81669, which rounds to 0.82.
                Assert.Equal(Math.Round(0.35m * price, 2), Convert.ToDecimal(heating["ELEKTRO_CONS_MONEY"].Value));

                // Codes of one tens group are one phase: 21 and 20 are both heating.
                MsSql.execNonQuery($"update PROCESS set PHASE=PHASE+1 where FOLDERID={folderId} and ROWID % 2 = 0");
                // The codes change before the graph tab is first opened, so the graph reads them
                // and must still find four ranges.
                tabs.SelectedTab = find<TabPage>(detail, "tabPageGraph");
                var graph = find<GraphControl>(detail, "graphControl1");
                waitFor(() => graph.Lines.Count > 0);
                // Each line's values pair with the graph's time axis, one per time.
                Assert.Contains(graph.Lines, l => l.Column == "TDB_ACT" && l.Values.Length == graph.Times.Length);
                Assert.Equal(new[] { "Heating", "Drying", "Equalizing", "Cooling" }, graph.PhaseRanges.Select(r => r.Phase.ToString()));
            }
        }

        [Fact]
        public void HeaderSavesTheUserAttributes()
        {
            int folderId = importSample();
            var header = new DetailHeaderControl();
            bool changed = false;
            // The flag records that saving raised UserAttributesChange.
            header.UserAttributesChange += (s, e) => changed = true;
            using (show(header))
            {
                header.fillData(folderId);
                find<TextBox>(header, "textBoxNote").Text = "Vlhké řezivo";
                // Set as a boxed int 2, and compared as 2 after the reload.
                find<ComboBox>(header, "comboBoxCategory").SelectedItem = 2;
                find<CheckBox>(header, "checkBoxExclude").Checked = true;
                // As typed: a digit over the selected text replaces it, and a digit deleted before
                // leaving the box is gone from the value too.
                var volume = find<TextBoxNumeric>(header, "textBoxVolume");
                volume.Value = 125;
                volume.SelectAll();
                // OnKeyPress is protected on Control, so it is called through reflection as typing
                // would; with all selected, '7' replaces 125, giving 7.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(volume, new object[] { new KeyPressEventArgs('7') });
                Assert.Equal(7, volume.Value);
                volume.Value = 12.55;
                // Drops the last shown character of 12.55; OnLostFocus then commits the text, and
                // 12.5 is what the reload must find.
                volume.Text = volume.Text.Remove(volume.Text.Length - 1);
                typeof(Control).GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(volume, new object[] { EventArgs.Empty });
                // Save is clicked while the form is still open; the using block then disposes it.
                find<Button>(header, "buttonSave").PerformClick();
            }
            Assert.True(changed);

            // A new control fills from the database, so these asserts see what was saved, not what
            // the old control held.
            header = new DetailHeaderControl();
            header.fillData(folderId);
            Assert.Equal("Vlhké řezivo", find<TextBox>(header, "textBoxNote").Text);
            Assert.Equal(2, find<ComboBox>(header, "comboBoxCategory").SelectedItem);
            Assert.True(find<CheckBox>(header, "checkBoxExclude").Checked);
            Assert.Equal(12.5, find<TextBoxNumeric>(header, "textBoxVolume").Value);
        }

        [Fact]
        public void AReloadShowsTheSameProcessFromTheDatabase()
        {
            int folderId = importSample();
            using (var form = new Form1())
            {
                form.showDetail(null, folderId);
                // The volume changes in the database after the detail is shown, so only the reload
                // can bring 3.25 into the box.
                TblProcessAttributes.updateKubatura(3.25, new[] { "1" }, new[] { "Smrk" }, new[] { "32" });
                form.reloadAll();

                // The filter results that follow the reload keep the process shown.
                var list = find<ListBox>(form.detailControl, "listBoxDetails");
                // Reference equality: the list must be bound to the very object
                // FilteringFactory.Result holds.
                waitFor(() => list.DataSource == FilteringFactory.Result);
                Assert.Equal(@"CHAM1\P0042", find<Label>(form.detailControl, "labelFolder").Text);
                Assert.Equal(3.25, find<TextBoxNumeric>(form.detailControl, "textBoxVolume").Value);
            }
        }
    }
}
