/*
 * Generic base for table wrappers: a subclass supplies the table name and a getRow mapper, and
 * this class builds select, count, insert and delete statements for that table and runs them
 * through MsSql. Reader rows become T objects via getRow, and subclasses can call fillBaseRow to
 * fill the shared ROWID and FOLDERID columns. Where conditions are raw SQL text appended after the
 * table name, and status messages go to eStatusBarMessage subscribers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using JalriVex.Common;
using FennoBex;
using log4net;

namespace JalriVex.Database.TablesViews
{
    abstract class TbBase<T>: IEMessage where T : Rows.RoBase
    {
        
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);       

        internal string TableName { get; set; }

        internal TbBase(string tableName)
        {
            this.TableName = tableName;
        }
               
       
        public event HandlerMessage eStatusBarMessage;

        public void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }



        internal abstract T getRow(DbDataReader dataReader);

        internal void fillBaseRow(DbDataReader dataReader, T row)
        {
            try
            {
                // A DBNull value becomes 0. Any exception is swallowed, so an earlier assignment
                // stays in place: if ROWID converts but the FOLDERID column is missing, RowId is
                // set and FolderId keeps its prior value.
                row.RowId = dataReader["ROWID"].Equals(DBNull.Value) ? 0 : Convert.ToInt64(dataReader["ROWID"]);
                row.FolderId = dataReader["FOLDERID"].Equals(DBNull.Value) ? 0 : Convert.ToInt64(dataReader["FOLDERID"]);
            }
            catch { }
        }

        internal void check(string tableCreateCommand)
        {
            MsSql.checkTable(TableName, new string[] { tableCreateCommand }, false);
        }

        internal void check(string[] tableCreateCommands)
        {
            MsSql.checkTable(TableName, tableCreateCommands, false);
        }

        /// <summary>
        /// Returns the first matching row, or null when none match; the id is formatted straight
        /// into the SQL text.
        /// </summary>
        internal T getRowById(long rowId)
        {
            var rows = getRows(string.Format(" where ROWID={0}", rowId));
            if (rows.Count > 0)
                return rows[0];
            else
                return null;
        }

        internal T getRowByFolderId(long folderId)
        {
            var rows = getRows(string.Format(" where FOLDERID={0}", folderId));
            if (rows.Count > 0)
                return rows[0];
            else
                return null;
        }

        internal List<T> getRows(string whereCondition = "")
        {
            List<T> res = new List<T>();
            // Each reader row is mapped by the subclass's getRow and added in reader order.
            MsSql.execDataReader(
                "select * from " + TableName + " " + whereCondition,
                r => res.Add(getRow(r)), null);
            return res;
        }

        internal List<long> getRowIds(string whereCondition = "")
        {
            List<long> res = new List<long>();
            MsSql.execDataReader(
                "select ROWID from " + TableName + " " + whereCondition,
                r => res.Add(CommonUtilities.toLong(r[0])), null);
            return res;
        }

        internal long getRowsCount(string whereCondition = "")
        {
            return MsSql.getRowsCount(TableName, whereCondition);
        }

        internal long getRowIdForFolder(long folderId, bool insertIfNeeded = false)
        {
            // A null result is treated as no matching row; if several rows share the folder, only
            // the scalar value returned is used.
            var res = MsSql.execScalar(
                       string.Format("select ROWID from {0} where FOLDERID={1}", TableName, folderId));
            if (insertIfNeeded && res==null)
            {
                MsSql.execNonQuery(string.Format("insert into {0} (FOLDERID) values ({1})", TableName, folderId));
                // The recursive call passes insertIfNeeded as false, so it reads back the new
                // ROWID without inserting again; the method returns 0 if the row is still not
                // found.
                res = getRowIdForFolder(folderId);
            }
            if (res != null)
                return Convert.ToInt64(res);
            else
                return 0;

        }

        internal void DeleteRow(long rowId)
        {
            MsSql.execNonQuery(string.Format("delete from {0} where ROWID={1}", TableName, rowId));
        }

        internal DataTable getDataTable(string whereCondition = "")
        {
            return MsSql.getDataTable("select * from " + TableName + " " + whereCondition);
        }
    }
}
