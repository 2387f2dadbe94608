/*
 * Maps the FILES table, where each file is recorded once per folder with its date, size,
 * processing status and check result. getRowId resolves or creates a file row through the folders
 * table. The set methods overwrite status or check result for one row or for every row, and
 * GetDataTable lists files with their folder and localized status text.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using JalriVex.Enums;
using JalriVex.Exceptions;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;

namespace JalriVex.Database.TablesViews
{
    internal class TblFiles : TbBase<RowFiles>
    {
        #region Class variables
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly string TABLENAME = "FILES";
        /// <summary>
        /// These are columns that GetDataTable returns through F.* that callers can leave out of a
        /// grid.
        /// </summary>
        internal static readonly string[] HideColumns = { "ROWID", "FOLDERID", "STATUS", "CHECKRESULT", "REPOSITORY" };

        #endregion Class variables

        #region Constructor
        internal TblFiles() : base(TABLENAME)
        {
            // FILENAME is unique per FOLDERID, so the same name may appear once in each folder.
            // The STATUS index command is handed to check together with the table command.
            string myCreateCmd = string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TABLENAME,
                 $"[FILENAME] VARCHAR (500), [FILEDATE] DATETIME, [FILESIZE] BIGINT, [STATUS] INT, [CHECKRESULT] INT, CONSTRAINT {TABLENAME}_UQ UNIQUE (FOLDERID, FILENAME)");
            string[] inx = { myCreateCmd,
                $"CREATE INDEX {TABLENAME}_STATUS ON {TABLENAME} (STATUS)",
            };
            check(inx);
        }

        #endregion Constructor

        #region DML methods

        /// <summary>
        /// Database nulls become empty text, the SQL Server minimum date from Settings, zero size,
        /// and the zero value of each enum. Any read error is logged and the partly filled row is
        /// still returned.
        /// </summary>
        internal override RowFiles getRow(DbDataReader dataReader)
        {
            RowFiles row = new RowFiles();
            try
            {
                fillBaseRow(dataReader, row);
                row.FileName = dataReader["FILENAME"].Equals(DBNull.Value) ? "" : dataReader["FILENAME"].ToString();
                row.FileDate = dataReader["FILEDATE"].Equals(DBNull.Value) ? Settings.MsSqlDateTimeMinValue : (DateTime)dataReader["FILEDATE"];
                row.FileSize = dataReader["FILESIZE"].Equals(DBNull.Value) ? 0 : Convert.ToInt64(dataReader["FILESIZE"]);
                row.Status = (FileStatus)(dataReader["STATUS"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["STATUS"]));
                row.CheckResult = (CheckResult)(dataReader["CHECKRESULT"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["CHECKRESULT"]));
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }

            return row;
        }

        /// <summary>
        /// The folder is resolved first and, with insertIfNeeded, created if absent. The file is
        /// then matched by folder and name only, so date and size matter only when a new row is
        /// inserted. Returns 0 when no row exists and none was inserted.
        /// </summary>
        internal static long getRowId(string subdirectoryName, string fileName, DateTime? fileDate = null, long fileSize = 0, bool insertIfNeeded = false)
        {
            long folderId = DB.Instance.Folders.getRowId(subdirectoryName, insertIfNeeded);
            object myRowIdObj = MsSql.execScalar($"select ROWID from {TABLENAME} where FOLDERID={folderId}" +
                " and FILENAME=@FILENAME", new Dictionary<string, object> { { "@FILENAME", fileName } });
            if (insertIfNeeded && myRowIdObj == null)
            {
                Dictionary<string, object> values = new Dictionary<string, object>
                {
                    { "@FOLDERID", folderId},
                    { "@FILENAME", fileName},
                    { "@FILEDATE", fileDate },
                    { "@FILESIZE", fileSize }
                };

                if (MsSql.execNonQuery($"insert into {TABLENAME} (FOLDERID, FILENAME, " +
                           "FILEDATE, FILESIZE) " +
                           "values (@FOLDERID, @FILENAME, @FILEDATE, @FILESIZE)", values, false) == 1)
                {
                    // The re-read uses the default insertIfNeeded of false, so it cannot insert
                    // again or recurse further.
                    myRowIdObj = TblFiles.getRowId(subdirectoryName, fileName);
                }
            }
            return (myRowIdObj == null) ? 0 : Convert.ToInt64(myRowIdObj);
        }

        internal static void setStatus(long rowId, FileStatus fileStatus)
        {
            string mySql = $"update {TABLENAME} set STATUS={(int)fileStatus}" +
                $" where ROWID={rowId}";
            MsSql.execNonQuery(mySql, null, false);
        }

        /// <summary>
        /// Updates every file row of every folder, with no filter.
        /// </summary>
        internal static void setStatuses(FileStatus fileStatus)
        {
            string mySql = $"update {TABLENAME} set STATUS={(int)fileStatus}";
            MsSql.execNonQuery(mySql, null, false);
        }

        internal static void setCheckResult(CheckResult checkResult, long rowId)
        {
            string mySql = $"update {TABLENAME} set CHECKRESULT={(int)checkResult}" +
                $" where ROWID={rowId}";
            MsSql.execNonQuery(mySql, null, false);
        }

        /// <summary>
        /// Like setStatuses, this applies the check result to all rows at once.
        /// </summary>
        internal static void setCheckResults(CheckResult checkResult)
        {
            string mySql = $"update {TABLENAME} set CHECKRESULT={(int)checkResult}";
            MsSql.execNonQuery(mySql, null, false);
        }

        #endregion DML methods

        /// <summary>
        /// Gets list od uploaded files
        /// </summary>
        /// <returns></returns>
        internal static System.Data.DataTable GetDataTable()
        {
            // Left outer joins keep files whose folder or status value has no match, giving null
            // REPOSITORY, SUBFOLDER or STATUSDESCRIPTION.
            return MsSql.getDataTable("select " +
                     " DIR.REPOSITORY," +
                     " DIR.SUBFOLDER," +
                    $" FS.DESCRIPTION_{CfgCache.Language} STATUSDESCRIPTION," +
                     " F.*" +
                " from " +
                    $" {TABLENAME} F" +
                    " left outer join FOLDERS DIR on DIR.ROWID= F.FOLDERID" +
                    " left outer join ENUM_FILESTATUS FS on FS.VALUE = F.STATUS" +
                " order by " +
                    " F.ROWID"
                , null);
        }

    }
}
