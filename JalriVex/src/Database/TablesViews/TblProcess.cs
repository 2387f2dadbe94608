/*
 * Reads and sets up the PROCESS table, which holds one set of rows per folder with a phase number
 * and a conversion time. The constructor builds the table and index statements and passes them to
 * check. getRow maps a reader row through fillBaseRow. The static queries filter by folder id,
 * returning either the raw rows or one time range per phase.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace JalriVex.Database.TablesViews {

    internal class TblProcess: TbBase<Rows.RowProcess> {

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly string TABLE_NAME = "PROCESS";

        internal TblProcess(): base(TABLE_NAME) {
            // The table comes from the shared reference-folder pattern with PHASE and
            // DATETIMECONVERTED added, and each index covers a column the queries below filter,
            // group or order by.
            string[] createCommands= { string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName, "[PHASE] BIGINT, [DATETIMECONVERTED] DATETIME"),
                "CREATE INDEX " + TableName + "_PHASE ON " + TableName + " (PHASE)",
                "CREATE INDEX " + TableName + "_FOLDER ON " + TableName + " (FOLDERID)",
                "CREATE INDEX " + TableName + "_DATET ON " + TableName + " (DATETIMECONVERTED)" };
            check(createCommands);
        }

        internal override Rows.RowProcess getRow(DbDataReader dataReader) {
            Rows.RowProcess row = new Rows.RowProcess();
            fillBaseRow(dataReader, row);
            return row;
        }

        internal List<string> getAllColumns() {
            return MsSql.getColumns(TableName);
        }

        internal static DataTable GetDataTable(int folderId) {
            // The int folderId is inlined into the SQL, and rows are ordered by the column named
            // in Cfg.Settings.DATETIMECONVERTED.
            return MsSql.getDataTable($"select * from {TABLE_NAME} where FOLDERID={folderId} order by {Cfg.Settings.DATETIMECONVERTED}");
        }

        internal static List<PhaseRange> getPhaseRanges(int folderId) {
            List<PhaseRange> res= new List<PhaseRange>();
            // PHASE is BIGINT, so PHASE/10 is integer division: a stored 23 is reported as phase
            // 2, one range with 21 and 25. The CAST to INT makes column 0 arrive as an int.
            MsSql.execDataReader($"select CAST(PHASE/10 as INT) PHASE, min({Cfg.Settings.DATETIMECONVERTED}) ZACATEK, max({Cfg.Settings.DATETIMECONVERTED}) KONEC from {TABLE_NAME} where FOLDERID={folderId} group by PHASE/10 order by PHASE ",
                                 (DbDataReader dataReader) => {
                                     // Column 1 is the earliest and column 2 the latest conversion
                                     // time in the group, so each PhaseRange spans one phase of
                                     // the folder.
                                     res.Add(new PhaseRange((Enums.Phase)(int)dataReader[0],
                                                            (DateTime)dataReader[1],
                                                            (DateTime)dataReader[2]));
                                 });
            // A folder with no rows yields an empty list, and the ranges come in ascending phase
            // order.
            return res;
        }
    }
}
