// Stand-in for System.Data.SqlClient's data reader (see SqlConnection.cs): reads SQLite results
// with the .NET types SqlClient gives for the same T-SQL.
using System.Collections;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.Text.RegularExpressions;

namespace System.Data.SqlClient
{
    /// <summary>
    /// A column with a declared type (a table column, also through views and subqueries) keeps
    /// System.Data.SQLite's type for it: INT is int, BIGINT long, DATETIME DateTime, BIT bool. An
    /// expression has no declared type in SQLite: there a date text is a DateTime (min/max of a
    /// DATETIME column), and an integer is an int (count(*), CAST AS INT, max of an INT column),
    /// unless the statement counted with count_big, which is bigint.
    /// </summary>
    public sealed class SqlDataReader : DbDataReader
    {
        private static readonly Regex DateTimeText = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}(\.\d{1,7})?$", RegexOptions.Compiled);
        private readonly SQLiteDataReader inner;
        private readonly bool bigintCounts;

        internal SqlDataReader(SQLiteDataReader inner, bool bigintCounts)
        {
            this.inner = inner;
            this.bigintCounts = bigintCounts;
        }

        public override object GetValue(int ordinal)
        {
            object value = inner.GetValue(ordinal);
            if (value is DBNull || inner.GetDataTypeName(ordinal) != "")
                return value;
            if (value is string text && DateTimeText.IsMatch(text))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (value is long number && !bigintCounts && number >= int.MinValue && number <= int.MaxValue)
                return (int)number;
            return value;
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override bool Read() => inner.Read();
        public override bool NextResult() => inner.NextResult();
        public override int FieldCount => inner.FieldCount;
        public override bool HasRows => inner.HasRows;
        public override bool IsClosed => inner.IsClosed;
        public override int RecordsAffected => inner.RecordsAffected;
        public override int Depth => inner.Depth;
        public override string GetName(int ordinal) => inner.GetName(ordinal);
        public override int GetOrdinal(string name) => inner.GetOrdinal(name);
        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);
        public override Type GetFieldType(int ordinal) => inner.GetFieldType(ordinal);
        public override bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);
        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal));
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
        public override char GetChar(int ordinal) => Convert.ToChar(GetValue(ordinal));
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
        public override DateTime GetDateTime(int ordinal) => Convert.ToDateTime(GetValue(ordinal));
        public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override Guid GetGuid(int ordinal) => inner.GetGuid(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override void Close() => inner.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
