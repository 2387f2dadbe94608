/*
 * Shows a DataTable in a read-only grid and re-sorts it by handing a sorted copy back to fill.
 * fill is the one way data comes in. The first fill, while WasFormatted is false, rebuilds the
 * columns, translates the headers and applies the culture and number format. Later fills only put
 * the new table into the existing BindingSource. Both paths hide HideColumns, then call the
 * header-click handler with null arguments so that derived tables restore their check boxes. A
 * real header click tests once per column whether every value is numeric and caches the answer in
 * SortedAsNumeric. It then sorts a copy on a worker thread, rebinds it through fill and runs the
 * check-box hook. A right click opens the export menu, which forwards the chosen format to
 * OnDataExport.
 */
using JalriVex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalriVex.Lang;
using JalriVex.Common;
using log4net;
using System.Reflection;
using System.Data;
using System.Threading.Tasks;
using JalriVex.Cfg;
using FennoBex;
using System.Drawing;


namespace JalriVex.UI.Browse
{
    /// <summary>
    /// Read-only grid bound to a DataTable, with header-click sorting, hidden columns and an export
    /// menu. Derived tables set WasFormatted after their first fill, so later fills only rebind and
    /// keep the column layout.
    /// </summary>
    public class BrowseTable : DataGridView
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The table last passed to fill; sorting reads its rows, and each sorted copy replaces it
        /// through fill.
        /// </summary>
        private DataTable dataTable = null;
        /// <summary>
        /// Receives the chosen export format; while it is null, onMouseDown never shows the context
        /// menu.
        /// </summary>
        public DataExporthandler OnDataExport = null;

        private Dictionary<string, bool> sortedAsNumeric = new Dictionary<string, bool>();

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public Dictionary<string, bool> SortedAsNumeric
        {
            get { return sortedAsNumeric; }
            set { sortedAsNumeric = value; }
        }

