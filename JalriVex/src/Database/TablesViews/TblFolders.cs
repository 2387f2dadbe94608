/*
 * Keeps the FOLDERS table, one row per subfolder of the configured repository folder, and hands
 * its ROWIDs to other tables. getRowId finds a subfolder by repository and name, and it can insert
 * the subfolder with a PLC number parsed from a "CHAM" prefix. resetFolderWithStatus chains a
 * delete, that insert and a status update, so the old row and its id are replaced.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using JalriVex.Enums;
using FennoBex;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace JalriVex.Database.TablesViews {
    internal class TblFolders : TbBase<RowFolders> {
        /// <summary>
        /// Cached result of ProblematicFolders; null means the next read queries the database
        /// again.
        /// </summary>
        List<RowFolders> problematicFolders;

        /// <summary>
        /// The unique pair (REPOSITORY, SUBFOLDER) is what getRowId searches by, so a subfolder
        /// name can appear only once per repository.
        /// </summary>
        internal TblFolders() : base("FOLDERS") {
            check(string.Format(MsSql.CREATE_TABLE_PATTERN, TableName,
                "[REPOSITORY] VARCHAR (500) NOT NULL, " +
                "[SUBFOLDER] VARCHAR (500), " +
                "[PLC] INT, " +
                "[STATUS] INT, " +
                "CONSTRAINT " + TableName + "_UQ2 UNIQUE (REPOSITORY, SUBFOLDER)"));
        }

        /// <summary>
        /// NULL columns become an empty string, 0 or FileStatus.Unknown. Any failure is only
        /// logged, and the partly filled row is returned.
        /// </summary>
        internal override RowFolders getRow(DbDataReader dataReader) {
            RowFolders res = new RowFolders();
            try {
                fillBaseRow(dataReader, res);
                res.Repository = dataReader["REPOSITORY"].Equals(DBNull.Value) ? "" : dataReader["REPOSITORY"].ToString();
                res.SubFolder = dataReader["SUBFOLDER"].Equals(DBNull.Value) ? "" : dataReader["SUBFOLDER"].ToString();
                res.PLC = dataReader["PLC"].Equals(DBNull.Value) ? 0 : CommonUtilities.toInt(dataReader["PLC"]);
                res.Status = dataReader["STATUS"].Equals(DBNull.Value) ? FileStatus.Unknown : (FileStatus)dataReader["STATUS"];
            } catch (Exception e) {
                log.Error(e);
            }
            return res;
        }

        /// <summary>
        /// Returns 0 when no row exists and insertIfNeeded is false, or when the insert does not
        /// report exactly one row. After a successful insert, the new ROWID is read by repeating
        /// the same lookup.
        /// </summary>
        internal long getRowId(string subdirectoryName, bool insertIfNeeded = true) {
            Dictionary<string, object> p = new Dictionary<string, object>();
            p["@REPOSITORY"] = CfgCache.GetParameter(Settings.keyRepositoryFolder);
            p["@SUBFOLDER"] = subdirectoryName;
            var res = MsSql.execScalar("select ROWID from " + TableName + " where REPOSITORY=@REPOSITORY and SUBFOLDER=@SUBFOLDER", p);

            if (insertIfNeeded && res == null) {
                Dictionary<string, object> d = new Dictionary<string, object>();
                d["@REPOSITORY"] = CfgCache.GetParameter(Settings.keyRepositoryFolder);
                d["@SUBFOLDER"] = subdirectoryName;
                d["@PLC"] = getPlcNumber(subdirectoryName);
                var cnt = MsSql.execNonQuery("insert into " + TableName + " (REPOSITORY,SUBFOLDER,PLC) values (@REPOSITORY,@SUBFOLDER,@PLC)", d);
                if (cnt == 1) {
                    res = getRowId(subdirectoryName, true);
                }
            }

            if (res != null)
                return Convert.ToInt64(res);
            return 0;
        }

        /// <summary>
        /// Example: "cham12" followed by a backslash passes "12", the text between the four-letter
        /// prefix and the first backslash, to CommonUtilities.toInt, and "CHAM7" passes "7". The
        /// prefix check ignores case, and other names give 0. A failure is rethrown with the
        /// subfolder name, which stops getRowId's insert.
        /// </summary>
        int getPlcNumber(string subfolder) {
            const string PLC_STR = "CHAM";
            int res = 0;
            if (subfolder.ToUpper().StartsWith(PLC_STR)) {
                try {
                    if (subfolder.Contains("\\")) {
                        int p = subfolder.IndexOf("\\");
                        res = CommonUtilities.toInt(subfolder.Substring(PLC_STR.Length, p-PLC_STR.Length));
                    } else {
                        res = CommonUtilities.toInt(subfolder.Substring(PLC_STR.Length));
                    }
                } catch(Exception e) {
                    throw new Exception("Subfolder " + subfolder + " is not in expected format - numer of PLC is unknown", e);
                }
            }
            return res;
        }

        internal List<RowFolders> ProblematicFolders {
            get {
                if(problematicFolders == null) {
                    // Selects folders that have at least one FILES row whose status is neither
                    // ImportedOK nor NotSuported. A NULL status is compared as -1, so it counts
                    // too.
                    problematicFolders = getRows(string.Format("where ROWID in " +
                        " (select FOLDERID from FILES where isnull(STATUS, -1) not in ({0}, {1}))", ((int)FileStatus.ImportedOK), ((int)FileStatus.NotSuported)));
                }
                return problematicFolders;
            }
            set {
                problematicFolders = value;
            }
        }

        internal void deleteFolders(List<long> folderIds) {
            eMessage(string.Format("Cleaning data from {0} folders", folderIds.Count));
            var sFolders = string.Join(",", folderIds.Select(c => c.ToString()));
            // An empty id list joins to an empty string, so no delete is sent.
            if (sFolders.Length > 0) {
                MsSql.execNonQuery("delete from FOLDERS where ROWID in (" + sFolders + ")", null, true);
            }
            eMessage(string.Format("Cleaning data from {0} folders - done", folderIds.Count));
        }

        internal void deleteFolder(long folderId) {
            MsSql.execNonQuery(string.Format("delete from {0} where ROWID={1}", TableName, folderId));
        }

        /// <summary>
        /// Not filtered by REPOSITORY, so subfolder names from all repositories are merged.
        /// </summary>
        internal List<string> getAllSubfolders() {
            return MsSql.getListString("select distinct SUBFOLDER from FOLDERS order by SUBFOLDER");
        }

        internal void setStatus(long folderId, FileStatus status) {
            MsSql.execNonQuery(string.Format("update {0} set STATUS={1} where ROWID={2}", TableName, (int)status, folderId));
        }

        /// <summary>
        /// Looking up without inserting first lets an existing row be deleted. The second getRowId
        /// then inserts a new row with a fresh ROWID and a recomputed PLC before the status is set.
        /// </summary>
        internal long resetFolderWithStatus(string subFolder, FileStatus status) {
            var folderId = getRowId(subFolder, false);
            if (folderId > 0) {
                deleteFolder(folderId);
            }
            folderId = getRowId(subFolder);
            setStatus(folderId, status);
            return folderId;
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
