// Stand-in for the NDbfReader package, which no registry here serves: reads a dBase III file
// (as REDAS archives write them) into a DataTable, with only the members JalriVex calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace NDbfReader
{
    public class Table : IDisposable
    {
        private class Field
        {
            internal string Name;
            internal char Type;
            internal int Length;
            internal int Decimals;
        }

        private readonly List<Field> fields = new List<Field>();
        private readonly List<byte[]> records = new List<byte[]>();
        private static readonly Encoding TextEncoding = GetTextEncoding();

        private Table()
        {
        }

        /// <summary>
        /// Reads the header, the field descriptors and every record that is not marked deleted;
        /// a file that ends before its header or a record it counts is refused.
        /// </summary>
        public static Table Open(string path)
        {
            var table = new Table();
            // Unlike NDbfReader, which reads records from a stream it keeps open until disposed,
            // this reads the whole file at once and holds no file open afterwards.
            byte[] data = File.ReadAllBytes(path);
            if (data.Length < 32)
                throw new InvalidDataException($"'{path}' is not a dBase file");
            int recordCount = BitConverter.ToInt32(data, 4);
            int headerLength = BitConverter.ToInt16(data, 8);
            int recordLength = BitConverter.ToInt16(data, 10);
            if (data.Length < headerLength)
                throw new InvalidDataException($"'{path}' ends before its header");
            for (int pos = 32; pos + 32 <= data.Length && data[pos] != 0x0D; pos += 32)
            {
                int nameLength = Array.IndexOf<byte>(data, 0, pos, 11) - pos;
                table.fields.Add(new Field
                {
                    Name = Encoding.ASCII.GetString(data, pos, nameLength < 0 ? 11 : nameLength),
                    Type = char.ToUpperInvariant((char)data[pos + 11]),
                    Length = data[pos + 16],
                    Decimals = data[pos + 17]
                });
            }
            for (int i = 0; i < recordCount; i++)
            {
                int start = headerLength + i * recordLength;
                if (start < data.Length && data[start] == 0x1A)
                    break;
                if (start + recordLength > data.Length)
                    throw new InvalidDataException($"'{path}' ends before its record {i + 1} of {recordCount}");
                if (data[start] == (byte)'*')
                    continue;
                byte[] record = new byte[recordLength];
                Array.Copy(data, start, record, 0, recordLength);
                table.records.Add(record);
            }
            return table;
        }

        internal DataTable ToDataTable()
        {
            var dataTable = new DataTable();
            foreach (var field in fields)
                dataTable.Columns.Add(field.Name, ClrType(field));
            foreach (var record in records)
            {
                var row = dataTable.NewRow();
                int offset = 1;
                foreach (var field in fields)
                {
                    string text = TextEncoding.GetString(record, offset, field.Length);
                    row[field.Name] = Parse(field, text) ?? DBNull.Value;
                    offset += field.Length;
                }
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }

        private static Type ClrType(Field field)
        {
            switch (field.Type)
            {
                case 'N':
                case 'F':
                    return typeof(decimal);
                case 'D':
                    return typeof(DateTime);
                case 'L':
                    return typeof(bool);
                default:
                    return typeof(string);
            }
        }

        private static object Parse(Field field, string text)
        {
            string value = text.Trim();
            switch (field.Type)
            {
                case 'N':
                case 'F':
                    return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal number) ? number : (object)null;
                case 'D':
                    return DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : (object)null;
                case 'L':
                    if (value.Length == 0 || value == "?")
                        return null;
                    return "TtYy".IndexOf(value[0]) >= 0;
                default:
                    // A blank (space or NUL filled) text is an empty value, as in NDbfReader.
                    value = text.TrimEnd(' ', '\0');
                    return value.Length == 0 ? null : value;
            }
        }

        private static Encoding GetTextEncoding()
        {
            try
            {
                return Encoding.GetEncoding(1250);
            }
            catch (Exception)
            {
                return Encoding.GetEncoding("ISO-8859-1");
            }
        }

        public void Dispose()
        {
            records.Clear();
        }
    }

    public static class TableExtensions
    {
        public static DataTable AsDataTable(this Table table)
        {
            return table.ToDataTable();
        }
    }
}