        /// <summary>
        /// Matched against each column's Name, not its translated header, on every fill; a new
        /// array takes effect on the next fill.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string[] HideColumns
        {
            get { return hiddenColumns; }
            set { hiddenColumns = value; }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string ActionColumn { get; set; } = "";

        /// <summary>
        /// Replacing the menu drops the export items the constructor put in the old one, and
        /// Dispose then disposes the new menu.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public ContextMenuStrip CtxMenu
        {
            get { return cxtMenu; }
            set { cxtMenu = value; }
        }

        private bool isExportable = false;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public bool Exportable
        {
            get
            {
                return isExportable;
            }
            // Shows or hides only a menu item whose Name is Export; without such an item the
            // setter just stores the flag.
            set
            {
                isExportable = value;
                if (cxtMenu.Items["Export"] != null) cxtMenu.Items["Export"].Visible = isExportable;
            }
        }

        private string[] hiddenColumns = { "ROWID", "FOLDERID" };
        private ContextMenuStrip cxtMenu = new ContextMenuStrip();
        private string[] excludedExportColumns = { "ROWID", "FOLDERID", "INSUMMARYCHECKBOXES", "ACTIONCOLUMN" };

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string[] ExcludedExportColumns
        {
            get { return excludedExportColumns; }
            set { excludedExportColumns = value; }
        }
        /// <summary>
        /// Overridable per-row test for export code; the base keeps every row.
        /// </summary>
        public virtual bool ExportRowFilter(DataGridViewRow row)
        {
            return true;
        }

        /// <summary>
        /// When false, onSelectionChanged clears each selection as soon as it is made.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public bool Selectable { get; set; } = true;

        /// <summary>
        /// Read only by the first-fill path of fill, so it must be set before that fill to change
        /// the columns' sort mode.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public bool Sortable { get; set; } = true;

        /// <summary>
        /// The rebind path of fill casts DataSource to BindingSource, so this may become true only
        /// after a first fill has bound one.
        /// </summary>
        public bool WasFormatted { get; set; }

        /// <summary>
        /// Raised by onCellClick with null as its string argument.
        /// </summary>
        public EventHandler<string> ActionColumnClick;
        public EventHandler<string> CheckHeaderClick;

        private string lastSortingColumn = "";
        private string lastColumn = "";
        private bool sortingDescending = false;

        /// <summary>
        /// Set while a header click's sort runs, so another click starts no second sort until it
        /// has finished.
        /// </summary>
        private bool sortingInProgress = false;
        /// <summary>
        /// Holds the last sorted copy; it is written on the worker thread in SortColumnAsync.
        /// </summary>
        private DataTable newData = null;

        /// <summary>
        /// Wires the grid events and adds one export item for each ExportFormat entry whose key is
        /// above zero.
        /// </summary>
        public BrowseTable()
        {
            InitializeComponent();
            setTableBasicFeatures(this);
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            this.CellClick += onCellClick;
            this.ColumnHeaderMouseClick += onColumnHeaderMouseClick;
            this.SelectionChanged += onSelectionChanged;
            this.DataError += BrowseTable_DataError;
            this.MouseDown += onMouseDown;
            this.Dock = DockStyle.Fill;

            // Each foreach pass has its own en variable, so each item's click handler passes its
            // own format.
            foreach (var en in CommonUtilities.GetEnumEntries(typeof(ExportFormat)))
            {
                if (en.Key > 0)
                {
                    cxtMenu.Items.Add(new ToolStripMenuItem("Export as " + en.Value, null, (s, e) => exportData((ExportFormat)en.Key)) { Name = en.Value });
                }
            }
        }

        /// <summary>
        /// Does nothing while no handler is attached.
        /// </summary>
        private void exportData(ExportFormat exportFormat)
        {
            OnDataExport?.Invoke(exportFormat);
        }

        /// <summary>
        /// Opens the menu at the pointer only on a right click over a column header, cell or row
        /// header, and only when there are items and an export handler.
        /// </summary>
        private void onMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && cxtMenu.Items.Count > 0)
            {
                var h = HitTest(e.X, e.Y);
                if (h.Type == DataGridViewHitTestType.ColumnHeader || h.Type == DataGridViewHitTestType.Cell || h.Type == DataGridViewHitTestType.RowHeader)
                {
                    if (OnDataExport != null) cxtMenu.Show(this, new Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// Handling DataError stops the grid's default error dialog, so a bad value is only logged
        /// with its context.
        /// </summary>
        private void BrowseTable_DataError(object sender, DataGridViewDataErrorEventArgs anError)
        {
            log.Error($"BrowseTable error : {anError.Context.ToString()}");
        }

        /// <summary>
        /// Gives any DataGridView the same read-only setup with single full-row selection, not only
        /// this class.
        /// </summary>
        internal static void setTableBasicFeatures(DataGridView tbl)
        {
            tbl.AllowUserToAddRows = false;
            tbl.AllowUserToDeleteRows = false;
            tbl.AllowUserToOrderColumns = true;
            tbl.AllowUserToResizeRows = false;
            tbl.AutoGenerateColumns = true;
            tbl.MultiSelect = false;
            tbl.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            tbl.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            tbl.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle()
            {
                Alignment = DataGridViewContentAlignment.MiddleLeft,
                BackColor = System.Drawing.SystemColors.ControlDark,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238))),
                ForeColor = System.Drawing.SystemColors.WindowText,
                SelectionBackColor = System.Drawing.SystemColors.ButtonFace,
                SelectionForeColor = System.Drawing.SystemColors.HighlightText,
                WrapMode = DataGridViewTriState.True
            };
            tbl.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Control;
            tbl.DefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlDarkDark;
            tbl.EditMode = DataGridViewEditMode.EditProgrammatically;
            tbl.EnableHeadersVisualStyles = false;
            tbl.Location = new System.Drawing.Point(0, 0);
            tbl.ReadOnly = true;
            tbl.RowHeadersVisible = false;
            tbl.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// The sort, including its rebind, is awaited before the check-box hook runs, so the hook
        /// sees the rows in their new order.
        /// </summary>
        private async void onColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            await SortColumnAsync(sender, e);
            await SetCheckBoxesAsync();
        }

        private async Task SortColumnAsync(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Returns at once when no column is sorted, when there are no rows to sort, and for
            // the call from fill (e is null), so that fill restores the check boxes before it
            // returns.
            if (this.SortedColumn == null || e == null || dataTable.Rows.Count == 0) return;

            // A click that arrives while an earlier sort is still running is dropped, not queued.
            if (sortingInProgress)
            {
                return;
            }
            sortingInProgress = true;

            // SortedColumn is the column the grid itself marked as sorted, so with Sortable false
            // it stays null unless code sorts the grid.
            string SortedColumnName = this.SortedColumn?.Name;

            // In a table that never sets WasFormatted, the fill at the end of each sort clears
            // this cache, so each sort there tests the column again.
            if (!SortedAsNumeric.ContainsKey(SortedColumnName)){
                 SortedAsNumeric.Add(SortedColumnName, await isColumnDoubleAsync(SortedColumnName));
                
            }
            // Clicking the same column again flips the direction and a click on another column
            // sorts it ascending, as the grid's glyph shows.
            sortingDescending = lastSortingColumn == SortedColumnName && !sortingDescending;
            // Stored after the comparison above, so the next click compares against this column.
            // Clicks on A, A, A give ascending, descending, ascending, and a following click on B
            // gives ascending.
            lastSortingColumn = SortedColumnName;

            // Sorts a copy off the UI thread. fill marshals the rebind back. CopyToDataTable
            // throws when the table has no rows, so an empty table returned above.
            await Task.Run(() =>
            {
                if (SortedAsNumeric[SortedColumnName])
                {
                    if (sortingDescending) newData = dataTable.AsEnumerable().OrderByDescending(r => r[SortedColumnName].toDouble()).CopyToDataTable();
                    else newData = dataTable.AsEnumerable().OrderBy(r => r[SortedColumnName].toDouble()).CopyToDataTable();
                }
                else
                {
                    // A database null compares as null, which comes before any value.
                    if (sortingDescending) newData = dataTable.AsEnumerable().OrderByDescending(r => r.IsNull(SortedColumnName) ? null : r[SortedColumnName]).CopyToDataTable();
                    else newData = dataTable.AsEnumerable().OrderBy(r => r.IsNull(SortedColumnName) ? null : r[SortedColumnName]).CopyToDataTable();
                }
                // For a derived table with WasFormatted set, this only swaps the table inside the
                // bound source, so columns, widths and formats stay.
                fill(newData);
            });
            // The fill above has run on the UI thread by now; the next header click sorts again.
            sortingInProgress = false;
        }

