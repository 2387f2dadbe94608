/*
 * Maps the FOLDERS table, one row per subfolder within the configured repository, together with a
 * PLC number read from the subfolder name. getRowId finds or creates a folder row and supplies the
 * FOLDERID used by the files and statistics tables. ProblematicFolders caches folders that still
 * hold files not fully processed, and the delete methods remove folders by id.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using JalriVex.Enums;
using JalriVex.Exceptions;
using FennoBex;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace JalriVex.Database.TablesViews
{
    internal class TblFolders : TbBase<RowFolders>
    {
        #region Class variables
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// This is the cache behind ProblematicFolders; null means it is read again on the next
        /// access.
        /// </summary>
        List<RowFolders> problematicFolders = null;

        #endregion Class variables

        #region Constructor
        internal TblFolders() : base("FOLDERS")
        {
            // REPOSITORY and SUBFOLDER are unique as a pair, so a subfolder name can be stored
            // once per repository.
            string myCreateCmd = string.Format(MsSql.CREATE_TABLE_PATTERN, TableName,
                 $"[REPOSITORY] VARCHAR (500) NOT NULL, [SUBFOLDER] VARCHAR (500), [PLC] INT, CONSTRAINT {TableName}_UQ2 UNIQUE (REPOSITORY, SUBFOLDER)");

            check(myCreateCmd);
        }
        #endregion Constructor

        #region DML methods

        /// <summary>
        /// A null repository or subfolder becomes empty text and a null PLC becomes 0. Read errors
        /// are logged and the partly filled row is returned.
        /// </summary>
        internal override RowFolders getRow(DbDataReader dataReader)
        {
            RowFolders row = new RowFolders();
            try
            {
                fillBaseRow(dataReader, row);
                row.Repository = dataReader["REPOSITORY"].Equals(DBNull.Value) ? "" : dataReader["REPOSITORY"].ToString();
                row.SubFolder = dataReader["SUBFOLDER"].Equals(DBNull.Value) ? "" : dataReader["SUBFOLDER"].ToString();
                row.PLC = dataReader["PLC"].Equals(DBNull.Value) ? 0 : CommonUtilities.toInt(dataReader["PLC"]);
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
            return row;
        }

        /// <summary>
        /// row id from the directory DISTINCT table
        /// </summary>
        /// <param name="subdirectoryName"></param>
        /// <param name="insertIfNeeded"></param>
        /// <returns></returns>
        internal long getRowId(string subdirectoryName, bool insertIfNeeded = true)
        {
            // The repository is always the configured keyRepositoryFolder parameter, so rows
            // stored under another repository are never found. The result is 0 when nothing is
            // found and nothing is inserted.
            object myRowIdObj = MsSql.execScalar($"select ROWID from {TableName}" +
              " where REPOSITORY=@REPOSITORY" +
                " and SUBFOLDER=@SUBFOLDER", new Dictionary<string, object>
                {
                    { "@REPOSITORY", CfgCache.GetParameter(Settings.keyRepositoryFolder)},
                    { "@SUBFOLDER", subdirectoryName},
                });
            if (insertIfNeeded && myRowIdObj == null)
            {
                Dictionary<string, object> values = new Dictionary<string, object>
                {
                    { "@REPOSITORY", CfgCache.GetParameter(Settings.keyRepositoryFolder)},
                    { "@SUBFOLDER", subdirectoryName},
                    { "@PLC", getPlcNumber(subdirectoryName)},
                };

                if (MsSql.execNonQuery($"insert into {TableName} (REPOSITORY,SUBFOLDER,PLC) " +
                           "values (@REPOSITORY,@SUBFOLDER,@PLC)", values, false) == 1)
                {
                    // After a one-row insert, the new ROWID is read back through this same method.
                    myRowIdObj = getRowId(subdirectoryName, true);
                }
            }
            return (myRowIdObj == null) ? 0 : Convert.ToInt64(myRowIdObj);
        }


        /// <summary>
        /// Reads the digits after a leading CHAM, matched case-insensitively, up to the first
        /// backslash or the end of the name. For example, CHAM12\data gives 12 and Cham7 gives 7,
        /// while a name without the prefix gives 0. A failure while cutting or converting is
        /// rethrown with the subfolder name.
        /// </summary>
        private int getPlcNumber(string subfolder)
        {
            const string marker = "CHAM";
            int res = 0;
            if (subfolder.ToUpper().StartsWith(marker))
            {
                // cast from 4th position to the string end or to the next slash
                try
                {
                    if (subfolder.Contains("\\"))
                    {
                        int pos = subfolder.IndexOf("\\");
                        res = CommonUtilities.toInt(subfolder.Substring(marker.Length, pos - marker.Length));
                    }
                    else
                    {
                        res = CommonUtilities.toInt(subfolder.Substring(marker.Length));
                    }
                }
                catch (Exception exc)
                {
                    throw new Exception($"Subfolder {subfolder} is not in expected format - numer of PLC is unknown", exc);
                }
            }
            return res;
        }


        #endregion DML methods

        /// <summary>
        /// On first read, this loads every folder that owns at least one file whose STATUS is
        /// neither uploadedToDb nor rollbacked. A null STATUS becomes -1 and so also counts. The
        /// list is kept until the setter replaces it, so assigning null forces a reload.
        /// </summary>
        internal List<RowFolders> ProblematicFolders
        {
            get
            {
                if (problematicFolders == null)
                {
                    problematicFolders = getRows("where ROWID in " +
                        $" (select FOLDERID from FILES where isnull(STATUS, -1) not in ({(int)FileStatus.uploadedToDb}, {(int)FileStatus.rollbacked}))");
                }

                return problematicFolders;
            }
            set
            {
                problematicFolders = value;
            }
        }

        internal void deleteFolders(List<long> folderIds)
        {
            eMessage($"Cleaning data from {folderIds.Count} folders", 0, 0);

            // An empty id list yields an empty string and skips the delete, though both progress
            // messages are still sent.
            string sqlIn = string.Join(",", folderIds.Select(c => c.ToString()));

            if (sqlIn.Length > 0)
            {
                string mySql = $"delete from FOLDERS where ROWID in ({sqlIn})";
                MsSql.execNonQuery(mySql, null, true);
            }
            eMessage($"Cleaning data from {folderIds.Count} folders - done", 0, 0);
        }

        internal void deleteFolder(long folderId)
        {
            string mySql = $"delete from {TableName} where ROWID={folderId}";
            MsSql.execNonQuery(mySql, null, false);
        }

        /// <summary>
        /// The DISTINCT spans all repositories, so a subfolder present in several repositories
        /// appears once.
        /// </summary>
        internal List<string> getAllSubfolders()
        {
            string mySql = "select distinct SUBFOLDER from FOLDERS order by SUBFOLDER";
            return MsSql.getListString(mySql, 0);
        }

    }
}
