/*
 * Produces the table of stored phase setpoints for one folder: FAZE rows of that folder are joined
 * to ENUM_PHASE for a description in the configured language, and each measured column is cast to
 * a fixed decimal scale for display.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using System.Data;

namespace JalriVex.Database.TablesViews
{
    internal class SelectFazeValues
    {
        internal static readonly string[] HideColumns = { "ROWID", "FAZE", "FOLDERID" };

        internal static DataTable GetDataTable(int folderId)
        {
            // The left outer join keeps a FAZE row even when ENUM_PHASE has no matching VALUE,
            // which leaves FAZE_TYPE null. OTAC gets no decimals and DOBA gets two.
            return MsSql.getDataTable(
                 "select " +
                " F.FAZE," +
                $" EF.DESCRIPTION_{CfgCache.Language} FAZE_TYPE," +
                " cast(F.VLHK as DECIMAL(10,1)) VLHK," +
                " cast(F.TS as DECIMAL(10,1)) TS," +
                " cast(F.PR as DECIMAL(10,1)) PR," +
                " cast(F.TM as DECIMAL(10,1)) TM," +
                " cast(F.RH as DECIMAL(10,1)) RH," +
                " cast(F.UGL as DECIMAL(10,1)) UGL," +
                " cast(F.SPAD as DECIMAL(10,1)) SPAD," +
                " cast(F.OTAC as DECIMAL(10,0)) OTAC," +
                " cast(F.DOBA as DECIMAL(10,2)) DOBA" +
            " from FAZE F" +
                " left outer join ENUM_PHASE EF on EF.VALUE = F.FAZE" +
            $" where F.FOLDERID={folderId}" +
            " order by F.ROWID"
                , null);
        }
    }
}