        /// <summary>
        /// Copies the rows to a list on the calling thread, then tests every value with isDouble in
        /// parallel on a worker thread. The result is true only if all of them pass. Any exception,
        /// such as one from an unknown column name, gives false, so the sort compares raw values.
        /// With zero rows All yields true.
        /// </summary>
        public async Task<bool> isColumnDoubleAsync(string columnName)
        {
            bool result = true;
            try
            {
                var rows = dataTable.AsEnumerable().ToList();
                result = (await Task.Run(() => rows.AsParallel().Select(r => r[columnName].isDouble()).ToList())).All(x=>x);
            }
            catch
            {
                result = false;
            }
            return result;

        }

        /// <summary>
        /// May be called from any thread, since the body runs through InvokeIfRequired. Derived
        /// overrides call it first and then add their own layout, so theirs is applied after the
        /// generic one.
        /// </summary>
        public virtual void fill(DataTable dataTable)
        {
            Utilities.InvokeIfRequired(this, new MethodInvoker(delegate
            {
                if (!WasFormatted)
                {
                    // A grid that gets its handle later (on a tab not shown yet) makes its columns
                    // again then, without the formats set here, so the handle comes first.
                    if (!IsHandleCreated)
                        CreateHandle();
                    // Drops the old BindingSource and every column, including any added by
                    // addImageColumn.
                    clear();
                    // Emptied because the new table may hold different kinds of values under the
                    // same column names.
                    SortedAsNumeric.Clear();
                    this.dataTable = dataTable;
                    this.DataSource = new BindingSource() { DataSource = this.dataTable };
                    for (int i = 0; i < Columns.Count; i++)
                        Columns[i].HeaderText = Columns[i].Name.getTranslation("UI", "UI");
                    foreach (DataGridViewColumn column in this.Columns)
                    {
                        column.SortMode = this.Sortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                        // Every column gets the culture and number format, but the format changes
                        // only cells whose values are formattable numbers or dates; text is shown
                        // as it is.
                        column.DefaultCellStyle.FormatProvider = CfgCache.getCultureInfo();
                        column.DefaultCellStyle.Format = Settings.DisplayNumberFormat;
                    }
                    fixHeaderRow();
                    alignCenter();
                }
                else
                {
                    this.dataTable = dataTable;
                    // The bound source stays: a new one makes Mono's grid build its columns again,
                    // without their formats and after the added columns.
                    ((BindingSource)this.DataSource).DataSource = this.dataTable;
                }
                // Runs on both paths, because the first path builds fresh visible columns and a
                // derived table may change HideColumns between fills.
                for(int i=0; i< this.Columns.Count; i++)
                {
                    if (this.HideColumns.Any(c => c == this.Columns[i].Name))
                    {
                        Columns[i].Visible = false;
                    }
                }
                // Restores the check boxes of derived tables; with no header click it sorts
                // nothing.
                onColumnHeaderMouseClick(null, null);
            }));
        }

        /// <summary>
        /// On the very first fill DataSource is null, so nothing is disposed; any exception here is
        /// swallowed and fill carries on.
        /// </summary>
        public void clear()
        {
            try
            {
                ((BindingSource)this.DataSource)?.Dispose();
                this.DataSource = null;
                this.Columns.Clear();
            }
            catch { }
        }

        private void onSelectionChanged(object sender, EventArgs e)
        {
            if (!this.Selectable) this.ClearSelection();
        }

