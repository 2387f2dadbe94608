/*
 * Keeps the FILES table, with one row per file name within a folder holding its date, size,
 * processing status and check result. Creation statements go to the base class, reader rows are
 * mapped into RowFiles, and file ROWIDs are found or added by folder and name. STATUS and
 * CHECKRESULT can be overwritten for one row or the whole table, and a listing joins each file
 * with its folder and localized status text.
 */
using System;

using JalriVex.Cfg;
using JalriVex.Database.Rows;
using JalriVex.Enums;

namespace JalriVex.Database.TablesViews
{
	class TblFiles : TbBase<RowFiles>
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


		private static readonly string TABLENAME = "FILES";

		internal static readonly string[] HideColumns = new string[] { "ROWID", "FOLDERID", "STATUS", "CHECKRESULT", "REPOSITORY" };

		internal TblFiles() : base(TABLENAME)
		{
			// The unique constraint allows only one row per file name within a folder, which is
			// what getRowId relies on when it looks up by that pair; STATUS gets its own index.
			check(new string[] {
				string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TABLENAME,
					"[FILENAME] VARCHAR (500), " +
					"[FILEDATE] DATETIME, " +
					"[FILESIZE] BIGINT, " +
					"[STATUS] INT, " +
					"[CHECKRESULT] INT, " +
					"CONSTRAINT " + TABLENAME + "_UQ UNIQUE (FOLDERID, FILENAME)"),
				"CREATE INDEX " + TABLENAME + "_STATUS ON " + TABLENAME + " (STATUS)"
			});

		}


		internal override RowFiles getRow(System.Data.Common.DbDataReader dataReader)
		{
			RowFiles row = new RowFiles();
			// Any read error is logged and the row is returned with only the fields set so far;
			// null columns become empty text, MsSqlDateTimeMinValue, size 0 and enum value 0.
			try
			{
				fillBaseRow(dataReader, row);

				row.FileName = dataReader["FILENAME"].Equals(DBNull.Value) ? "" : dataReader["FILENAME"].ToString();
				row.FileDate = dataReader["FILEDATE"].Equals(DBNull.Value) ? Settings.MsSqlDateTimeMinValue : (DateTime)dataReader["FILEDATE"];
				row.FileSize = dataReader["FILESIZE"].Equals(DBNull.Value) ? 0 : Convert.ToInt64(dataReader["FILESIZE"]);
				row.Status = (FileStatus)(dataReader["STATUS"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["STATUS"]));
				row.CheckResult = (CheckResult)(dataReader["CHECKRESULT"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["CHECKRESULT"]));

			}
			catch (Exception ex)
			{
				log.Error(ex);
			}

			return row;
		}

		/// <summary>
		/// Returns 0 when no matching row exists and none was inserted.
		/// </summary>
		internal static long getRowId(string subdirectoryName, string fileName, DateTime? fileDate = null, long fileSize = 0, bool insertIfNeeded = false)
		{
			long folderId = DB.Instance.Folders.getRowId(subdirectoryName, insertIfNeeded);

			object o = MsSql.execScalar(string.Format("select ROWID from {0} where FOLDERID={1} and FILENAME=@FILENAME", TABLENAME, folderId), new System.Collections.Generic.Dictionary<string, object>
			{
				{ "@FILENAME", fileName }
			});
			// After a one-row insert the method calls itself without insertIfNeeded to read back
			// the new ROWID; if the insert affects any other number of rows, o stays null and 0 is
			// returned.
			if ((insertIfNeeded) && (o == null))
			{
				if (MsSql.execNonQuery("insert into " + TABLENAME + " (FOLDERID, FILENAME, FILEDATE, FILESIZE) values (@FOLDERID, @FILENAME, @FILEDATE, @FILESIZE)",new System.Collections.Generic.Dictionary<string, object>
				{
					{ "@FOLDERID", folderId },
					{ "@FILENAME", fileName },
					{ "@FILEDATE", fileDate },
					{ "@FILESIZE", fileSize }
				}) == 1)
				{
					o = getRowId(subdirectoryName, fileName);
				}
			}

			return o != null ? Convert.ToInt64(o) : 0;
		}

		internal static void setStatus(long rowId, FileStatus fileStatus)
		{
			MsSql.execNonQuery(string.Format("update {0} set STATUS={1} where ROWID={2}", TABLENAME, (int)fileStatus, rowId));
		}

		/// <summary>
		/// Has no WHERE clause, so it changes every row in FILES, as setCheckResults does for
		/// CHECKRESULT.
		/// </summary>
		internal static void setStatuses(FileStatus fileStatus)
		{
			MsSql.execNonQuery(string.Format("update {0} set STATUS={1}", TABLENAME, (int)fileStatus));
		}

		internal static void setCheckResult(CheckResult checkResult, long rowId)
		{
			MsSql.execNonQuery(string.Format("update {0} set CHECKRESULT={1} where ROWID={2}", TABLENAME, (int)checkResult, rowId));
		}

		internal static void setCheckResults(CheckResult checkResult)
		{
			MsSql.execNonQuery(string.Format("update {0} set CHECKRESULT={1}", TABLENAME, (int)checkResult));
		}

		internal static System.Data.DataTable GetDataTable()
		{
			return MsSql.getDataTable(@"select 
	                DIR.REPOSITORY,
	                DIR.SUBFOLDER,
                FS.DESCRIPTION_" + CfgCache.Language + @" STATUSDESCRIPTION,
	                F.*
                from 
                    FILES F
                    left outer join FOLDERS DIR on DIR.ROWID= F.FOLDERID
                    left outer join ENUM_FILESTATUS FS on FS.VALUE = F.STATUS
                order by 
                    F.ROWID");
		}
	}
}
