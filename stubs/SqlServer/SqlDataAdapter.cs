// Stand-in for System.Data.SqlClient's data adapter (see SqlConnection.cs): fills a DataTable
// from an SqlDataReader.
using System.Collections.Generic;
using System.Linq;

namespace System.Data.SqlClient
{
    public sealed class SqlDataAdapter
    {
        private readonly SqlCommand selectCommand;

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataTable dataTable) => Fill(0, 0, dataTable);

        /// <summary>
        /// Runs the whole query, skips startRecord records and adds at most maxRecords (0: all);
        /// returns the rows added. A column the table lacks is added with the type of its values
        /// (SQLite types values, not expressions: whole and fractional numbers in one column make it
        /// double), or the reader's type when no value is there.
        /// </summary>
        public int Fill(int startRecord, int maxRecords, DataTable dataTable)
        {
            var rows = new List<object[]>();
            using (SqlDataReader reader = selectCommand.ExecuteReader())
            {
                for (int record = 0; reader.Read() && (maxRecords == 0 || rows.Count < maxRecords); record++)
                {
                    if (record < startRecord)
                        continue;
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    rows.Add(values);
                }

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (dataTable.Columns.Contains(reader.GetName(i)))
                        continue;
                    Type[] types = rows.Select(r => r[i]).Where(v => !(v is DBNull)).Select(v => v.GetType()).Distinct().ToArray();
                    Type type = types.Length == 0 ? reader.GetFieldType(i)
                        : types.Length == 1 ? types[0]
                        : types.All(t => t == typeof(int) || t == typeof(long) || t == typeof(double)) ? (types.Contains(typeof(double)) ? typeof(double) : typeof(long))
                        : typeof(object);
                    dataTable.Columns.Add(reader.GetName(i), type);
                }
            }

            dataTable.BeginLoadData();
            foreach (object[] row in rows)
                dataTable.Rows.Add(row);
            dataTable.EndLoadData();
            return rows.Count;
        }
    }
}
