/*
 * Adds an overview tab with the grouped summary grid and a filtering tab, and links them. Clicking
 * a summary row's action column opens the filtering tab limited to that row's chamber, species and
 * dimension. The filtering control's detail action opens the detail tab. The form's
 * ReloadRequested refills the summary and reloads the filter, and saving user attributes in the
 * detail reloads the filter too.
 */
using JalriVex.Common;
using JalriVex.Database.TablesViews;
using JalriVex.UI.Browse;
using JalriVex.UI.UserControls;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// The overview of the processes grouped by chamber, species and dimension, and the filtering
    /// tab with its summary.
    /// </summary>
    public partial class Form1
    {
        private readonly TabPage tabPageOverview = new TabPage("Přehled");
        private readonly TabPage tabPageFiltering = new TabPage("Filtrování");
        private readonly BrowseTableSummary browseTableSummary = new BrowseTableSummary();
        private readonly FilteringControl filteringControl = new FilteringControl { Dock = DockStyle.Fill };

        partial void initBrowse()
        {
            tabPageOverview.Controls.Add(browseTableSummary);
            tabPageFiltering.Controls.Add(filteringControl);
            tabControl.TabPages.Add(tabPageOverview);
            tabControl.TabPages.Add(tabPageFiltering);

            // An export from this grid covers only the summary table.
            browseTableSummary.OnDataExport = exportFormat => DataExport.DoExport(new BrowseTable[] { browseTableSummary }, exportFormat);
            browseTableSummary.ActionColumnClick += (s, e) =>
            {
                var row = browseTableSummary.CurrentRow;
                // Each group value is passed as a one-item array of its cell's text, so the
                // chamber number arrives as a string.
                showFiltering(browseTableSummary, new[] { row.Cells["CHAMBER"].Value.ToString() },
                    new[] { row.Cells["SPECIEANY"].Value.ToString() }, new[] { row.Cells["DIMENSION"].Value.ToString() });
            };
            filteringControl.OnDetail += showDetail;
            detailControl.UserAttributesChange += (s, e) => filteringControl.reload();
            filteringControl.ReloadRequested += (s, e) => reloadAll();
            filteringControl.eStatusBarMessage += statusBarMessage;

            // The summary's formatted flag is cleared before each refill from the overview view.
            ReloadRequested += (s, e) =>
            {
                browseTableSummary.WasFormatted = false;
                browseTableSummary.fill(new ViewProcessesOverview().getDataTable());
                filteringControl.reload();
            };
        }

        /// <summary>
        /// Overview row -> the filtering tab with that row's group (HandlerSearching).
        /// </summary>
        private void showFiltering(object sender, string[] chambers, string[] species, string[] dimensions)
        {
            // The sender is passed through to the filtering control along with the three group
            // filters.
            tabControl.SelectedTab = tabPageFiltering;
            filteringControl.setGroupFilter(sender, chambers, species, dimensions);
        }
    }
}
