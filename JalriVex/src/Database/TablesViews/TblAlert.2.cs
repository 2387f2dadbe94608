/*
 * Reads one folder's alert rows, with the alarm description in the current language, ordered by
 * time, and passes the query with a page size to MsSql.getDataTables.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;

using log4net;
using System;
using System.Linq;
using System.Data;
using System.Reflection;

namespace JalriVex.Database.TablesViews
{
    internal class TblAlert
    {
        static private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Names the row id, folder, ALARM, EVENT and event-description columns, which a display of
        /// these tables can hide.
        /// </summary>
        internal static string[] HideColumns = new string[] { RowBase.COL_NAME_ROW_ID, RowAlert.ColumnKey.FOLDERID, RowAlert.ColumnKey.ALARM, RowAlert.ColumnKey.EVENT, RowAlert.ColumnKey.EVENTDESCRIPTION };
        static internal DataTable[] GetDataTables(Int64 folderId, Int32 pageSize)
        {
            // The time column name comes from RowProcess's keys and serves as both the selected
            // column and the sort key; getDataTables takes pageSize and returns an array of
            // tables.
            return MsSql.getDataTables(
                string.Format("select " +
                "A.{0}, " +
                "A.ALARM," +
                "A.EVENT," +
                    "EA.DESCRIPTION_{1} ALARMDESCRIPTION " +
                "from ALERT A " +
                    "left outer join ENUM_ALARM EA on EA.VALUE = A.ALARM " +
                    "left outer join ENUM_ALARMEVENT AE on AE.VALUE = A.EVENT " +
                "where A.FOLDERID={2} " +
                "order by {3}",
                RowProcess.ColumnKey.DATETIMECONVERTED, CfgCache.Language,
                folderId, RowProcess.ColumnKey.DATETIMECONVERTED),
                pageSize
                );
        }

    }
}
