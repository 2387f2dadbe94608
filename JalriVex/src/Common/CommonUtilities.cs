/*
 * Shared helper extensions for the UI, formatting and startup code. They run delegates on a
 * control's owning thread and round and format numbers, dates and currency using the scale,
 * formats and culture held in Cfg.Settings and Cfg.CfgCache. They also convert between hex strings
 * and colors, map Phase and PhaseBit values by member name, and open folders in the platform's
 * file browser. The date and color helpers log failures and return an empty string or gray instead
 * of throwing. markExecution writes the machine stamp, version and last-use date into the
 * parameter cache.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using log4net;
using System.IO;
using System.Drawing;
using FennoBex;

using static JalriVex.Cfg.Settings;
using System.Security.Principal;
using System.Management;

namespace JalriVex.Common
{
    /// <summary>
    /// Wraps a value for list display; ToString forwards to the value, so a null Value throws when
    /// the entry is shown.
    /// </summary>
    public class DisplayEntry<T>
    {
        public T Value { get; set; }
        public DisplayEntry(T value)
        {
            this.Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public static class Utilities
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// From a worker thread, Control.Invoke blocks until the UI thread has run the action; on
        /// the UI thread the action runs directly. Either way it has finished when the call
        /// returns.
        /// </summary>
        internal static void InvokeIfRequired(this Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Does the same for any ISynchronizeInvoke; the empty argument array matches
        /// MethodInvoker, which takes no parameters.
        /// </summary>
        internal static void InvokeIfRequired(this ISynchronizeInvoke obj,
                                 MethodInvoker action)
        {
            if (obj.InvokeRequired)
            {
                obj.Invoke(action, new object[0]);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// With no decimalPlaces, the configured display scale is used. Math.Round rounds halves to
        /// even, so 2.5 with 0 places gives 2.
        /// </summary>
        internal static double getRounded(this double value, int? decimalPlaces = null)
        {
            return Math.Round(value, decimalPlaces ?? Cfg.Settings.NumericDisplayScale);
        }

        internal static double getRounded(this float value, string info = null)
        {
            double rounded = Math.Round(value, Cfg.Settings.NumericDisplayScale);
            // Logs only when detailed logging is on, info is given, and rounding one digit finer
            // gives a different result, meaning a nonzero digit was cut. For example, with scale
            // 2, 1.234 becomes 1.23 against 1.234 and is logged; 1.2 is not logged.
            if (Cfg.Settings.IsDetailedLogging && !string.IsNullOrEmpty(info)
                && rounded != Math.Round(value, Cfg.Settings.NumericDisplayScale + 1))
            {
                log.Info($"Value {value} {info} rounded to {rounded}");
            }

            return rounded;
        }

        internal static string ToDateString(this DateTime date, string formatString = null)
        {
            try
            {
                // Uses the given format or the configured default in the cached culture; a bad
                // format string is logged and yields an empty string.
                return date.ToString(formatString ?? Cfg.Settings.DisplayDateFormat, Cfg.CfgCache.getCultureInfo());
            }
            catch (Exception x)
            {
                log.Error(x);
            }
            return "";
        }

        internal static string ToDateStringShort(this DateTime date)
        {
            try
            {
                // Takes the short date pattern from the same cached culture that supplies the
                // format provider.
                return date.ToString(Cfg.CfgCache.getCultureInfo().DateTimeFormat.ShortDatePattern, Cfg.CfgCache.getCultureInfo());
            }
            catch (Exception x)
            {
                log.Error(x);
            }
            return "";
        }

        internal static void openFolder(this string folderName)
        {
            if (Directory.Exists(folderName))
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                // A folder path started through the shell opens in Explorer; elsewhere xdg-open
                // opens it. A missing folder is silently ignored.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    startInfo.FileName = folderName;
                else
                {
                    startInfo.FileName = "xdg-open";
                    startInfo.Arguments = "\"" + folderName + "\"";
                }
                process.StartInfo = startInfo;
                process.Start();
                // Dispose frees only this Process object's resources; the launched browser keeps
                // running.
                process.Dispose();
            }

        }
        internal static string toCultureString(this double value)
        {
            return value.ToString(Cfg.Settings.DisplayNumberFormat, Cfg.CfgCache.getCultureInfo());
        }
        internal static string toCurrencyString(this double value, bool emptyForZero = true)
        {
            // By default zero gives an empty string. Otherwise the value is rounded to the display
            // scale, formatted with the culture and number format, then a space and the cached
            // currency are appended.
            if (emptyForZero && value == 0d) return string.Empty;

            return value.getRounded().toCultureString() + " " + Cfg.CfgCache.Currency;
        }

        internal static Color toRGBcolor(this string value, string klic = null)
        {
            // Gray is returned for null or empty input and whenever hex parsing throws.
            Color retColor = Color.Gray;

            if (!CommonUtilities.IsNullOrEmpty(value))
            {
                try
                {
                    retColor = ColorsHelper.getColorFromHEXstring(value);
                }
                catch
                {
                    log.Error($"Invalid values of color '{value}'");
                }

            }
            return retColor;
        }

        internal static Color getColorOfParameter(this string klic)
        {
            // Reads the stored parameter string for the key and parses it as a hex color.
            return Cfg.CfgCache.GetParameter(klic).toRGBcolor(klic);
        }

        internal static string toRGBString(this Color value)
        {
            return ColorsHelper.getHexStringFromColor(value);
        }

        internal static Enums.PhaseBit getPhasesBits(this Enums.Phase phase)
        {
            // Converts by member name, so a Phase maps to the PhaseBit whose member has the same
            // name.
            return phase.ToString().GetEnumn<Enums.PhaseBit>();
        }

        internal static Enums.Phase getPhase(this Enums.PhaseBit phaseBit)
        {
            return phaseBit.ToString().GetEnumn<Enums.Phase>();
        }


        internal static void markExecution()
        {
            log.Info("PcId " + SystemInfo.ComputerStamp + " : " + SystemInfo.sysInfoAll);

            // The date is stored through ToDateString, so it follows the configured display format
            // and culture.
            Cfg.CfgCache.SetParameter(keyAppVerDbLastUsed, AssemblyFileVersion);
            Cfg.CfgCache.SetParameter(keyDateLastUsed, DateTime.Now.ToDateString());
            Cfg.CfgCache.SetParameter(Cfg.Settings.PcId, SystemInfo.ComputerStamp);
        }

        public static void FlushLog4NetBuffers()
        {
            var appenders = log4net.LogManager.GetRepository().GetAppenders();
            foreach (var appender in appenders)
            {
                // Only appenders derived from BufferingAppenderSkeleton hold pending events; the
                // others are skipped.
                var bufferingAppender = appender as log4net.Appender.BufferingAppenderSkeleton;
                if (!(bufferingAppender is null))
                {
                    bufferingAppender.Flush();
                }
            }
        }

    }
}
