/*
 * Shows the alerts of one folder as side-by-side columns sized to fit the panel. Each panel resize
 * recomputes how many columns fit and how many rows each column holds. When either number changes,
 * the columns are rebuilt and, once the database is ready, refilled. Filling asks the database for
 * one table per column, using the row count as the page size. It then gives each column its table
 * and clears any column left without one.
 */
using JalriVex.Common;
using System;
using System.Windows.Forms;

namespace JalriVex.UI.Detail
{
    public partial class DetailAlertControl : BaseControl
    {
        /// <summary>
        /// Column widths in pixels that bound how many columns fit; only getCountOfColumns reads
        /// them.
        /// </summary>
        readonly double MAX_WIDTH_COLUMN = 350;
        readonly double MIN_WIDTH_COLUMN = 250;

        int countOfColumnsVisible = 1;
        long folderId;

        int countOfRowsPerColumn;

        internal override void translations()
        {
            foreach (DetailAlertColumnControl column in flowLayoutPanel1.Controls)
                column.translations();
        }

        public DetailAlertControl()
        {
            InitializeComponent();
            flowLayoutPanel1.Controls.Clear();
            // Zero never equals getCountOfColumns, which returns at least 1, so the first size
            // check always builds the columns.
            countOfColumnsVisible = 0;
        }

        /// <summary>
        /// Called without an argument, this reloads the last folder, as after a resize.
        /// </summary>
        internal void fill(long? folderId = null)
        {
            if(folderId != null)
            {
                this.folderId = (long)folderId;
            }
            var result = Database.TablesViews.TblAlert.GetDataTables(this.folderId, countOfRowsPerColumn);
            int i;
            // Tables beyond the number of columns are merged into the last column's table, and
            // that column gets a scrollbar so the extra rows can still be reached.
            for (i = flowLayoutPanel1.Controls.Count; i < result.Length; ++i)
            { 
                result[flowLayoutPanel1.Controls.Count - 1].Merge(result[i]);
                ((DetailAlertColumnControl)flowLayoutPanel1.Controls[flowLayoutPanel1.Controls.Count-1]).enableScrollbar();
            }
            i = 0;
            foreach (Control control in flowLayoutPanel1.Controls)
            {
                if (result.Length > i)
                { 
                    ((DetailAlertColumnControl)control).fill(result[i++]);
                }
                else
                { 
                    ((DetailAlertColumnControl)control).clear();
                }
            }
        }

        private void redesignColumns()
        {
            if (flowLayoutPanel1.Controls.Count != countOfColumnsVisible)
            {
                Utilities.InvokeIfRequired(this, () =>
                {
                    this.SuspendLayout();
                    // 50 pixels are held back from the panel width; at width 517 with 2 columns,
                    // each column is trunc(467/2) = 233 wide.
                    int width = (int)Math.Truncate((double)(flowLayoutPanel1.Width-50) / countOfColumnsVisible);
                    flowLayoutPanel1.Controls.Clear();
                    for(int i = 0;i < countOfColumnsVisible; ++i)
                    {
                        flowLayoutPanel1.Controls.Add(new DetailAlertColumnControl
                        {
                            Width = width,
                            Dock = DockStyle.Top,
                            Visible = true
                        });
                    }
                    this.ResumeLayout();
                });
            }
            // Heights are reset on every call, even when the column count is unchanged, so the
            // columns follow the panel's height.
            foreach(var item in flowLayoutPanel1.Controls)
            {
                ((Control)item).Height = flowLayoutPanel1.Height;
            }
        }
        private void flowLayoutPanel1_SizeChanged(object sender, EventArgs e)
        {
            checkPageSize();
        }

        private void checkPageSize()
        {
            if (countOfColumnsVisible != getCountOfColumns() || 
                countOfRowsPerColumn != getCountOfRows())
            {
                countOfColumnsVisible = getCountOfColumns();
                countOfRowsPerColumn = getCountOfRows();
                redesignColumns();
                // Data loads only when the database is ready, on this (the UI) thread, so no fill
                // meets the columns while they are rebuilt.
                if (Database.DB.IsReady)
                    fill();
            }
        }

        private int getCountOfColumns()
        {
            // Average of the most columns that fit at minimum width and the fewest at maximum
            // width. For a client width of 517: ceil(517/250)=3, trunc(517/350)=1, so (3+1)/2 = 2
            // columns. A panel too narrow for that (under 250) still gets one column.
            double minCount = Math.Ceiling(
                flowLayoutPanel1.ClientSize.Width / MIN_WIDTH_COLUMN);
            double maxCount = Math.Truncate(
                flowLayoutPanel1.ClientSize.Width / MAX_WIDTH_COLUMN);
            return Math.Max(1, (int)((minCount+maxCount)/2));
        }

        private int getCountOfRows()
        {
            // Half the panel height divided by the font height: for height 233 and font height 13,
            // 116/13 gives 8 rows.
            return (int)Math.Truncate((double)(flowLayoutPanel1.Height/2) / flowLayoutPanel1.Font.Height);
        }
    }
}
