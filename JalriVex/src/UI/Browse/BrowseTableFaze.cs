/*
 * Colours each row of phase values by a configuration parameter named after the phase in its first
 * cell, with sorting and selection switched off. On its first fill, each header already translated
 * by base.fill goes through a second lookup, and headers and cells are right-aligned.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using JalriVex.Lang;
using FennoBex;
using log4net;
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace JalriVex.UI.Browse
{
    internal class BrowseTableFaze : BrowseTable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The phase is read from Cells[0] by position, whether or not that column is hidden.
        /// </summary>
        private readonly int colIndexPhase = 0;

        public BrowseTableFaze()
        {
            this.Sortable = false;
            this.Selectable = false;
            this.HideColumns = SelectFazeValues.HideColumns;
            this.RowPrePaint += BrowseTableFaze_RowPrePaint;
        }
        public override void fill(DataTable dataTable)
        {
            base.fill(dataTable);
            if (!this.WasFormatted)
            {
                this.WasFormatted = true;
                if (this.Columns.Count > 0)
                {
                    for (int i = 0; i < Columns.Count; i++)
                    {
                        // The lookup key is the header text that base.fill already translated, not
                        // the raw column name.
                        Columns[i].HeaderText = LanguageManager.GetString(Columns[i].HeaderText, CfgCache.Language, "DBrows", "RowFaze");
                        Columns[i].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                        Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                }
            }
        }

        /// <summary>
        /// Runs before each row is painted, so the colour lookup repeats on every repaint. A phase
        /// that cannot be mapped is logged, and the row keeps its current colour.
        /// </summary>
        private void BrowseTableFaze_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            var phaseId = this.Rows[e.RowIndex].Cells[colIndexPhase].Value;
            try
            {
                var phase = phaseId.GetEnumn<Phase>();
                // The parameter key is PHASE_ followed by the phase's enum name.
                this.Rows[e.RowIndex].DefaultCellStyle.BackColor = $"PHASE_{phase}".getColorOfParameter();
            }
            catch (Exception ex)
            {
                log.Error($"Invalid value PHASE: {phaseId}", ex);
            }
        }
    }
}
