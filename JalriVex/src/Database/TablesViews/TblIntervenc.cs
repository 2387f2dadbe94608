/*
 * Defines the INTERVENC table, which records old and new values with user, date and time per
 * folder, and reads one folder's entries back with the changed parameter shown by its description.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalriVex.Cfg;

namespace JalriVex.Database.TablesViews
{
    internal class TblIntervenc
    {
        /// <summary>
        /// Table name and column list fill the shared folder-reference pattern from MsSql;
        /// OLD_VALUE and NEW_VALUE take their NUMERIC precision and scale from Settings.
        /// </summary>
        internal static string CreateCommand =>
            string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, "INTERVENC",
                @"[DATE] VARCHAR(50), [TIME] VARCHAR(10), [NUM_EVENT] INT, [TXT_EVENT] VARCHAR(50), [NAME_VALUE] VARCHAR(50), " +
                String.Format(@"[OLD_VALUE] NUMERIC({0},{1}), ", Settings.NumericInternalPrecision, Settings.NumericInternalScale) +
                String.Format(@"[NEW_VALUE] NUMERIC({0},{1}), ", Settings.NumericInternalPrecision, Settings.NumericInternalScale) +
                @"[USERNAME] VARCHAR(50)");

        internal static readonly string[] HideColumns = { "ROWID", "FAZE" };

        /// <summary>
        /// NUM_EVENT is not returned itself; the join puts its description in CfgCache.Language as
        /// PARAMCHANGED, which is null when the number has no ENUM_EVENTVARIABLE entry.
        /// </summary>
        internal static DataTable GetDataTable(int folderId)
        {
            return MsSql.getDataTable(string.Format(@"select 
                IC.DATE,
                IC.TIME,
                --IC.NUM_EVENT,
                EV.DESCRIPTION_{0} PARAMCHANGED,
                IC.OLD_VALUE,
                IC.NEW_VALUE
            from 
                INTERVENC IC
                left outer join ENUM_EVENTVARIABLE EV on EV.VALUE = IC.NUM_EVENT
            where 
                folderid={1}", CfgCache.Language, folderId), null);
        }
    }
}
