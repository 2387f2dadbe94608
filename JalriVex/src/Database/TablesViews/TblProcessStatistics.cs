/*
 * Stores, per folder, the count, minimum and maximum of every column of the PROCESS table, as one
 * PROCESSSTATISTICS row per column. InsertStatistics resolves the folder id without creating a
 * folder, builds the insert statements from a single aggregate query and runs them. ReadStatistics
 * reads the rows back sorted by column name.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using JalriVex.Database.Rows;
using System.Data.SQLite;
using System.Text;

namespace JalriVex.Database.TablesViews {
    internal class TblProcessStatistics : TbBase<RowProcessStatistics> {
        /// <summary>
        /// The unique constraint allows one statistics row per folder and column, so inserting
        /// twice for the same folder conflicts.
        /// </summary>
        internal TblProcessStatistics() : base("PROCESSSTATISTICS") {
            check(string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName,
                "[COLUMNNAME] VARCHAR(50), " +
                "[COUNTROWS] BIGINT, " +
                "[MINVALUE] BIGINT, " +
                "[MAXVALUE] BIGINT, " +
                "CONSTRAINT " + TableName + "_UQ UNIQUE (FOLDERID,COLUMNNAME)"));
        }

        /// <summary>
        /// Values are read as doubles, and NULLs become 0 or an empty name. Any failure is logged,
        /// and the partial row is returned.
        /// </summary>
        internal override RowProcessStatistics getRow(DbDataReader dataReader) {
            RowProcessStatistics res = new RowProcessStatistics();
            try {
                fillBaseRow(dataReader, res);
                res.ColumnName = dataReader["COLUMNNAME"].Equals(DBNull.Value) ? "" : dataReader["COLUMNNAME"].ToString();
                res.CountRows = dataReader["COUNTROWS"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["COUNTROWS"]);
                res.MinValue = dataReader["MINVALUE"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["MINVALUE"]);
                res.MaxValue = dataReader["MAXVALUE"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["MAXVALUE"]);
            } catch (Exception e) {
                log.Error(e);
            }
            return res;
        }

        /// <summary>
        /// Returns false for an unknown subfolder or when any insert does not affect exactly one
        /// row. Because &amp;&amp; short-circuits, once one insert fails, the remaining statements
        /// are no longer executed.
        /// </summary>
        internal bool InsertStatistics(string subFolder) {
            var res = true;
            var folderId = DB.Instance.Folders.getRowId(subFolder, false);
            if(folderId > 0) {
                foreach (var q in generateSqlInserts(folderId)) {
                    res = res && MsSql.execNonQuery(q) == 1;
                }
            } else {
                log.Error("RowId to subfolder '" + subFolder + "' not found!");
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Builds rows directly instead of through getRow, filling only the four statistic fields
        /// from 64-bit integer conversions.
        /// </summary>
        internal static List<RowProcessStatistics> ReadStatistics(double folderId) {
            List<RowProcessStatistics> res = new List<RowProcessStatistics>();
            MsSql.execDataReader(String.Format("select * from PROCESSSTATISTICS where FOLDERID={0} order by COLUMNNAME", folderId), r => {
                res.Add(new RowProcessStatistics() {
                    ColumnName = r["COLUMNNAME"].ToString(),
                    CountRows = Convert.ToInt64(r["COUNTROWS"]),
                    MinValue = Convert.ToInt64(r["MINVALUE"]),
                    MaxValue = Convert.ToInt64(r["MAXVALUE"])
                });
            });
            return res;
        }

        /// <summary>
        /// Example: columns A and B give "select count(*) CNT_A, min(A) MIN_A, max(A) MAX_A,
        /// count(*) CNT_B, min(B) MIN_B, max(B) MAX_B from PROCESS where FOLDERID=7". count(*) is
        /// the same for every column, because it counts the folder's rows rather than non-null
        /// values.
        /// </summary>
        private static List<string> generateSqlInserts(long folderId) {
            List<string> res = new List<string>();

            const string insertPattern = "insert into PROCESSSTATISTICS (FOLDERID, COLUMNNAME, COUNTROWS, MINVALUE, MAXVALUE) values ({0}, '{1}', {2}, {3}, {4})";

            var cols = MsSql.getColumns("PROCESS");
            var sb = new StringBuilder();
            sb.Append("select");
            foreach (var c in cols) {
                sb.Append(" count(*) CNT_" + c + ", min(" + c + ") MIN_" + c + ", max(" + c + ") MAX_" + c + ",");
            }
            var query = sb.ToString();
            // Drops the comma left after the last column.
            query = query.Substring(0, query.Length - 1);
            query += String.Format(" from PROCESS where FOLDERID={0}", folderId);

            // Without GROUP BY, the aggregate returns one row, so this callback adds one insert
            // per column.
            MsSql.execDataReader(query, r => {
                foreach (var col in cols) {
                    try {
                        // A column with only NULLs gives DBNull for MIN and MAX: stored as 0, with
                        // its count.
                        res.Add(string.Format(insertPattern, folderId, col, Convert.ToInt64(r["CNT_" + col] ?? 0),
                            Convert.ToInt64(r["MIN_" + col] is DBNull ? 0 : r["MIN_" + col]), Convert.ToInt64(r["MAX_" + col] is DBNull ? 0 : r["MAX_" + col])));
                    } catch {
                        // A MIN or MAX that cannot be converted to a 64-bit integer, such as
                        // non-numeric text, is recorded as all zeros, count included.
                        res.Add(string.Format(insertPattern, folderId, col, 0, 0, 0));
                    }
                } // foreach col
            });

            return res;
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
