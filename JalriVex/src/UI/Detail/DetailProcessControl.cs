/*
 * Fills five recipe grids and one phase grid for a process, each from its own query keyed by
 * folder id. The designer puts the five recipe grids in one row of equal columns and the phase
 * grid below them, spanning all five. If a query fails, the error is logged and shown to the user,
 * and the grids after it in fillData are not filled on that call.
 */
using JalriVex.Database.TablesViews;
using log4net;
using System;
using System.Reflection;

namespace JalriVex.UI.Detail
{
    /// <summary>
    /// The recipe of one process in five name/value grids, and its phases below them.
    /// </summary>
    public partial class DetailProcessControl : BaseControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DetailProcessControl()
        {
            InitializeComponent();
        }

        internal override void translations()
        {
            // Only the phase grid's format flag is cleared here, because this control has no
            // captions of its own to translate.
            browseTableFaze.WasFormatted = false;
        }

        internal void fillData(int folderId)
        {
            try
            {
                browseTableRecipe1.fill(SelectsRecipe.GetDataTable1(folderId));
                browseTableRecipe2.fill(SelectsRecipe.GetDataTable2(folderId));
                browseTableRecipe3.fill(SelectsRecipe.GetDataTable3(folderId));
                browseTableRecipe4.fill(SelectsRecipe.GetDataTable4(folderId));
                browseTableRecipe5.fill(SelectsRecipe.GetDataTable5(folderId));
                browseTableFaze.fill(SelectFazeValues.GetDataTable(folderId));
            }
            catch (Exception ex)
            {
                // The exception is logged and its message shown, and it goes no further than this
                // control.
                log.Error(ex);
                eMessage(ex.Message);
            }
        }
    }
}
