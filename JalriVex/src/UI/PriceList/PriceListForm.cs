/*
 * Builds one group box for each Commodity value except Unknown, stacked in rows of equal height.
 * Each box holds a price grid and add, edit and delete buttons bound to that commodity. The grids
 * are filled on the form's Load and filled again through changed after each saved edit or
 * confirmed delete; changed also raises PriceChanged. Edit and delete fetch the row again from the
 * database by the ROWID of the grid's current row.
 */
using JalriVex.Cfg;
using JalriVex.Database;
using JalriVex.Database.Rows;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using JalriVex.UI.Browse;
using JalriVex.UI.Prompt;
using FennoBex;
using log4net;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace JalriVex.UI.PriceList
{
    /// <summary>
    /// The price list: for each commodity a grid of its prices, with add, edit and delete.
    /// PriceChanged is raised after every saved or deleted price.
    /// </summary>
    public class PriceListForm : BaseForm
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal event EventHandler PriceChanged;

        public PriceListForm()
        {
            Text = "Ceník";
            Icon = Properties.Resources.altavan_logo_icon;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(800, 600);

            Commodity[] commodities = ((Commodity[])Enum.GetValues(typeof(Commodity))).Where(c => c != Commodity.Unknown).ToArray();
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = commodities.Length };
            foreach (Commodity commodity in commodities)
            {
                // Each row takes an equal share of the height; with four commodities every row
                // gets 25 percent.
                table.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / commodities.Length));
                table.Controls.Add(createCommodityBox(commodity));
            }
            Controls.Add(table);
        }

        private GroupBox createCommodityBox(Commodity commodity)
        {
            // ROWID is hidden from view but stays in the grid, because getSelectedRow reads it.
            var grid = new BrowseTable { HideColumns = new[] { "ROWID", "COMMODITYID" } };
            var buttonAdd = new Button { Text = "Přidat" };
            var buttonEdit = new Button { Text = "Upravit" };
            var buttonDelete = new Button { Text = "Smazat" };
            // Adding edits a new, unsaved row of this box's commodity, so the same prompt serves
            // both insert and update.
            buttonAdd.Click += (sender, e) => edit(grid, new RowPriceList(commodity));
            buttonEdit.Click += (sender, e) => edit(grid, getSelectedRow(grid));
            // RowIndex is -1 for a double-click on the header, which opens nothing.
            grid.CellDoubleClick += (sender, e) => { if (e.RowIndex >= 0) edit(grid, getSelectedRow(grid)); };
            buttonDelete.Click += (sender, e) => delete(grid, getSelectedRow(grid));

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { buttonAdd, buttonEdit, buttonDelete });
            var box = new GroupBox { Text = commodity.GetDescription(), BackColor = commodity.GetColor(), Dock = DockStyle.Fill };
            box.Controls.Add(grid);
            box.Controls.Add(buttons);
            // The grid makes its columns only once it is on a loaded form.
            Load += (sender, e) => fill(grid, commodity);
            return box;
        }

        private void fill(BrowseTable grid, Commodity commodity)
        {
            grid.fill(TblPriceList.getPriceTable(commodity));
            foreach (DataGridViewColumn column in grid.Columns)
            {
                // Columns with no entry in PropertiesDescription keep their database name as
                // header.
                if (RowPriceList.PropertiesDescription.TryGetValue(column.Name, out string caption))
                    column.HeaderText = caption;
            }
            if (grid.Columns.Contains("VALIDFROM"))
            {
                grid.Columns["VALIDFROM"].DefaultCellStyle.Format = Settings.DisplayDateFormatShort;
            }
        }

        private static RowPriceList getSelectedRow(BrowseTable grid)
        {
            // With no current row rowId is null, so edit and delete get null and return without
            // doing anything.
            object rowId = grid.CurrentRow?.Cells["ROWID"].Value;
            return rowId == null ? null : DB.Instance.PriceList.getRowById(Convert.ToInt64(rowId));
        }

        private void edit(BrowseTable grid, RowPriceList row)
        {
            if (row == null)
            {
                return;
            }
            var prompt = new PromptPriceDetail(this, row);
            prompt.PromptForm.eStatusBarMessage += eMessage;
            // Only a confirmed prompt refreshes this grid and raises PriceChanged; Cancel changes
            // nothing.
            if (prompt.Show())
            {
                changed(grid, row.Commodity);
            }
        }

        private void delete(BrowseTable grid, RowPriceList row)
        {
            // A null row short-circuits before the question, so the dialog never appears for an
            // empty selection.
            if (row == null || MessageBox.Show(this, $"Smazat cenu platnou od {row.getValidFromDate().ToString(Settings.DisplayDateFormatShort)}?", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            row.Delete();
            changed(grid, row.Commodity);
        }

        private void changed(BrowseTable grid, Commodity commodity)
        {
            log.Info($"Price list of {commodity} changed");
            fill(grid, commodity);
            // The grid is filled before listeners hear of the change, so this dialog already shows
            // the new prices when the main window reloads.
            PriceChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
