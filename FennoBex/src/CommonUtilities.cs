/*
 * Extension helpers that read object and type metadata through reflection, turn loose text and
 * objects into numbers, booleans and enum values, and build server log file names. Most
 * conversions remove spaces first, and the double parsers turn both ',' and '.' into the current
 * culture's decimal separator. The two log-name helpers pair up: the search pattern from
 * GetServerLogFilesSearchPaters matches every name GetServerLogFileName builds for the same pcId.
 */
namespace FennoBex
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Globalization;

    public static class CommonUtilities
    {
        #region [ String Extensions ]

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static object GetPropertyValue(this object @object, string propertyName)
        {
            // Matches the exact, case-sensitive name among public properties; an unknown name
            // returns null instead of throwing.
            if (@object.GetType().GetProperties().Any(p => p.Name == propertyName))
            {
                var info = @object.GetType().GetProperties().First(p => p.Name == propertyName);
                if (info != null)
                {
                    return info.GetValue(@object);
                }
                return null;
            }

            return null;
        }

        public static Dictionary<string, object> GetPropertiesDefaultValue(this Type type)
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();

            foreach (PropertyInfo pi in type.GetProperties())
            {
                // Keys are attribute type names, so only a plain DefaultValueAttribute is found; a
                // subclass of it is keyed under its own name and skipped.
                Dictionary<string, object> defaultValues =
                    pi.GetCustomAttributes(typeof(DefaultValueAttribute), true).ToDictionary(a => a.GetType().Name, a => a);

                // Properties without the attribute are left out, so the result may be empty.
                if (defaultValues.ContainsKey("DefaultValueAttribute"))
                {
                    ret.Add(pi.Name, ((DefaultValueAttribute)defaultValues["DefaultValueAttribute"]).Value);
                }
            }

            return ret;
        }

        public static Dictionary<int, string> GetEnumEntries(this Type enumType)
        {
            Dictionary<int, string> ret = new Dictionary<int, string>();

            foreach (var name in Enum.GetValues(enumType))
            {
                // The unboxing cast works only for enums whose underlying type is int. Add throws
                // if two members share a numeric value.
                ret.Add((int)name, name.ToString());
            }

            return ret;
        }

        public static string GetDescription(this object value)
        {
            try
            {
                // For an enum this looks up the member field by name; an undefined or combined
                // value has no such field, so GetField gives null and the method returns an empty
                // string.
                var attributes = value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

                if (attributes != null && attributes.Any())
                {
                    return attributes.First().Description;
                }
            }
            catch { }

            return string.Empty;
        }

        public static TEnum GetEnumn<TEnum>(this object enumValue) where TEnum : struct, IConvertible
        {
            try
            {
                // Numbers and numeric text become an int first, so "2" gives
                // LicenseStatus.EmailConfirmed; a member name such as "Created" fails here and
                // falls through to Enum.Parse.
                return (TEnum)(object)Convert.ToInt32(enumValue);
            }
            catch
            {
                return (TEnum)Enum.Parse(typeof(TEnum), enumValue.ToString());
            }
        }

        public static bool tryToInteger(this string value, out int result)
        {
            // Spaces are stripped first, so "1 000" parses as 1000.
            return int.TryParse(value.Replace(" ", ""), out result);
        }

        public static double toDouble(this string value)
        {
            try
            {
                // "1 234.5" becomes "1234.5" with the culture's separator, giving 1234.5.
                // NumberStyles.AllowDecimalPoint allows no sign, so "-1.5" throws and 0.0 is
                // returned.
                string normalized = value.Replace(" ", "").Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(".",  CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                return double.Parse(normalized, NumberStyles.AllowDecimalPoint);
            }
            catch { }
            return 0.0;
        }

        public static bool tryToDouble(this string value, out double result)
        {
            string normalized = value.Replace(" ", "").Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            return double.TryParse(normalized, out result);
        }

        public static double toDouble(this object value)
        {
            try 
            {
                // Text goes through the string overload, which reads ',' and '.' alike as the
                // decimal point.
                return value is string text ? toDouble(text) : Convert.ToDouble(value);
            }
            catch 
            {
                return toDouble(value.ToString());
            }
        }

        public static bool isDouble(this object value)
        {
            if (value == null)
                return false;

            double d;
            // The prepended "1" turns ".5" into "1.5"; a leading minus gives "1-5", which does not
            // parse, so negative text returns false.
            if (tryToDouble("1" + value.ToString(), out d))
                if (d > 0.0)
                    return true;
            return false;
        }

        public static bool isPositiveInteger(this string value)
        {
            int d = 0;
            // "0" and "-3" parse but fail the d > 0 check.
            if (tryToInteger(value, out d))
                if (d > 0)
                    return true;

            return false;
        }

        public static int toInt(this object value)
        {
            return toInt(value.ToString());
        }

        public static int toInt(this string value)
        {
            // Throws on non-numeric text rather than returning a default.
            return int.Parse(value);
        }

        public static long toLong(this object value)
        {
            return toLong(value.ToString());
        }

        public static long toLong(this string value)
        {
            return long.Parse(value);
        }

        public static bool? toBoolean(this object value)
        {
            // Null maps to false, while unrecognised text maps to null.
            if (value == null) return false;

            string strVal = value.ToString().ToUpper().Trim();

            if (strVal == "TRUE" || strVal == "YES" || strVal == "ANO" || strVal == "T" || strVal == "Y")
                return true;
            else
                if (strVal == "FALSE" || strVal == "NO" || strVal == "NE" || strVal == "F" || strVal == "N")
                return false;

            return null;
        }

        public static bool toBooleanForce(this object value)
        {
            // Collapses the unrecognised (null) case to false.
            return toBoolean(value) ?? false;
        }

        public static bool HasValue(this double value)
        {
            // False for NaN and for both infinities.
            return !(double.IsNaN(value) || double.IsInfinity(value));
        }
        #endregion

        public static string GetServerLogFileName(string pcId, string clientLogFileName)
        {
            // For example, pcId "PC1" and "a.log" give "PC1_a.log".
            return string.Format("{0}_{1}", pcId, clientLogFileName);
        }

        public static string GetServerLogFilesSearchPaters(string pcId)
        {
            return string.Format("{0}_*", pcId);
        }
    }
}
