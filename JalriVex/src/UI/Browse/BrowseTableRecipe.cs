/*
 * Shows recipe rows with the second cell coloured by its boolean value and the first cell's text
 * replaced by a translation. Every fill applies auto-sized headers and left alignment again, for
 * the grid, its headers and each column.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database;
using JalriVex.Lang;
using JalriVex.UI.ASB;
using FennoBex;
using log4net;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace JalriVex.UI.Browse
{
    internal class BrowseTableRecipe : BrowseTable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly int colIndexValue = 1;

        public BrowseTableRecipe()
        {
            this.Sortable = false;
            this.Selectable = false;
            this.HideColumns = new string[] { "ID dřeviny", "ROWID" };
            RowPrePaint += BrowseTableRecipe_RowPrePaint;
        }

        private void BrowseTableRecipe_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // toBoolean can give null; such a cell keeps whatever colour it has.
            var value = Rows[e.RowIndex].Cells[colIndexValue].Value.toBoolean();

            if (value == null)
                return;

            if (value == true)
            {
                // Only this one cell is coloured, from the BackColorYes or BackColorNo parameter.
                Rows[e.RowIndex].Cells[colIndexValue].Style.BackColor = Settings.BackColorYes.getColorOfParameter();
            }
            else
            {
                Rows[e.RowIndex].Cells[colIndexValue].Style.BackColor = Settings.BackColorNo.getColorOfParameter();
            }
        }

        /// <summary>
        /// WasFormatted is never set here, so every fill rebuilds the columns before this layout is
        /// applied.
        /// </summary>
        public override void fill(DataTable dataTable)
        {
            base.fill(dataTable);
            Utilities.InvokeIfRequired(this, new MethodInvoker(delegate
            {
                // AutoSize replaces the fixed 60-pixel height set by the first-fill path, so
                // headers grow to fit their wrapped text.
                this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                this.AutoResizeColumnHeadersHeight();
                this.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                this.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                foreach (DataGridViewColumn column in this.Columns)
                {
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                }
                if (this.Columns.Count > 0)
                {
                    // Each first-column value goes through two lookups: the result of the
                    // DBrows/RowRecipe translation is the key for the UI/Substitutions one.
                    for (int i = 0; i < Rows.Count; i++)
                    {
                        Rows[i].Cells[0].Value = Rows[i].Cells[0].Value.getTranslation("DBrows", "RowRecipe").getTranslation("UI", "Substitutions");
                    }
                }
            }));
        }
    }
}
