/*
 * Records, for each folder, how many PROCESS rows it has and the minimum and maximum of every
 * PROCESS column. InsertStatistics resolves the folder without creating it, builds one insert per
 * column from a single aggregate query, and runs them. ReadStatistics reads the stored rows back
 * in column-name order.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;

namespace JalriVex.Database.TablesViews
{
    internal class TblProcessStatistics : TbBase<RowProcessStatistics>
    {
        #region Class variables
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion Class variables

        #region Constructor

        internal TblProcessStatistics() : base("PROCESSSTATISTICS")
        {
            // FOLDERID and COLUMNNAME are unique together, so a folder's statistics can be stored
            // only once unless its rows are removed first.
            string myCreateCmd = string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName,
            $"[COLUMNNAME] VARCHAR(50), [COUNTROWS] BIGINT, [MINVALUE] BIGINT, [MAXVALUE] BIGINT, CONSTRAINT {TableName}_UQ UNIQUE (FOLDERID,COLUMNNAME)");
            check(myCreateCmd);
        }

        /// <summary>
        /// Nulls become 0, the BIGINT counts and bounds are converted to double, and read errors
        /// are logged with the partly filled row returned.
        /// </summary>
        internal override RowProcessStatistics getRow(DbDataReader dataReader)
        {
            RowProcessStatistics row = new RowProcessStatistics();
            try
            {
                fillBaseRow(dataReader, row);
                row.ColumnName = dataReader["COLUMNNAME"].Equals(DBNull.Value) ? "" : dataReader["COLUMNNAME"].ToString();
                row.CountRows = dataReader["COUNTROWS"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["COUNTROWS"]);
                row.MinValue = dataReader["MINVALUE"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["MINVALUE"]);
                row.MaxValue = dataReader["MAXVALUE"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["MAXVALUE"]);
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
            return row;
        }
        #endregion Constructor

        #region DML methods
        internal bool InsertStatistics(string subFolder)
        {
            bool res = true;
            // With insertIfNeeded false, an unknown subfolder gives 0 and the method returns false
            // without inserting anything.
            long folderId = DB.Instance.Folders.getRowId(subFolder, false);
            if (folderId > 0)
            {
                foreach (string mySql in generateSqlInserts(folderId))
                {
                    // Because && short-circuits, once one insert fails to affect exactly one row,
                    // execNonQuery is not called for the remaining statements.
                    res = res && MsSql.execNonQuery(mySql, null, false) == 1;
                }
            }
            else
            {
                log.Error($"RowId to subfolder '{subFolder}' not found!");
                res = false;
            }
            return res;
        }

        internal static List<RowProcessStatistics> ReadStatistics(double folderId)
        {
            List<RowProcessStatistics> res = new List<RowProcessStatistics>();
            // Rows are built straight from the reader rather than through getRow, so only the four
            // statistic properties are set on them.
            MsSql.execDataReader($"select * from PROCESSSTATISTICS where FOLDERID={folderId} order by COLUMNNAME",
                (r) => res.Add(new RowProcessStatistics
                {
                    ColumnName = r["COLUMNNAME"].ToString(),
                    CountRows = Convert.ToInt64(r["COUNTROWS"]),
                    MinValue = Convert.ToInt64(r["MINVALUE"]),
                    MaxValue = Convert.ToInt64(r["MAXVALUE"]),
                }), null);
            return res;
        }

        #endregion DML methods
        #region Private methods

        /// <summary>
        /// generates inserts for process statistics
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        private static List<string> generateSqlInserts(long folderId)
        {
            List<string> res = new List<string>();
            string insertPattern = "insert into PROCESSSTATISTICS (FOLDERID, COLUMNNAME, COUNTROWS, MINVALUE, MAXVALUE) values ({0}, '{1}', {2}, {3}, {4})";
            // One query covers every PROCESS column. For columns A and B it reads count(*) CNT_A,
            // min(A) MIN_A, max(A) MAX_A and the same for B, then drops the trailing comma.
            List<string> cols = MsSql.getColumns("PROCESS");
            StringBuilder mySql = new StringBuilder();
            mySql.Append("select");
            foreach (var colName in cols)
            {
                mySql.Append($" count(*) CNT_{colName}, min({colName}) MIN_{colName}, max({colName}) MAX_{colName},");
            }
            var mySqlStr = mySql.ToString();
            mySqlStr = mySqlStr.Substring(0, mySqlStr.Length - 1);        // remove last ',' char
            mySqlStr += $" from PROCESS where FOLDERID={folderId}";
            // The aggregate returns a single row, so this callback runs once and emits one insert
            // per column. Because count(*) counts all rows, every column gets the same count,
            // nulls included.
            MsSql.execDataReader(mySqlStr, (r) =>
            {
                foreach (var colName in cols)
                {
                    try
                    {
                        // A column with only NULLs gives DBNull for MIN and MAX, which are then
                        // stored as 0 with the column's count. Fractions round to even: 2.5
                        // becomes 2 and 3.5 becomes 4.
                        res.Add(string.Format(insertPattern, folderId, colName, Convert.ToInt64(r[$"CNT_{colName}"] ?? 0),
                        Convert.ToInt64(r[$"MIN_{colName}"] is DBNull ? 0 : r[$"MIN_{colName}"]), Convert.ToInt64(r[$"MAX_{colName}"] is DBNull ? 0 : r[$"MAX_{colName}"])));
                    }
                    catch
                    {
                        // A value that cannot become a long, such as a datetime minimum, makes the
                        // whole record 0, 0, 0, count included.
                        res.Add(string.Format(insertPattern, folderId, colName, 0, 0, 0));
                    }
                }
            }, null);
            return res;
        }
        #endregion Private methods
    }
}
