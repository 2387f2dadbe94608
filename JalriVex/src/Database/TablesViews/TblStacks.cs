/*
 * Supplies the CREATE statement for the STACKS table, which stores entry and exit dates and times
 * as text alongside descriptive fields, moisture values and notes.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;

namespace JalriVex.Database.TablesViews
{
    class TblStacks
    {
		internal static string CreateCommand { get {

				return string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, "STACKS",
	            "[DATE_IN] VARCHAR(50), " +
	            "[TIME_IN] VARCHAR(50), " +
	            "[DATE_OUT] VARCHAR(50), " +
	            "[TIME_OUT] VARCHAR(50), " +
	            "[ID] VARCHAR(200), " +
	            "[CUSTOMER] VARCHAR(200), " +
	            "[SPECIE] VARCHAR(200), " +
	            "[DIMENSION] VARCHAR(200), " +
	            string.Format("[MOIST_IN] NUMERIC({0},{1}), ", Settings.NumericInternalPrecision, Settings.NumericInternalScale) +
	            string.Format("[MOIST_OUT] NUMERIC({0},{1}), ", Settings.NumericInternalPrecision, Settings.NumericInternalScale) +
	            string.Format("[S] NUMERIC({0},{1}), ", Settings.NumericInternalPrecision, Settings.NumericInternalScale) +
	            "[NOTES] VARCHAR(500)");
			} }
	}
}