        /// <summary>
        /// RowIndex is -1 for a header cell, so header clicks never raise ActionColumnClick; an
        /// exception from a handler is logged, not rethrown.
        /// </summary>
        private void onCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                try
                {
                    if (this.Columns[e.ColumnIndex].Name == this.ActionColumn)
                        ActionColumnClick?.Invoke(this, null);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Hook for derived tables, awaited after every header click and every fill; the base does
        /// nothing.
        /// </summary>
        internal virtual async Task SetCheckBoxesAsync(bool? value = null)
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Passes a definite value to the overridable hook.
        /// </summary>
        private async Task setCheckBoxes(bool v)
        {
            await SetCheckBoxesAsync(v);
        }
        /// <summary>
        /// The column goes after the bound columns. The rebind path of fill keeps it, but the
        /// first-fill path removes it through clear, so it has to be added after the first fill.
        /// </summary>
        public void addImageColumn(Image img, string columnName, string columnHeader)
        {
            Utilities.InvokeIfRequired(this, new MethodInvoker(delegate
            {
                this.Columns.Add(new DataGridViewImageColumn() { Name = columnName, HeaderText = columnHeader, Image = img, ImageLayout = DataGridViewImageCellLayout.Zoom, Width = 100 });
            }));
        }
        /// <summary>
        /// Leaving AutoSize first lets the fixed 60-pixel height take effect, because the grid
        /// ignores a set height while it auto-sizes the headers. DisableResizing then stops the
        /// user from dragging it.
        /// </summary>
        public void fixHeaderRow()
        {
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            this.ColumnHeadersHeight = 60;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        }

        /// <summary>
        /// Sets only the grid-wide defaults; a column's own style, such as one from
        /// setColumnFormat, still overrides them.
        /// </summary>
        public void alignCenter()
        {
            this.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Does nothing for an empty name or one not in Columns, so callers may pass names that a
        /// query does not return.
        /// </summary>
        public void setColumnFormat(string columnName, ColumnFormat columnFormat)
        {
            if (!columnName.IsNullOrEmpty() && Columns.Contains(columnName))
            {
                Utilities.InvokeIfRequired(this, new MethodInvoker(delegate
                {
                    switch (columnFormat)
                    {
                        case ColumnFormat.None:
                            // Drops the column's own style, including the number format that fill
                            // set, so the column falls back to the grid defaults.
                            Columns[columnName].DefaultCellStyle = null;
                            break;
                        // N0 shows a whole number with group separators from the column's culture;
                        // for example, 1234.6 becomes 1,235 in a culture that groups with commas.
                        case ColumnFormat.Sorting:
                        case ColumnFormat.SortingInt:
                            Columns[columnName].DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
                            Columns[columnName].DefaultCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
                            Columns[columnName].DefaultCellStyle.Format = "N0";
                            break;
                        case ColumnFormat.Filtering:
                        case ColumnFormat.FilteringInt:
                            Columns[columnName].DefaultCellStyle.BackColor = System.Drawing.SystemColors.ControlLight;
                            Columns[columnName].DefaultCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
                            Columns[columnName].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            Columns[columnName].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            Columns[columnName].Width = 100;
                            Columns[columnName].DefaultCellStyle.Format = "N0";
                            break;
                        case ColumnFormat.DateTime:
                            Columns[columnName].DefaultCellStyle.Format = Settings.DisplayDateFormat;
                            break;
                        case ColumnFormat.UserAtribute:
                            Columns[columnName].DefaultCellStyle.BackColor = Utilities.getColorOfParameter(Settings.BackColorUserAttributes);
                            break;
                        case ColumnFormat.Decimal:
                            Columns[columnName].DefaultCellStyle.Format = Settings.DisplayNumberFormat;
                            break;
                        case ColumnFormat.Integer:
                            Columns[columnName].DefaultCellStyle.Format = "N0";
                            break;
                        // The parameter key is the prefix followed by the commodity's enum name;
                        // the three commodity cases differ only in that name.
                        case ColumnFormat.Water:
                            Columns[columnName].DefaultCellStyle.BackColor = Utilities.toRGBcolor(CfgCache.GetParameter($"{Settings.ColorsCommodityPrefix}{Commodity.Water}"));
                            break;
                        case ColumnFormat.Elektricity:
                            Columns[columnName].DefaultCellStyle.BackColor = Utilities.toRGBcolor(CfgCache.GetParameter($"{Settings.ColorsCommodityPrefix}{Commodity.Elektricity}"));
                            break;
                        case ColumnFormat.Heat:
                            Columns[columnName].DefaultCellStyle.BackColor = Utilities.toRGBcolor(CfgCache.GetParameter($"{Settings.ColorsCommodityPrefix}{Commodity.Heat}"));
                            break;
                        // Any other value only logs, and the column keeps its current style.
                        default:
                            log.Error($"Invalid {nameof(ColumnFormat)} '{columnFormat}'");
                            break;
                    }
                }));
            }
        }

        /// <summary>
        /// The context menu is owned by this grid, whether it was created here or assigned through
        /// CtxMenu, so it is disposed with the grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
                cxtMenu.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

    }
}
