/*
 * Keeps one HTRUN row per folder, enforced by a unique FOLDERID, describing a heat-treatment run:
 * its last process row, wood temperature, elapsed minutes, run id, and begin and end times.
 * integrate reads these values from a binary file into the folder's existing row.
 * EvaluateHtRunTime later turns the last process row and elapsed minutes into timestamps taken
 * from that folder's PROCESS rows. Both write through updateRow, which counts as success only when
 * exactly one row changes.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Reflection;
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database.Rows;
using log4net;

namespace JalriVex.Database.TablesViews
{
    internal class TblHtrun : TbBase<RowHtrun>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal TblHtrun() : base("HTRUN")
        {
            // WOODTEMPERATURE takes its precision and scale from Settings, and the unique
            // constraint allows a single HTRUN row per folder.
            string createCommand = string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName,
                $"[LASTPROCESSROW] INT, {string.Format("[WOODTEMPERATURE] DECIMAL({0},{1}), ", Settings.NumericInternalPrecision, Settings.NumericInternalScale)}[ELAPSEDMINUTES] INT, [HTRUNID] INT, [HTBEGIN] DATETIME, [HTEND] DATETIME CONSTRAINT {TableName}_UQ UNIQUE (FOLDERID)");
            check(new[]{createCommand});
        }

        internal override RowHtrun getRow(DbDataReader dataReader)
        {
            // fillBaseRow runs first, so the base columns are set even if a later field fails to
            // read.
            RowHtrun row = new RowHtrun();
            try
            {
                fillBaseRow(dataReader, row);
                
                // NULL reads as 0 or MsSqlDateTimeMinValue. A read that throws is logged, and the
                // row comes back with later fields unset.
                row.LastProcessRow = dataReader["LASTPROCESSROW"].Equals(DBNull.Value) ? 0:Convert.ToInt32(dataReader["LASTPROCESSROW"]); 
                row.WoodTemperature = dataReader["WOODTEMPERATURE"].Equals(DBNull.Value) ?0: Convert.ToDouble(dataReader["WOODTEMPERATURE"]);
                row.ElapsedMinutes = dataReader["ELAPSEDMINUTES"].Equals(DBNull.Value)? 0: Convert.ToInt32(dataReader["ELAPSEDMINUTES"]);
                row.HtrunId = dataReader["HTRUNID"].Equals(DBNull.Value)? 0: Convert.ToInt32(dataReader["HTRUNID"]);
                row.HtBegin = dataReader["HTBEGIN"].Equals(DBNull.Value)? Settings.MsSqlDateTimeMinValue: (DateTime)dataReader["HTBEGIN"];
                row.HtEnd = dataReader["HTEND"].Equals(DBNull.Value)? Settings.MsSqlDateTimeMinValue: (DateTime)dataReader["HTEND"];
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }

            return row;
        }

        internal bool integrate(string fileName, long folderId)
        {
            RowHtrun row;
            bool rc = false;
            try
            {
                // The row's layout comes from RowHtrun.getRow; disposing the reader also closes
                // the file stream.
                using (var reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
                {
                    row = RowHtrun.getRow(reader);
                }
                row.FolderId = folderId;
                // The row id is looked up by folder id so the update hits that folder's row.
                // FolderId and RowId overwrite whatever the file supplied.
                row.RowId = getRowIdForFolder(folderId, true);
                // False when no row matches the row id or any other count is reported; the file is
                // then logged as not integrated.
                if ((rc = updateRow(row)))
                {
                    log.Info(
                        $"File='{fileName}' red succesfully (LastProcessRow={row.LastProcessRow} ElapsedMinutes='{row.ElapsedMinutes}')");
                }
                else
                {
                    log.Error($"File='{fileName}' not integrated)");
                }
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }

            return rc;
        }

        internal bool updateRow(RowHtrun row)
        {
#pragma warning disable CA2100
            // All values are passed as parameters and only the table name is interpolated. Returns
            // true only for exactly one affected row.
            return MsSql.execNonQuery($"update {TableName} set FOLDERID=@FOLDERID, LASTPROCESSROW=@LASTPROCESSROW, WOODTEMPERATURE=@WOODTEMPERATURE, ELAPSEDMINUTES=@ELAPSEDMINUTES, HTRUNID=@HTRUNID, HTBEGIN=@HTBEGIN, HTEND=@HTEND where ROWID=@ROWID",
                new()
                {
                    { "@ROWID", row.RowId },
                    { "@FOLDERID", row.FolderId },
                    { "@LASTPROCESSROW", row.LastProcessRow },
                    { "@WOODTEMPERATURE", row.WoodTemperature },
                    { "@ELAPSEDMINUTES", row.ElapsedMinutes },
                    { "@HTRUNID", row.HtrunId },
                    { "@HTBEGIN", row.HtBegin },
                    { "@HTEND", row.HtEnd }
                }) == 1;
#pragma warning restore CA2100
        }

        /// <summary>
        /// LastProcessRow is a 1-based position among the folder's PROCESS rows ordered by
        /// DATETIMECONVERTED, the last row at most. Example: rows every 10 minutes from 10:00,
        /// LastProcessRow=5 and ElapsedMinutes=30 give HtEnd=10:40 and an estimate of 10:10.
        /// HtBegin is then the latest earlier row strictly before the estimate, 10:00.
        /// </summary>
        internal bool EvaluateHtRunTime(string subFolder)
        {
            bool rc = false;
            // Uses the DB singleton's tables. A folder id of 0 or less, a folder without an HTRUN
            // row, or a LastProcessRow of 0 or less returns false without querying PROCESS.
            long folderId = DB.Instance.Folders.getRowId(subFolder, false);
            if (folderId > 0)
            {
                var row = DB.Instance.Htrun.getRowByFolderId(folderId);
                if (row?.LastProcessRow > 0)
                {
                    // Rows are counted for this folder only, matching the PORADI numbering in the
                    // queries below.
                    long rowCount = MsSql.getRowsCount("PROCESS", $" where FOLDERID={folderId}");
                    if (rowCount > 0)
                    {
                        // A run may end on the last process row.
                        if (row.LastProcessRow <= rowCount)
                        {
                            try
                            {
                                // A failure here, such as no row older than the estimate making
                                // max() NULL, is logged, nothing is written and false is returned.
                                row.HtEnd = (DateTime)MsSql.execScalar(
                                    "select DATETIMECONVERTED from (select ROW_NUMBER() over (order by DATETIMECONVERTED) as PORADI, DATETIMECONVERTED "
                                    + $"from PROCESS where FOLDERID={folderId}) X " + $"where PORADI={row.LastProcessRow}");
                                // The estimate is HtEnd minus ElapsedMinutes. HtBegin is searched
                                // only among rows numbered below LastProcessRow.
                                DateTime approxBegin = row.HtEnd.Subtract(new TimeSpan(0, row.ElapsedMinutes, 0));
                                row.HtBegin = (DateTime)MsSql.execScalar(
                                    "select max(DATETIMECONVERTED) from (select ROW_NUMBER() over (order by DATETIMECONVERTED) as PORADI, DATETIMECONVERTED "
                                    + $"from PROCESS where FOLDERID={folderId}) X "
                                    + $"where PORADI<{row.LastProcessRow} and DATETIMECONVERTED<@APROXBEGIN", new() { { "APROXBEGIN", approxBegin } });
                                rc = updateRow(row);
                            }
                            catch (Exception exception)
                            {
                                log.Error(exception);
                            }
                        }
                        else
                        {
                            // Example: 4 process rows and LastProcessRow 6 land here; a warning is
                            // logged and nothing is written.
                            log.Warn("Invalid end/LastProcessRow of Heatreatment " + row.LastProcessRow.ToString() +
                                     " - may not be over process rows " +
                                     rowCount.ToString());
                        }
                    }
                }
            }

            return rc;
        }
    }
}
