/*
 * Copies a DBF file into a SQL Server table, tagging every row with a folder id. importDBF reads
 * the whole file into a DataTable and rejects unusable column names. It then creates the target
 * table or adds missing columns, and inserts all rows through one parameterised statement with an
 * extra converted date-time column supplied by RedasDbfImportDateTimeHelper. Any exception is
 * logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using JalriVex.Common;
using log4net;
using NDbfReader;

namespace JalriVex.Database
{
    internal class RedasDbfImport : IEMessage
    {
        #region Interface IEMessage

        public event HandlerMessage eStatusBarMessage;

        public void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }

        #endregion Interface IEMessage

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal bool importDBF(string tblName, string DBFfileName, long folderRowId)
        {
            string METHOD_NAME = $"{nameof(importDBF)} DBFfileName='{DBFfileName}': ";
            try
            {
                DataTable dataTable;
                using (Table table = Table.Open(DBFfileName))
                    dataTable = table.AsDataTable();
                // Column names are spliced into SQL text and parameter names, so only letters,
                // digits and underscores pass. A column named TEMP-1 throws here, and the import
                // returns false.
                foreach (DataColumn column in dataTable.Columns)
                {
                    if (!isDbfFieldName(column.ColumnName))
                    {
                        throw new FormatException($"Invalid column name '{column.ColumnName}'");
                    }
                }

                RedasDbfImportDateTimeHelper dateTimeHelper = new(dataTable, DBFfileName);
                // Table creation must come before the column check, which reads the table's
                // existing columns.
                checkTableExists(tblName, dataTable);
                checkColumnsExists(tblName, dataTable, dateTimeHelper);

                // The helper's column and parameter text is appended straight after the join with
                // no separator; for columns A and B, the lists start [A],[B] and @A,@B.
                string insertColumns = string
                                           .Join(",", from DataColumn c in dataTable.Columns select $"[{c.ColumnName}]") +
                                       dateTimeHelper.dateTimeConvertedColumnName;
                string sqlParams = string
                                       .Join(",", from DataColumn c in dataTable.Columns select $"@{c.ColumnName}") +
                                   dateTimeHelper.dateTimeConvertedParamName;

                return MsSql.insertDataTable(
                    $"INSERT INTO {tblName}([FOLDERID],{insertColumns}) VALUES ({folderRowId}, {sqlParams})", dataTable,
                    dateTimeHelper);
            }
            catch (Exception exception)
            {
                log.Error(METHOD_NAME, exception);
            }

            return false;
        }

        private static bool isDbfFieldName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.All(ch => char.IsLetterOrDigit(ch) || ch == '_');
        }

        private void checkTableExists(string tableName, DataTable dataTable)
        {
            // Names are compared upper-cased. An existing table is left as it is, and its columns
            // are handled by checkColumnsExists.
            if (!MsSql.getDBobjects(DatabaseObjectType.Table).Any(t => t.ToUpper() == tableName.ToUpper()))
            {
                var columns = string.Join(",",
                    from DataColumn c in dataTable.Columns
                    select $"[{c.ColumnName}] {MsSql.getMsSqlType(c.DataType)}");

                MsSql.execNonQuery(
                    string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, tableName, columns));
            }
        }

        private void checkColumnsExists(string tableName, DataTable dataTable,
            RedasDbfImportDateTimeHelper dateTimeHelper)
        {
            IEnumerable<string> dataColumns = from DataColumn c in dataTable.Columns select c.ColumnName.ToUpper();
            var SQLcolumns = MsSql.getColumns(tableName);

            // DBF names are upper-cased before being compared with the SQL columns. The DataTable
            // lookup by that upper-cased name still finds the column, because the column
            // collection falls back to a case-insensitive match.
            foreach (string itemToAdd in dataColumns.Where(c => !SQLcolumns.Contains(c)).ToList())
            {
                string columnType = MsSql.getMsSqlType(dataTable.Columns[itemToAdd].DataType);
                log.Warn($"Appending missing column {itemToAdd} '{columnType}' to table {tableName}");
                MsSql.execNonQuery("ALTER TABLE " + tableName + " ADD [" + itemToAdd + "] " + columnType);
            }

            // DATETIMECONVERTED is added only when the helper found a date-time column, so a file
            // without one does not extend the table.
            if (dateTimeHelper.IsDateTimeColumn && !SQLcolumns.Contains("DATETIMECONVERTED"))
            {
                MsSql.execNonQuery("ALTER TABLE " + tableName + " ADD [DATETIMECONVERTED] DATETIME");
            }
        }
    }
}
