/*
 * Supplies the CREATE TABLE command for STACKS. It fills the folder-referencing table pattern with
 * text columns for in and out dates, times and descriptive fields, plus three numeric columns
 * sized by the internal precision and scale settings.
 */
namespace JalriVex.Database.TablesViews
{
    internal class TblStacks
    {
        /// <summary>
        /// Each read formats a new string; nothing here executes it.
        /// </summary>
        internal static string CreateCommand
        {
            get
            {
                const string tableName = "STACKS";
                string tablecolumns =
                    $"[DATE_IN] VARCHAR(50), [TIME_IN] VARCHAR(50), [DATE_OUT] VARCHAR(50), [TIME_OUT] VARCHAR(50), [ID] VARCHAR(200), [CUSTOMER] VARCHAR(200), [SPECIE] VARCHAR(200), [DIMENSION] VARCHAR(200), " +
                    $"[MOIST_IN] NUMERIC({Cfg.Settings.NumericInternalPrecision},{Cfg.Settings.NumericInternalScale}), " +
                    $"[MOIST_OUT] NUMERIC({Cfg.Settings.NumericInternalPrecision},{Cfg.Settings.NumericInternalScale}), " +
                    $"[S] NUMERIC({Cfg.Settings.NumericInternalPrecision},{Cfg.Settings.NumericInternalScale}), " +
                    "[NOTES] VARCHAR(500)";

                return string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, tableName, tablecolumns);
            }
        }
    }
}
