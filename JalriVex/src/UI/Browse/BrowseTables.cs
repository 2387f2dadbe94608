/*
 * Provides four grid controls built on BrowseTable: an intervention list, a filtering list with a
 * per-row include checkbox, an overview list, and SummaryTable, which shows count, sum, average
 * and median for the filtering list's included rows. In the filtering list, the first fill hides
 * columns, formats them, and adds the checkbox and action columns. A checkbox click flips the
 * row's SUMMARYEXCLUDE cell, queues a database write, restyles the row and raises
 * CheckBoxColumnClick. SummaryTable.arrangeAndCalculate copies the filtering list's columns,
 * builds four label rows and fills them. It reads SUMMARYEXCLUDE and the keys of SortedAsNumeric,
 * which the filtering fill sets. Each class uses the shared WasFormatted flag so that first-fill
 * work runs once.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using JalriVex.Lang;
using JalriVex.Properties;
using Settings = JalriVex.Cfg.Settings;
using FennoBex;
using log4net;
using System;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Collections.Generic;

namespace JalriVex.UI.Browse
{
    /// <summary>
    /// Read-only grid with sorting and row selection turned off. It hides the columns TblIntervenc
    /// lists and adds no formatting of its own.
    /// </summary>
    internal class BrowseTableIntervenc : BrowseTable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public BrowseTableIntervenc() : base()
        {
            this.Sortable = false;
            this.Selectable = false;
            // Set here so the list is in place before the first fill, which hides the columns.
            this.HideColumns = TblIntervenc.HideColumns;
        }

        public override void fill(DataTable dataTable)
        {
            base.fill(dataTable);

            // Only marks the grid as formatted, so no later fill treats itself as the first.
            if (!WasFormatted)
            {
                WasFormatted = true;
            }
        }
    }

    /// <summary>
    /// Grid of processes in which each row has a checkbox. The checkbox decides whether the row
    /// counts in the summary and in export, and its state is stored through SUMMARYEXCLUDE.
    /// </summary>
    internal class BrowseTableFiltering : BrowseTable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Name of the unbound checkbox column that the first fill adds. Export skips it and
        /// SummaryTable hides it.
        /// </summary>
        internal readonly string CheckboxColumnName = "INSUMMARYCHECKBOXES";
        /// <summary>
        /// Stays -1 until SetCheckBoxesAsync finds the checkbox column; -1 means the column does
        /// not exist yet.
        /// </summary>
        internal int CheckboxColumnIndex { get; set; } = -1;

        /// <summary>
        /// Raised with null event args after each checkbox toggle and once after the first
        /// formatting.
        /// </summary>
        public EventHandler CheckBoxColumnClick;
        /// <summary>
        /// Tail of the chain of queued exclude writes. It starts completed, so the first click's
        /// write can start at once, and each later click is appended after the one before.
        /// </summary>
        private Task summaryExcludeWrites = Task.CompletedTask;

        public BrowseTableFiltering() : base()
        {
            this.CellClick += onCellClickFiltering;
            this.Exportable = true;
            // Columns that exist only for the UI or as keys are left out of export.
            this.ExcludedExportColumns = new string[] { "ROWID", "FOLDERID", "INSUMMARYCHECKBOXES", "ACTIONCOLUMN" };
        }

        /// <summary>
        /// Export keeps only rows whose SUMMARYEXCLUDE is false. SummaryTable.calculate uses the
        /// same test, so export and summary agree.
        /// </summary>
        public override bool ExportRowFilter(DataGridViewRow row) => !CommonUtilities.toBooleanForce(row.Cells["SUMMARYEXCLUDE"]?.Value);

        private void onCellClickFiltering(object sender, DataGridViewCellEventArgs e)
        {
            // A header click has RowIndex -1 and is ignored.
            if (e.RowIndex >= 0)
            {
                try
                {
                    if (Columns[e.ColumnIndex].Name == CheckboxColumnName)
                    {
                        // The cast holds because addCheckBoxColumn creates this column as a
                        // DataGridViewCheckBoxColumn.
                        var chkBoxCell = (DataGridViewCheckBoxCell)Rows[e.RowIndex].Cells[e.ColumnIndex];

                        // The folder id is the key for the database record that the write updates.
                        long folderId = CommonUtilities.toLong(Rows[e.RowIndex].Cells["FOLDERID"].Value);

                        // The == compares boxed objects by reference. This works because this
                        // class assigns only the column's own TrueValue and FalseValue objects.
                        // Any other value, including null, is treated as unchecked and becomes
                        // checked.
                        if (chkBoxCell.Value == chkBoxCell.TrueValue)
                        {
                            chkBoxCell.Value = chkBoxCell.FalseValue;
                        }
                        else
                        {
                            chkBoxCell.Value = chkBoxCell.TrueValue;
                        }

                        // Unchecked means excluded from the summary and export.
                        bool exclude = chkBoxCell.Value == chkBoxCell.FalseValue;
                        // Writes to the hidden cell that ExportRowFilter, calculate and
                        // SetCheckBoxesAsync read, so the grid's state updates before the database
                        // does.
                        Rows[e.RowIndex].Cells["SUMMARYEXCLUDE"].Value = exclude;

                        // The database write runs in the background and is not awaited; its result
                        // is discarded. The grid and the summary update without waiting for it.
                        // The writes run one after another in the order of the clicks, each with
                        // the state its click set.
                        summaryExcludeWrites = summaryExcludeWrites.ContinueWith(previous =>
                        {
                            // The write is chained with ContinueWith, so it runs even if an
                            // earlier write failed. Any exception it throws stays in its task and
                            // never reaches the catch below.
                            return DB.Instance.ProcessAttributes.updateSummaryExclude(folderId, exclude);
                        });
                       
                        // Gives immediate visual feedback: excluded rows are struck through and
                        // drawn in the excluded colour.
                        setRowStyle(Rows[e.RowIndex], exclude);

                        CheckBoxColumnClick?.Invoke(this, null);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and the click has no further effect. Any toggle already
                    // applied stays.
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Before the base fill, picks which columns to hide. After it, sets the numeric-column
        /// keys, and on the first fill only, adds the extra columns and applies formats.
        /// </summary>
        public override void fill(DataTable dataTable)
        {
            // Money display hides the absolute-value columns, and absolute display hides the
            // money columns. Chosen before the first fill, which hides them.
            if (!WasFormatted)
            {
                if(CfgCache.CommodityValuesAsMoney)
                {
                    this.HideColumns = ViewProcesses.HideColumnsAbsolute;
                }
                else
                {
                    this.HideColumns = ViewProcesses.HideColumnsMoney;
                }
            }

            // Fills the grid from the table. The SortedAsNumeric cache must be set after this
            // call.
            base.fill(dataTable);

            // Only the keys matter. SummaryTable.calculate computes statistics only for columns
            // listed here, so a new numeric column needs an entry or it stays blank in the
            // summary. Set after the base fill, whose first fill clears this cache.
            SortedAsNumeric = new Dictionary<string, bool>()
            {
                { "CHAMBER", true },
                { "DIMENSION", true },
                { "CATEGORY", true },
                { "COUNTFAZE", true },
                { "SUMDOBAFAZE", true },
                { "KUBATURA", true },
                { "ELEKTRO_CONS", true },
                { "ELEKTRO_CONS_MONEY", true },
                { "HEAT_CONS", true },
                { "HEAT_CONS_MONEY", true },
                { "WATER_CONS", true },
                { "WATER_CONS_MONEY", true },
                { "ELEKTRO_KUBATURA", true },
                { "ELEKTRO_KUBATURA_MONEY", true },
                { "HEAT_KUBATURA", true },
                { "HEAT_KUBATURA_MONEY", true },
                { "WATER_KUBATURA", true },
                { "WATER_KUBATURA_MONEY", true }
            };

            // Formatting runs once per control, on the first fill.
            if (!WasFormatted)
            {
                WasFormatted = true;

                // WasFormatted is already true at this point, so a first fill with no columns means
                // formatting is never applied on later fills.
                if (Columns.Count > 0)
                {
                    fixHeaderRow();
                    alignCenter();                    

                    // Added after the data columns, so it appears at the end. Its header text
                    // comes from the language resources.
                    addCheckBoxColumn(CheckboxColumnName, LanguageManager.GetString(CheckboxColumnName, CfgCache.Language, "UI", "UI"));
                    // The restore the base fill started came before this column existed.
                    _ = SetCheckBoxesAsync(null);

                    // ActionColumn names the image column that the base class treats as the row's
                    // action. SummaryTable also reads it to hide that column.
                    this.ActionColumn = "ACTIONCOLUMN";
                    addImageColumn(Resources.arrow_gray_right, this.ActionColumn, LanguageManager.GetString("toDetail", CfgCache.Language, "UI", "UI"));

                    // The Filtering formats apply to the key columns shared with
                    // BrowseTableSummary, which formats the same names the same way.
                    setColumnFormat("CHAMBER", ColumnFormat.FilteringInt);
                    setColumnFormat("SPECIEANY", ColumnFormat.Filtering);
                    setColumnFormat("DIMENSION", ColumnFormat.FilteringInt);
                    setColumnFormat("PHASESBITS", ColumnFormat.Filtering);
                    setColumnFormat("CATEGORY", ColumnFormat.FilteringInt);
                    setColumnFormat("COUNTFAZE", ColumnFormat.Integer);

                    // The checkbox column gets the user-attribute format, not a numeric one.
                    setColumnFormat(CheckboxColumnName, ColumnFormat.UserAtribute);

                    setColumnFormat("DATETIMESTART", ColumnFormat.DateTime);
                    setColumnFormat("DATETIMEEND", ColumnFormat.DateTime);

                    // Each consumption column and its money column share the same commodity
                    // format, whichever of the two is hidden.
                    setColumnFormat("WATER_CONS", ColumnFormat.Water);
                    setColumnFormat("WATER_CONS_MONEY", ColumnFormat.Water);
                    setColumnFormat("WATER_KUBATURA", ColumnFormat.Water);
                    setColumnFormat("WATER_KUBATURA_MONEY", ColumnFormat.Water);

                    setColumnFormat("ELEKTRO_CONS", ColumnFormat.Elektricity);
                    setColumnFormat("ELEKTRO_CONS_MONEY", ColumnFormat.Elektricity);
                    setColumnFormat("ELEKTRO_KUBATURA", ColumnFormat.Elektricity);
                    setColumnFormat("ELEKTRO_KUBATURA_MONEY", ColumnFormat.Elektricity);

                    setColumnFormat("HEAT_CONS", ColumnFormat.Heat);
                    setColumnFormat("HEAT_CONS_MONEY", ColumnFormat.Heat);
                    setColumnFormat("HEAT_KUBATURA", ColumnFormat.Heat);
                    setColumnFormat("HEAT_KUBATURA_MONEY", ColumnFormat.Heat);

                    // Signals listeners that the grid is fully formatted and the checkboxes are
                    // restored.
                    CheckBoxColumnClick?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Builds a bool checkbox column 100 pixels wide that the user can edit. The column is
        /// added on the grid's UI thread through InvokeIfRequired.
        /// </summary>
        private void addCheckBoxColumn(string columnName, string columnHeader)
        {
            DataGridViewCheckBoxColumn checkBoxColumn = new DataGridViewCheckBoxColumn
            {
                Name = columnName,
                HeaderText = columnHeader,
                Width = 100,
                ReadOnly = false,
                TrueValue = true,
                FalseValue = false
            };

            Utilities.InvokeIfRequired(this, () =>
            {               
                Columns.Add(checkBoxColumn);                
            });
        }

        /// <summary>
        /// With true or false, sets every box to that state. With null, restores each box from
        /// SUMMARYEXCLUDE: true gives unchecked, false gives checked. Each row is then restyled. It
        /// does not write SUMMARYEXCLUDE or the database.
        /// </summary>
        internal async override Task SetCheckBoxesAsync(bool? value)
        {          
            // Looked up on the calling (window's) thread, so the boxes are set before fill returns.
            CheckboxColumnIndex = await Task.FromResult(Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Name == CheckboxColumnName)?.Index ?? -1);
            
            // Before the first formatting adds the checkbox column, there is nothing to set.
            if (CheckboxColumnIndex == -1)
            {
                return;
            }
            
            foreach (DataGridViewRow row in Rows.Cast<DataGridViewRow>())
            {
                // The cast holds because the column at CheckboxColumnIndex was found by its name,
                // which addCheckBoxColumn gave to a checkbox column.
                DataGridViewCheckBoxCell checkBoxCell = (DataGridViewCheckBoxCell)row.Cells[CheckboxColumnIndex];

                if (value.HasValue)
                {
                    checkBoxCell.Value = value.Value ? checkBoxCell.TrueValue : checkBoxCell.FalseValue;
                }
                else
                {
                    var excluded = CommonUtilities.toBooleanForce(row.Cells["SUMMARYEXCLUDE"].Value);
                    checkBoxCell.Value = excluded ? checkBoxCell.FalseValue : checkBoxCell.TrueValue;
                }

                // Uses the same reference test as the click handler: an unchecked box means the
                // row is excluded.
                setRowStyle(row, checkBoxCell.Value == checkBoxCell.FalseValue);
            }
        }

        /// <summary>
        /// Applied through InvokeIfRequired so it can be called from any thread. A new Font is
        /// built from the grid's font on each call.
        /// </summary>
        private void setRowStyle(DataGridViewRow row, bool summaryExclude)
        {
            Utilities.InvokeIfRequired(this, () =>
            {
                if (summaryExclude)
                {
                    row.DefaultCellStyle.ForeColor = Utilities.getColorOfParameter(Settings.ForeColorExcluded);
                    row.DefaultCellStyle.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Strikeout);
                }
                else
                {
                    row.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
                    row.DefaultCellStyle.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
                }
            });
        }
    }

    /// <summary>
    /// Overview grid that can be exported and has an action column leading to filtering. Its hidden
    /// columns come from ViewProcessesOverview.
    /// </summary>
    internal class BrowseTableSummary : BrowseTable
    {       
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public BrowseTableSummary() : base()
        {
            this.Exportable = true;
            this.ExcludedExportColumns = new string[] { "ROWID", "ACTIONCOLUMN" };
            this.HideColumns = ViewProcessesOverview.HideColumns;
        }

        public override void fill(DataTable dataTable)
        {
            base.fill(dataTable);

            if (!WasFormatted)
            {
                // Set before the column check, so a first fill with no columns leaves this grid
                // unformatted for good.
                WasFormatted = true;

                if (Columns.Count > 0)
                {
                    fixHeaderRow();
                    alignCenter();

                    // The image column is added before ActionColumn names it, the opposite of the
                    // filtering grid's order. Either order gives the same result here.
                    addImageColumn(Resources.double_arrow_black_right, "ACTIONCOLUMN", LanguageManager.GetString("toFiltering", CfgCache.Language, "UI", "UI"));
                    this.ActionColumn = "ACTIONCOLUMN";

                    // Same key-column formats as the filtering grid, so the two lists look alike.
                    setColumnFormat("CHAMBER", ColumnFormat.FilteringInt);
                    setColumnFormat("SPECIEANY", ColumnFormat.Filtering);
                    setColumnFormat("DIMENSION", ColumnFormat.FilteringInt);

                    setColumnFormat("COUNTDETAIL", ColumnFormat.Integer);

                    setColumnFormat("FIRSTDATE", ColumnFormat.DateTime);
                    setColumnFormat("LASTDATE", ColumnFormat.DateTime);
                }                
            }                       
        }
    }

    /// <summary>
    /// Four-row grid of statistics laid out column for column under a BrowseTableFiltering. It has
    /// no header row, and selection is invisible.
    /// </summary>
    public class SummaryTable : BrowseTable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Fixed positions of the four statistic rows. arrange adds exactly four rows in this
        /// order.
        /// </summary>
        private static readonly int RowCountIdx = 0, RowSumIdx = 1, RowAverageIdx = 2, RowMedianIdx = 3;

        /// <summary>
        /// Index of the first visible column, which holds the row labels. Statistics fill only the
        /// columns after it.
        /// </summary>
        private int firstColIdx;

        private System.ComponentModel.IContainer components;

        public SummaryTable() : base()
        {
            // Creates the components container that Dispose releases.
            InitializeComponent();

            BrowseTable.setTableBasicFeatures(this);

            // Matching the selection colours to the normal ones means a selected cell looks the
            // same as any other.
            this.ColumnHeadersVisible = false;
            this.DefaultCellStyle.SelectionBackColor = this.DefaultCellStyle.BackColor;
            this.DefaultCellStyle.SelectionForeColor = this.DefaultCellStyle.ForeColor;
        }

        /// <summary>
        /// Rebuilds the summary from muster. It copies columns and width, finds the label column,
        /// then calls resize, arrange and calculate in that order: calculate writes into the rows
        /// that arrange creates, and both use firstColIdx. If muster has no rows, only the rows are
        /// cleared and the old columns stay.
        /// </summary>
        internal void arrangeAndCalculate(BrowseTableFiltering muster)
        {
            this.Rows.Clear();

            this.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

            if (muster.Rows.Count > 0)
            {
                // Cleared only to be made again here: Mono paints a grid left with no columns
                // from its old column list, and throws.
                this.Columns.Clear();
                // Matching the width keeps the frozen columns aligned under muster.
                this.Width = muster.Width;

                for (int i = 0; i < muster.Columns.Count; i++)
                {
                    var newColumn = (DataGridViewColumn)muster.Columns[i].Clone();
                    // A style of its own, as .NET's Clone gives (Mono's shares muster's).
                    newColumn.DefaultCellStyle = new DataGridViewCellStyle(muster.Columns[i].DefaultCellStyle);
                    // Frozen columns with a fixed size keep their widths from following the
                    // content, so they stay lined up under muster.
                    newColumn.Frozen = true;
                    newColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    this.Columns.Add(newColumn);
                    // Visibility is set after Add. The action and checkbox columns are hidden, as
                    // is any column muster hides, so visible columns line up with muster's.
                    newColumn.Visible = (muster.Columns[i].Name != muster.ActionColumn) && (muster.Columns[i].Name != muster.CheckboxColumnName) && (muster.Columns[i].Visible);
                }

                // The first visible column holds the row labels; statistics start one column to
                // its right. (Mono's Columns.GetFirstColumn(Visible) finds none.)
                this.firstColIdx = Columns.Cast<DataGridViewColumn>().First(column => column.Visible).Index;

                // resize copies muster's widths only in the case its column-count check allows.
                resize(muster);
                arrange(muster);
                calculate(muster);
            }
        }

        /// <summary>
        /// Adds four rows, each cloned from muster's last row so the cell types match its columns.
        /// It resets their styles, sets number formats and writes the translated labels in the
        /// label column.
        /// </summary>
        internal void arrange(BrowseTable muster)
        {
            this.Rows.Clear();

            if (muster.Rows.Count > 0)
            { 
                this.Rows.Add(muster.Rows[muster.Rows.Count - 1].Clone());
                this.Rows.Add(muster.Rows[muster.Rows.Count - 1].Clone());
                this.Rows.Add(muster.Rows[muster.Rows.Count - 1].Clone());
                this.Rows.Add(muster.Rows[muster.Rows.Count - 1].Clone());

                foreach (DataGridViewRow row in this.Rows)
                {
                    // Overrides row colours that may come with the template row, such as the
                    // excluded-row fore colour. A style of its own: Mono's row Clone shares the
                    // template's (its struck-through font too).
                    row.DefaultCellStyle = new DataGridViewCellStyle();
                    row.DefaultCellStyle.BackColor = this.DefaultCellStyle.BackColor;
                    row.DefaultCellStyle.SelectionBackColor = this.DefaultCellStyle.BackColor;
                    row.DefaultCellStyle.ForeColor = this.DefaultCellStyle.ForeColor;
                    row.DefaultCellStyle.SelectionForeColor = this.DefaultCellStyle.ForeColor;                    
                }

                // Every column after the label column gets the configured display number format.
                for (int ind = firstColIdx + 1; ind < this.Columns.Count; ind++)
                {
                    this.Columns[ind].DefaultCellStyle.Format = Settings.DisplayNumberFormat;
                }

                this.Rows[RowCountIdx].Cells[firstColIdx].Value = "COUNT".getTranslation("UI", "UI");
                // A row style takes precedence over a column style, so the count row shows whole
                // numbers (for example 12 instead of 12.00).
                this.Rows[RowCountIdx].DefaultCellStyle.Format = "N0";

                this.Rows[RowSumIdx].Cells[firstColIdx].Value = "SUMA".getTranslation("UI", "UI");
                this.Rows[RowAverageIdx].Cells[firstColIdx].Value = "AVERAGE".getTranslation("UI", "UI");
                this.Rows[RowMedianIdx].Cells[firstColIdx].Value = "MEDIAN".getTranslation("UI", "UI");
            }
        }

        /// <summary>
        /// Only columns whose names are keys of muster.SortedAsNumeric get values; the others stay
        /// blank. Rows whose SUMMARYEXCLUDE is true are left out of all four statistics.
        /// </summary>
        internal void calculate(BrowseTableFiltering muster)
        {
            if (muster.Rows.Count > 0)
            {
                // Reads SUMMARYEXCLUDE, which the click handler sets at once, so a recalculation
                // right after a click already uses the new state.
                DataGridViewRow[] checkedRows =
                    muster.Rows.Cast<DataGridViewRow>().Where(row => !CommonUtilities.toBooleanForce(row.Cells["SUMMARYEXCLUDE"]?.Value)).ToArray();

                for (int i = firstColIdx + 1; i < this.Columns.Count; i++)
                {
                    if (muster.SortedAsNumeric.ContainsKey(this.Columns[i].Name))
                    {
                        Rows[RowCountIdx].Cells[i].Value = getCOUNT(checkedRows, i);
                    }
                }

                for (int i = firstColIdx + 1; i < this.Columns.Count; i++)
                {
                    if (muster.SortedAsNumeric.ContainsKey(this.Columns[i].Name))
                    {
                        Rows[RowSumIdx].Cells[i].Value = getSUM(checkedRows, i);
                    }
                }

                for (int i = firstColIdx + 1; i < this.Columns.Count; i++)
                {
                    if (muster.SortedAsNumeric.ContainsKey(this.Columns[i].Name))
                    {
                        Rows[RowAverageIdx].Cells[i].Value = getAVG(checkedRows, i);
                    }
                }

                for (int i = firstColIdx + 1; i < this.Columns.Count; i++)
                {
                    if (muster.SortedAsNumeric.ContainsKey(this.Columns[i].Name))
                    {
                        Rows[RowMedianIdx].Cells[i].Value = getMEDIAN(checkedRows, i);
                    }
                }
            }           
        }

        /// <summary>
        /// Copies muster's column widths by index only when muster has exactly two more columns
        /// than this grid; otherwise the widths are left unchanged.
        /// </summary>
        internal void resize(BrowseTable muster)
        {
            if (muster.Columns.Count == this.Columns.Count + 2)
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    this.Columns[i].Width = muster.Columns[i].Width;
                }
            }
        }

        /// <summary>
        /// Skips DBNull cells, sorts the rest, and takes the middle value, or the mean of the two
        /// middle values. For example, 7, 1, 4, 2 sorts to 1, 2, 4, 7; middle is 2, so the result
        /// is (4 + 2) / 2 = 3. For 5, 1, 3 the result is 3. With no rows or no values it returns 0.
        /// </summary>
        internal double getMEDIAN(DataGridViewRow[] checkedRows, int columnIndex)
        {
            double median = 0;
            if (checkedRows.Length > 0)
            {
                object[] values = checkedRows.Where(r => !Convert.IsDBNull(r.Cells[columnIndex].Value))
                    .Select(s => s.Cells[columnIndex].Value).ToArray();

                if (values.Length > 0)
                {
                    double[] numbers = Array.ConvertAll(values, item => Convert.ToDouble(item));

                    Array.Sort(numbers);
                    // Calculate the median of the numbers array manually
                    int length = numbers.Length;
                    int middle = length / 2;

                    median = length % 2 != 0 ? numbers[middle] : (numbers[middle] + numbers[middle - 1]) / 2.0;
                }
            }     
            // Rounded with getRounded's default precision, like the sum.
            return median.getRounded();
        }

        internal double getAVG(DataGridViewRow[] checkedRows, int columnIndex)
        {
            if (checkedRows.Length > 0)
            {
                // Divides the unrounded sum by the count of non-DBNull cells, then rounds to twice
                // NumericDisplayScale. For example, 2, 3 and DBNull give 5 / 2 = 2.5.
                return (getSUM(checkedRows, columnIndex, false) / (double)getCOUNT(checkedRows, columnIndex)).getRounded(Settings.NumericDisplayScale * 2);
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Adds the non-DBNull cells converted to double. With rounding false, getAVG gets the
        /// exact sum so rounding happens only once.
        /// </summary>
        internal double getSUM(DataGridViewRow[] checkedRows, int columnIndex, bool rounding = true)
        {
            var sum = checkedRows.Where(r => !Convert.IsDBNull(r.Cells[columnIndex].Value)).Sum(r => Convert.ToDouble(r.Cells[columnIndex].Value));

            if (rounding)
            {
                return sum.getRounded();
            }
            else
            {
                return sum;
            }
        }

        /// <summary>
        /// Counts cells that are not DBNull, so the count can be smaller than the number of
        /// included rows.
        /// </summary>
        internal int getCOUNT(DataGridViewRow[] checkedRows, int columnIndex)
        {
            return checkedRows.Where(r => !Convert.IsDBNull(r.Cells[columnIndex].Value)).Count();
        }

        /// <summary>
        /// Writes the summary as delimited text. First comes a header row with one "-" for each
        /// exported column, then one line per row that passes ExportRowFilter. Only visible columns
        /// from index 4 on are exported. Each value is formatted with its column's format and
        /// culture.
        /// </summary>
        internal void WriteData(StreamWriter sw, ExportFormat exportFormat = ExportFormat.CSV)
        {
            var visibleColumns = Columns.Cast<DataGridViewColumn>()
                .Where(col => col.Visible && col.Index >= 4).ToList();
            var csvHeader = string.Join(Settings.CSVdelimiter, Enumerable.Repeat("\"-\"", visibleColumns.Count));
            sw.WriteLine(csvHeader);
            foreach (DataGridViewRow row in Rows)
            {
                if (!row.IsNewRow && ExportRowFilter(row))
                {
                    var rowData = visibleColumns.Select(col =>
                    {
                        var cell = row.Cells[col.Index];
                        var value = cell.Value;

                        // An empty cell gives an empty field.
                        if (value == null)
                            return "";

                        string cellValue;
                        var format = col.DefaultCellStyle.Format;
                        var provider = col.DefaultCellStyle.FormatProvider ?? CultureInfo.CurrentCulture;

                        if (!string.IsNullOrEmpty(format) && value is IFormattable formattable)
                        {
                            cellValue = formattable.ToString(format, provider);
                        }
                        else
                        {
                            cellValue = value.ToString();
                        }

                        // Text that parses as a number is written without quotes. Any other text
                        // is quoted, with inner quotes doubled: He said "hi" becomes "He said
                        // ""hi""".
                        if (double.TryParse(cellValue, out double num))
                        {
                            return cellValue;
                        }
                        else
                        {
                            cellValue = cellValue.Replace("\"", "\"\"");
                            return "\"" + cellValue + "\"";
                        }
                    });
                    var csvRow = string.Join(Settings.CSVdelimiter, rowData);
                    sw.WriteLine(csvRow);
                }
            }
        }

        /// <summary>
        /// Releases the components container from InitializeComponent before the base grid is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
