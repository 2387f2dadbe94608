/*
 * Combines a row's separate DATE and TIME columns from a DBF import into one DateTime, clamped to
 * the SQL Server date range held in Settings. The constructor checks once whether the table has
 * both columns. The two fragment properties then add an extra column and parameter to the insert
 * SQL, or nothing. For each row, getDateTimeConverted parses the date and the time separately with
 * Czech culture and adds them together. Values that cannot be parsed are logged and replaced with
 * fallbacks instead of stopping the import.
 */
using JalriVex.Cfg;
using log4net;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace JalriVex.Database
{
    /// <summary>
    /// Date and time conversions helper
    /// </summary>
    internal class RedasDbfImportDateTimeHelper
    {
        // Log4net logger instance
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set only by the constructor. When false, both SQL fragments are empty and every row gets
        /// the min setting.
        /// </summary>
        internal bool IsDateTimeColumn { get; set; }

        /// <summary>
        /// Stay empty unless both columns are found. They hold the names used to index each
        /// DataRow.
        /// </summary>
        private string dateColumn = "";
        private string timeColumn = "";

        /// <summary>
        /// Gets converted date time column name
        /// </summary>
        internal string dateTimeConvertedColumnName
        {
            get
            {
                // Without a DATE/TIME pair the fragment is empty, so the caller's column list
                // stays unchanged.
                if (IsDateTimeColumn == false)
                {
                    return "";
                }

                // The leading comma lets the caller append this directly after its existing column
                // list.
                return ",[DATETIMECONVERTED]";
            }
        }
        /// <summary>
        /// Gets converted date time parameter name
        /// </summary>
        internal string dateTimeConvertedParamName
        {
            get
            {
                if (IsDateTimeColumn == false)
                {
                    return "";
                }

                // Must be used together with dateTimeConvertedColumnName so the column and
                // parameter counts match.
                return ",@DATETIMECONVERTED";
            }
        }

        /// <summary>
        /// Gets import file name
        /// </summary>
        internal string InputFile { get; set; }

        /// <summary>
        /// Create new instance of helper class
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="inputFileName"></param>
        public RedasDbfImportDateTimeHelper(DataTable dataTable, string inputFileName)
        {
            // The match is case-sensitive and exact, so a column named "date" would not count.
            IsDateTimeColumn = dataTable.Columns.Cast<DataColumn>().Any(c => c.ColumnName.Equals("DATE")) && dataTable.Columns.Cast<DataColumn>().Any(c => c.ColumnName.Equals("TIME"));
            if (IsDateTimeColumn)
            {
                dateColumn = dataTable.Columns.Cast<DataColumn>().First(c => c.ColumnName.Equals("DATE")).ToString();
                timeColumn = dataTable.Columns.Cast<DataColumn>().First(c => c.ColumnName.Equals("TIME")).ToString();
            }

            InputFile = inputFileName;
        }

        /// <summary>
        /// Gets converted value from DATE and TIME columns as field of a table that is being imported
        /// </summary>
        internal DateTime getDateTimeConverted(DataRow row)
        {
            if (IsDateTimeColumn)
            {
                // getDate drops any time of day and getTime returns only a time of day. A TIME of
                // 14:30 therefore yields midnight of the date plus 14 hours 30 minutes.
                DateTime dt = getDate(row[dateColumn]);
                TimeSpan ts = getTime(row[timeColumn]);

                DateTime retTime = dt.Add(ts);

                // The bounds are inclusive: a value equal to either limit also logs a warning and
                // returns that limit.
                if (DateTime.Compare(retTime, Settings.MsSqlDateTimeMaxValue) >= 0)
                {
                    log.Warn(String.Format("Date value(s) ='{0}' time='{1}' in '{2}' out of valid range - the max value {3} is used", row[dateColumn], row[timeColumn], InputFile, Settings.MsSqlDateTimeMaxValue));
                    return Settings.MsSqlDateTimeMaxValue;
                }
                if (DateTime.Compare(retTime, Settings.MsSqlDateTimeMinValue) <= 0)
                {
                    log.Warn(String.Format("Date value(s) ='{0}' time='{1}' in '{2}' out of valid range - the min value {3} is used", row[dateColumn], row[timeColumn], InputFile, Settings.MsSqlDateTimeMinValue));
                    return Settings.MsSqlDateTimeMinValue;
                }

                return retTime;
            }
            else
            {
                // Returned without logging, because there is nothing to convert for this table.
                return Settings.MsSqlDateTimeMinValue;
            }
        }

        /// <summary>
        /// Gets TimeSpan object by given string
        /// </summary>
        /// <param name="timeValue">Input string</param>
        private TimeSpan getTime(object timeValue)
        {
            DateTime convertedTime;

            // Only the first N characters are parsed, where N is the format string's length, so
            // trailing characters are ignored. NoCurrentDateDefault gives an unset date part
            // instead of today, which doesn't matter since only TimeOfDay is used.
            if
            (
                DateTime.TryParseExact(((string)timeValue).Substring(0, Settings.ReadTimeFormat1.Length), Settings.ReadTimeFormat1, CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.NoCurrentDateDefault, out convertedTime)
            )
            {
                return convertedTime.TimeOfDay;
            }

            // The second format is tried only when the first fails.
            if
            (
                DateTime.TryParseExact(((string)timeValue).Substring(0, Settings.ReadTimeFormat2.Length), Settings.ReadTimeFormat2, CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.NoCurrentDateDefault, out convertedTime)
            )
            {
                return convertedTime.TimeOfDay;
            }

            log.Error(String.Format("Value '{0}' can not be converted to time !", timeValue));
            // An unparseable time becomes zero, so the row keeps just the midnight of its date.
            return new TimeSpan();
        }

        /// <summary>
        /// Gets DateTime object by given string
        /// </summary>
        /// <param name="dateValue">Input string</param>
        private DateTime getDate(object dateValue)
        {
            // The date column may already arrive as a DateTime. In that case only its date part is
            // kept.
            if (dateValue.GetType() == typeof(DateTime))
            {
                return ((DateTime)dateValue).Date;
            }
            DateTime convertedDate;

            // AllowTrailingWhite accepts padded values. As with time, only the prefix of the
            // format's length is parsed.
            if ( DateTime.TryParseExact(((string)dateValue).Substring(0, Settings.ReadDateFormat1.Length), Settings.ReadDateFormat1, CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.AllowTrailingWhite, out convertedDate))
            {
                return convertedDate.Date;
            }
            if (DateTime.TryParseExact(((string)dateValue).Substring(0, Settings.ReadDateFormat2.Length), Settings.ReadDateFormat2, CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.AllowTrailingWhite, out convertedDate))
            {
                return convertedDate.Date;
            }

            log.Error(String.Format("Value '{0}' can not be converted to date !", dateValue));
            // An unparseable date falls back to the min setting's date. The range check in
            // getDateTimeConverted then compares that fallback plus the time.
            return Settings.MsSqlDateTimeMinValue.Date;
        }

    }
}
