/*
 * Shows process values with each row coloured by the phase in its second cell, with sorting and
 * selection off. The first fill applies the fixed header height and centred cells once more and
 * sets WasFormatted, so later fills keep that layout.
 */
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using JalriVex.UI.ASB;
using FennoBex;
using log4net;
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace JalriVex.UI.Browse
{
    internal class BrowseTableProcessValues : BrowseTable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly int colIndexPhase = 1;

        public BrowseTableProcessValues()
        {
            this.Sortable = false;
            this.Selectable = false;
            // The later assignment below replaces this one, so SelectProcessValues.HideColumns
            // decides which columns are hidden.
            this.HideColumns = new string[] { "FAZE", "ROWID" };
            RowPrePaint += BrowseTableProcess_RowPrePaint;
            this.HideColumns = SelectProcessValues.HideColumns;
            this.Selectable = false;
            this.Sortable = false;
        }

        private void BrowseTableProcess_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Reads Cells[1] by position; here the colour comes from phase.GetColor, not from a
            // parameter lookup.
            var faze = this.Rows[e.RowIndex].Cells[colIndexPhase].Value;
            try
            {
                var phase = faze.GetEnumn<Phase>();
                this.Rows[e.RowIndex].DefaultCellStyle.BackColor = phase.GetColor();
            }
            catch (Exception ex)
            {
                log.Error($"Invalid value PHASE: {faze}", ex);
            }
        }

        public override void fill(DataTable dataTable)
        {
            base.fill(dataTable);
            if (!this.WasFormatted)
            {
                this.WasFormatted = true;
                if (this.Columns.Count > 0)
                {
                    fixHeaderRow();
                    alignCenter();
                }
            }
        }
    }
}
