/*
 * Records, per folder, a process ID and a volume read from a binary file into PROCESSDAT.
 * integrate parses the file with RowProcessDat.getRow and binds the result to the folder. It then
 * gets or creates the folder's row via getRowIdForFolder and writes the two values by ROWID with
 * updateRow.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Reflection;
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using FennoBex;
using log4net;

namespace JalriVex.Database.TablesViews
{
    internal class TblProcessdat : TbBase<RowProcessDat>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal TblProcessdat() : base("PROCESSDAT")
        {
            // One row per folder, enforced by the unique FOLDERID.
            check(string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName, 
                "[PROCESSID] INT, " +
                $"[KUBATURA] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale}), " +
                $"CONSTRAINT {TableName}_UQ UNIQUE (FOLDERID)")
            );
        }

        internal override RowProcessDat getRow(DbDataReader dataReader)
        {
            RowProcessDat row = new RowProcessDat();

            try
            {
                fillBaseRow(dataReader, row);
                // NULL values become 0, and the volume is converted to float.
                row.ProcessID =     dataReader["PROCESSID"].Equals(DBNull.Value) ? 0 : Convert.ToInt64(dataReader["PROCESSID"]);
                row.Kubatura =      dataReader["KUBATURA"].Equals(DBNull.Value) ? 0.0f : Convert.ToSingle(dataReader["KUBATURA"]);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return row;
        }

        /// <summary>
        /// Returns true only when the update changed exactly one row. A missing or unreadable file,
        /// or any other exception, is logged and yields false. The file is closed before any
        /// database work.
        /// </summary>
        internal bool integrate(string fileName, long folderId)
        {
            bool result = false;
            try
            {
                RowProcessDat row;
                using (var br = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
                {
                    row = RowProcessDat.getRow(br);
                }
                row.FolderId = folderId;
                row.RowId = getRowIdForFolder(folderId, true);
                if (result = updateRow(row))
                {
                    log.Info($"File='{fileName}' red succesfully (ProcessID={row.ProcessID} Kubatura='{row.Kubatura}')");
                }
                else
                {
                    log.Error($"File='{fileName}' not integrated)");
                }
            }
            catch(Exception e)
            {
                log.Error(e);
            }
            return result;
        }

        /// <summary>
        /// Writes only PROCESSID and KUBATURA. The row must already exist under row.RowId,
        /// otherwise no row matches and false is returned.
        /// </summary>
        internal bool updateRow(RowProcessDat row) =>
            MsSql.execNonQuery(
                    $"update {TableName} set PROCESSID=@PROCESSID, KUBATURA=@KUBATURA where ROWID=@ROWID",
                    new Dictionary<string, object>()
                    {
                        { "@ROWID", row.RowId},
                        { "@FOLDERID", row.FolderId},
                        { "@PROCESSID", row.ProcessID},
                        { "@KUBATURA", row.Kubatura}
                    }
            ) == 1;
    }
}
