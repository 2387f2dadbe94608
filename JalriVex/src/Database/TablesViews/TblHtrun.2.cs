/*
 * Stores HTRUN rows, at most one per folder as the unique FOLDERID constraint requires. The
 * constructor asks the base class to check the table with its create statement. integrate reads a
 * row from a binary file, binds it to a folder's row id and saves it with updateRow.
 * EvaluateHtRunTime later derives the begin and end times from that folder's PROCESS rows and
 * saves them through the same updateRow. getRow maps a reader record to a row, turning nulls into
 * 0 or the MsSQL minimum date.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database.Rows;

using log4net;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Reflection;

namespace JalriVex.Database.TablesViews
{
    internal class TblHtrun : TbBase<RowHtrun>
    {
        static private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal TblHtrun() : base("HTRUN")
        {
            // WOODTEMPERATURE takes its precision and scale from Settings; the unique constraint
            // is named after the table plus _UQ.
            check(new string[] {
                String.Format( MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN,TableName,
                    "[LASTPROCESSROW] INT, " +
                    string.Format("[WOODTEMPERATURE] DECIMAL({0},{1}), ", Settings.NumericInternalPrecision, Settings.NumericInternalScale )+
                    "[ELAPSEDMINUTES] INT, " +
                    "[HTRUNID] INT, " +
                    "[HTBEGIN] DATETIME, " +
                    "[HTEND] DATETIME " +
                     " CONSTRAINT " + TableName + "_UQ UNIQUE (FOLDERID)"
                    )
            });
        }

        internal override RowHtrun getRow(DbDataReader dataReader)
        {
            RowHtrun result = new RowHtrun();
            try
            {
                fillBaseRow(dataReader, result);
                // A read that throws is logged, and the row comes back filled only up to that
                // column.
                result.LastProcessRow = dataReader[RowHtrun.ColumnKey.LASTPROCESSROW].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader[RowHtrun.ColumnKey.LASTPROCESSROW]);
                result.WoodTemperature = dataReader[RowHtrun.ColumnKey.WOODTEMPERATURE].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader[RowHtrun.ColumnKey.WOODTEMPERATURE]);
                result.ElapsedMinutes = dataReader[RowHtrun.ColumnKey.ELAPSEDMINUTES].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader[RowHtrun.ColumnKey.ELAPSEDMINUTES]);
                result.HtrunId = dataReader[RowHtrun.ColumnKey.HTRUNID].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader[RowHtrun.ColumnKey.HTRUNID]);
                // Null dates become Settings.MsSqlDateTimeMinValue rather than staying empty, so
                // later updates always write a date.
                result.HtBegin = dataReader[RowHtrun.ColumnKey.HTBEGIN].Equals(DBNull.Value) ? Settings.MsSqlDateTimeMinValue : (DateTime)dataReader[RowHtrun.ColumnKey.HTBEGIN];
                result.HtEnd = dataReader[RowHtrun.ColumnKey.HTEND].Equals(DBNull.Value) ? Settings.MsSqlDateTimeMinValue : (DateTime)dataReader[RowHtrun.ColumnKey.HTEND];
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return result;
        }

        internal Boolean integrate(String fileName, Int64 folderId)
        {
            RowHtrun row;
            Boolean result = false;
            try
            {
                // The file is opened read-only, and the reader is closed before any database work
                // starts.
                using (BinaryReader reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
                {
                    row = RowHtrun.getRow(reader);
                }
                // integrate data from RedasExport - substitute rowId from folder key
                row.FolderId = folderId;
                // Replaces any row id read from the file with the one tied to this folder.
                row.RowId = getRowIdForFolder(folderId, true);
                // result takes updateRow's value and the branch tests it; it is false when the
                // update does not touch exactly one row.
                if (result = updateRow(row))
                {
                    log.Info($"File='{fileName}' red succesfully (LastProcessRow={row.LastProcessRow} ElapsedMinutes='{row.ElapsedMinutes}')");
                }
                else {
                    log.Error($"File='{fileName}' not integrated)");
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing file or a bad read, is logged and gives false.
                log.Error(e);
            }
            return result;
        }

        internal Boolean updateRow(RowHtrun row)
        {
            // Every column, FOLDERID included, is overwritten by ROWID. The update never inserts,
            // so the row must already exist.
            string updateStatement = "update " + TableName +
                " set " +
                RowHtrun.ColumnKey.FOLDERID + "=@" + RowHtrun.ColumnKey.FOLDERID + "," +
                RowHtrun.ColumnKey.LASTPROCESSROW + "=@" + RowHtrun.ColumnKey.LASTPROCESSROW + "," +
                RowHtrun.ColumnKey.WOODTEMPERATURE + "=@" + RowHtrun.ColumnKey.WOODTEMPERATURE + "," +
                RowHtrun.ColumnKey.ELAPSEDMINUTES + "=@" + RowHtrun.ColumnKey.ELAPSEDMINUTES + "," +
                RowHtrun.ColumnKey.HTRUNID + "=@" + RowHtrun.ColumnKey.HTRUNID + "," +
                RowHtrun.ColumnKey.HTBEGIN + "=@" + RowHtrun.ColumnKey.HTBEGIN + "," +
                RowHtrun.ColumnKey.HTEND + "=@" + RowHtrun.ColumnKey.HTEND +
                " where ROWID=@ROWID";
            Dictionary<String, Object> p = new Dictionary<String, Object>(){
                        {"@ROWID", row.RowId},
                        {"@"+ RowHtrun.ColumnKey.FOLDERID, row.FolderId},
                        {"@"+ RowHtrun.ColumnKey.LASTPROCESSROW, row.LastProcessRow},
                        {"@"+ RowHtrun.ColumnKey.WOODTEMPERATURE, row.WoodTemperature},
                        {"@"+ RowHtrun.ColumnKey.ELAPSEDMINUTES, row.ElapsedMinutes},
                        {"@"+ RowHtrun.ColumnKey.HTRUNID, row.HtrunId},
                        {"@"+ RowHtrun.ColumnKey.HTBEGIN, row.HtBegin},
                        {"@"+ RowHtrun.ColumnKey.HTEND, row.HtEnd},
            }; 
            // True only when exactly one row changed; an unknown ROWID affects 0 rows and gives
            // false.
            return MsSql.execNonQuery(updateStatement, p, false) == 1;
        }

        /// <summary>
        /// Needs a known folder, an HTRUN row with LastProcessRow above 0, and LastProcessRow not
        /// above the folder's process row count: a run may end on the last row.
        /// </summary>
        internal Boolean EvaluateHtRunTime(String subFolder)
        {
            Boolean result = false;
            // A value of 0 or below means the folder is unknown, and nothing is evaluated.
            Int64 rId = DB.Instance.Folders.getRowId(subFolder, false);
            if (rId > 0)
            {
                RowHtrun e = DB.Instance.Htrun.getRowByFolderId(rId);
                // A missing HTRUN row makes the lifted comparison false, just like LastProcessRow
                // 0.
                if (e?.LastProcessRow > 0)
                {
                    Int64 cntProcesses = MsSql.getRowsCount("PROCESS", $" where {Rows.RowProcess.ColumnKey.FOLDERID}={rId}");
                    if (cntProcesses > 0)
                    {
                        if (e.LastProcessRow <= cntProcesses)
                        {
                            // process DATETIMECONVERTED is subset of HTRUN END/BEGIN  
                            try
                            {
                                // HtEnd is the time of the LastProcessRow-th process row, counted
                                // from 1 in time order. With five rows from 10:00 to 10:40 in
                                // 10-minute steps and LastProcessRow 5, HtEnd is 10:40.
                                e.HtEnd = (DateTime)MsSql.execScalar(
                                    "select " + RowProcess.ColumnKey.DATETIMECONVERTED +
                                    " from " +
                                    "(select " +
                                    "   ROW_NUMBER() over (order by " + RowProcess.ColumnKey.DATETIMECONVERTED + ") as PORADI, " +
                                    RowProcess.ColumnKey.DATETIMECONVERTED +
                                    " from " + RowProcess.TableName +
                                    $" where {Rows.RowProcess.ColumnKey.FOLDERID}={rId}) X " +
                                    $" where PORADI={e.LastProcessRow}"
                                    );
                                // Approximate begin: with ElapsedMinutes 25, 10:40 minus 25
                                // minutes is 10:15. HtBegin then becomes the latest earlier row
                                // strictly before that time, 10:10 in this example.
                                DateTime neEnd = e.HtEnd.Subtract(new TimeSpan(0, e.ElapsedMinutes, 0));
                                // If no row qualifies and no date comes back, the cast throws: the
                                // error is logged, nothing is written and false is returned.
                                e.HtBegin = (DateTime)MsSql.execScalar(
                                    "select  max(" + RowProcess.ColumnKey.DATETIMECONVERTED + ") " +
                                    " from " +
                                    "(select " +
                                    "   ROW_NUMBER() over (order by " + RowProcess.ColumnKey.DATETIMECONVERTED + ") as PORADI, " +
                                    RowProcess.ColumnKey.DATETIMECONVERTED +
                                    " from " + RowProcess.TableName +
                                    $" where {Rows.RowProcess.ColumnKey.FOLDERID}={rId}) X " +
                                    $" where PORADI<{e.LastProcessRow} and {RowProcess.ColumnKey.DATETIMECONVERTED}<@APROXBEGIN",
                                    new Dictionary<string, object>() { { "APROXBEGIN", neEnd } }

                                    );
                                // True only when both times were found and the row was saved.
                                result = updateRow(e);
                            }
                            catch (Exception z)
                            {
                                log.Error(z);
                            }
                        }
                        else
                        {
                            // Example: LastProcessRow 12 with 10 process rows is rejected here,
                            // and false is returned.
                            log.Warn($"Invalid end/LastProcessRow of Heatreatment {e.LastProcessRow} - may not be over process rows {cntProcesses}");
                        }
                    }
                }
            }
            return result;
        }
    }
}
