/*
 * Keeps the program's configuration in one static class. Configuration comes from two sources. The
 * get* methods build fresh lists of ConfigRow defaults (key, default value, description), with
 * keys grouped by prefix for alarm, application, commodity, graph and phase colours, plus
 * application settings. The properties reread the "ApplicationSettings" section of the
 * application's config file through appConfigGet on every access and convert the text with
 * CommonUtilities helpers. Several defaults in getSettingsApplication and getColorsGraph are taken
 * from those config-file properties, so they change with the config file. The class also reports
 * assembly version data, log4net file paths, design mode and whether another process with the same
 * name is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using FennoBex;

using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;

using JalriVex.Enums;
using JalriVex.Common;
using JalriVex.Database.Rows;

namespace JalriVex.Cfg
{
    /// <summary>
    /// Every member is static, so callers use the class name directly and all code shares the same
    /// values.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Starts false and changes only through its setter; nothing in this class assigns it or
        /// compares AdminModusPassword with anything.
        /// </summary>
        internal static bool IsAdminModus { get; set; } = false;

        /// <summary>
        /// Prepended to AlarmEvent member names in getColorsAlarmEvent, so AlarmEvent.Create gives
        /// the key "ALARMEVENT_Create".
        /// </summary>
        internal static readonly string ColorsAlarmsPrefix = "ALARMEVENT_";
        /// <summary>
        /// Twelve alarms are grouped here. The field is readonly, but the List itself can still be
        /// changed by any code that can reach it.
        /// </summary>
        internal static readonly List<Alarm> AlarmCritical = new List<Alarm>
        {
            Alarm.VeryHighTdb,
            Alarm.ExtremlyDryClimate,
            Alarm.FanFailure1,
            Alarm.FanFailure2,
            Alarm.FanFailure3,
            Alarm.FanFailure4,
            Alarm.ConverterFailure,
            Alarm.DoorOpen,
            Alarm.ModbusAI,
            Alarm.ModbusFc,
            Alarm.ModbusPump,
            Alarm.ModbusUltraheat
        };
        /// <summary>
        /// Unlike the other colour keys, this key has no prefix; its default row is added by
        /// getColorsAlarmEvent.
        /// </summary>
        internal static readonly string CriticalAlarmBackColor = @"CriticalAlarmBackColor";
        /// <summary>
        /// Static readonly fields are initialised in textual order, so this prefix must stay above
        /// the keys built from it. If it were moved below them, the concatenations would see null
        /// and yield bare names such as "BackColorYes".
        /// </summary>
        internal static readonly string ColorsApplicationPrefix = "APPCOLOR_";
        internal static readonly string BackColorYes = ColorsApplicationPrefix + @"BackColorYes";
        internal static readonly string BackColorNo = ColorsApplicationPrefix + @"BackColorNo";
        internal static readonly string ForeColorExcluded = ColorsApplicationPrefix + @"ForeColorExcluded";
        internal static readonly string BackColorUserAttributes = ColorsApplicationPrefix + @"BackColorUserAttributes";


        /// <summary>
        /// log4net logger named after this class; appConfigGet writes caught exceptions to it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal static readonly string SettingsApplicationPrefix = "";
        /// <summary>
        /// Keys of the rows built by getSettingsApplication. Renaming one changes the key under
        /// which that value is stored and looked up.
        /// </summary>
        internal static readonly string keyAppVerDbCreate = "AppVerDbCreate";
        internal static readonly string keyAppVerEnumsCreate = "AppVerEnumsCreate";
        internal static readonly string keyAppVerDbLastUsed = "AppVerDbLastUsed";
        internal static readonly string keyDateLastUsed = "DateLastUsed";
        internal static readonly string keyDateDbCreate = "DateDbCreate";
        internal static readonly string keyMoistenToWater = "MoistenToWater";
        internal static readonly string keyRepositoryFolder = "RepositoryFolder";
        internal static readonly string keyLanguage = "Language";
        internal static readonly string keyCulture = "Culture";
        internal static readonly string keyElektroUnit = "ElektroUnit";
        internal static readonly string keyHeatUnit = "HeatUnit";
        internal static readonly string keyWaterUnit = "WaterUnit";
        internal static readonly string keyCurrency = "Currency";
        internal static readonly string keyNoAutoCheckRep = "NoAutoCheckRep";
        internal static readonly string keyNumericInternalPrecision = "NumericInternalPrecision";
        internal static readonly string keyNumericInternalScale = "NumericInternalScale";
        internal static readonly string keyNumericDisplayScale = "NumericDisplayScale";
        internal static readonly string keyComputerStampDbCreate = "ComputerStampDbCreate";
        internal static readonly string keyComputerStampLastUsed = "ComputerStampLastUsed";
        internal static readonly string keyShowGraphLegend = "ShowGraphLegend";
        internal static readonly string keyGraphBackgroundColor = "GraphBackgroundColor";
        internal static readonly string keyGraphColorHeatreatment = "GraphColorHeatreatment";
        internal static readonly string keyGraphOpacityHeatreatment = "GraphOpacityHeatreatment";
        internal static readonly string keyCommodityValuesAsMoney = "CommodityValuesAsMoney";

        /// <summary>
        /// ParseExact with the invariant culture requires the literal to match the pattern exactly,
        /// comma before the milliseconds included. A mismatch would throw while the class
        /// initialises, at the first use of any member. The minimum value is the default for the
        /// two date rows in getSettingsApplication.
        /// </summary>
        internal static readonly DateTime MsSqlDateTimeMinValue = DateTime.ParseExact("1753-01-01 12:00:00,000", "yyyy-MM-dd HH:mm:ss,fff", CultureInfo.InvariantCulture);
        internal static readonly DateTime MsSqlDateTimeMaxValue = DateTime.ParseExact("9999-12-31 11:59:59,000", "yyyy-MM-dd HH:mm:ss,fff", CultureInfo.InvariantCulture);

        /// <summary>
        /// Fixed text identifiers for the three repository operations, kept as compile-time
        /// constants.
        /// </summary>
        internal const string SCAN_REPOSITORY = "ScanRepository";
        internal const string COMP_REPOSITORY = "CompareRepository";
        internal const string SYNC_REPOSITORY = "SyncRepository";

        internal const string DATETIMECONVERTED = "DATETIMECONVERTED";

        internal const int MaxCountFolderDemoVersion = 20;

        /// <summary>
        /// Key prefixes for getColorsCommodity, getColorsGraph and getColorsPhase, in the same way
        /// as the alarm and application prefixes.
        /// </summary>
        internal static readonly string ColorsCommodityPrefix = "COMMODITY_";
        internal static readonly string ColorsGraphPrefix = "GRAPH_";
        internal static readonly string ColorsPhasePrefix = "PHASE_";

        /// <summary>
        /// Keys for user contact details; none of the default lists in this class contain them.
        /// </summary>
        internal static readonly string keyName = "Name";
        internal static readonly string keyCompany = "Company";
        internal static readonly string keyEmail = "Email";
        internal static readonly string keyPhone = "Phone";

        /// <summary>
        /// These six values are joined in a fixed order by licEntries; changing any of them changes
        /// what that list contains.
        /// </summary>
        internal static readonly string PcId = "PNZCFWNWPLTBGN94BBWKA81A722E248C791F4";
        internal static readonly string licRequested = "LicenseRequested";
        internal static readonly string licLastCheckDate = "OMDSRAEPO4THDCK15VD0UVUV8AN8ANU439M4G";
        internal static readonly string licLastCheckResult = "0FZOWOEEMS5HVV5CPYR6TGPKN0GZCESNBAION";
        internal static readonly string licStatus = "6BHZQQCKUENLZJ4NMPLC1RCXYUD7SMQTD2WIC";
        internal static readonly string licGranted = "IN6SO8NVFN0GBT3MBVIJDK1R8MIB6ZZICBZVR";

        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. Keys are the prefix
        /// plus the AlarmEvent member name, descriptions come from CommonUtilities.GetDescription,
        /// and values are six-digit hex colours. The last row uses the unprefixed critical-alarm
        /// key.
        /// </summary>
        internal static List<ConfigRow> getColorsAlarmEvent()
        {
            return new List<ConfigRow>
            {
                new ConfigRow($"{ColorsAlarmsPrefix}{AlarmEvent.Create}", "FF0000", CommonUtilities.GetDescription(AlarmEvent.Create)),
                new ConfigRow($"{ColorsAlarmsPrefix}{AlarmEvent.Extiction}", "000000", CommonUtilities.GetDescription(AlarmEvent.Extiction)),
                new ConfigRow($"{ColorsAlarmsPrefix}{AlarmEvent.ManualConfirm}", "009000", CommonUtilities.GetDescription(AlarmEvent.ManualConfirm)),
                new ConfigRow(CriticalAlarmBackColor, "FCCACA", "Barva pozadí pro kritické alarmy"),
            };
        }

        /// <summary>
        /// Returns a fresh list of the four application colour defaults, each keyed by a prefixed
        /// field declared above.
        /// </summary>
        internal static List<ConfigRow> getColorsApplication()
        {
            return new List<ConfigRow>
            {
                new ConfigRow(BackColorYes, "C8FFC8", "Barva pozadí pro binární hodnoty ANO"),
                new ConfigRow(BackColorNo, "FFC8C8", "Barva pozadí pro binární hodnoty NE"),
                new ConfigRow(ForeColorExcluded, "649664", "Barva písma pro vyškrnuté procesy"),
                new ConfigRow(BackColorUserAttributes, "FFFFE1", "Barva pozadí pro uživatelské údaje k procesům"),
            };
        }

        /// <summary>
        /// Turns the raw DetailedLogging text into a bool with toBooleanForce; the config file is
        /// reread on each access.
        /// </summary>
        internal static bool IsDetailedLogging
        {
            get
            {
                return CommonUtilities.toBooleanForce(DetailedLogging);
            }
        }

        /// <summary>
        /// Builds the default rows for the stored application settings. Version and computer-stamp
        /// rows start empty. The date rows hold MsSqlDateTimeMinValue formatted by
        /// Utilities.ToDateString. The language, culture, unit, currency, MoistenToWater and
        /// numeric precision defaults are read from the config file at call time, so two calls can
        /// differ if the file changes. The version descriptions also read the product name from the
        /// assembly file on every call.
        /// </summary>
        internal static List<ConfigRow> getSettingsApplication()
        {
            return new List<ConfigRow>
            {
                new ConfigRow(keyAppVerDbCreate, string.Empty, "Verze " + AssemblyProductName + ", která vytvořila MS-SQL databázi"),
                new ConfigRow(keyAppVerEnumsCreate, string.Empty, "Verze " + AssemblyProductName + ", která vytvořila tabulky ENUM_*"),
                new ConfigRow(keyAppVerDbLastUsed, string.Empty, "Verze " + AssemblyProductName + ", která databázi naposled použila"),
                new ConfigRow(keyDateDbCreate, Utilities.ToDateString(MsSqlDateTimeMinValue), "Datum vytvoření databáze"),
                new ConfigRow(keyDateLastUsed, Utilities.ToDateString(MsSqlDateTimeMinValue), "Datum posledního použití databáze"),
                new ConfigRow(keyMoistenToWater, MoistenToWater.ToString(), "Koeficiet pro určení spotřeby vody z údaje MOISTEN"),
                new ConfigRow(keyRepositoryFolder, "", "Adresář s archivy REDAS"),
                new ConfigRow(keyLanguage, DefaultLanguage, "Jazyk"),
                new ConfigRow(keyCulture, DefaultCultureInfo, "Zkratka lokalizace pro formátování číselných a datumových údajů"),
                new ConfigRow(keyElektroUnit, ElektroUnit, "Jednotka elektřiny"),
                new ConfigRow(keyHeatUnit, HeatUnit, "Jednotka tepla"),
                new ConfigRow(keyWaterUnit, WaterUnit, "Jednotka vody"),
                new ConfigRow(keyCurrency, Currency, "Peněžní měna"),
                new ConfigRow(keyNoAutoCheckRep, "false", "Automaticky NEkontrolovat a NEpřidat nová sušení při startu programu"),
                new ConfigRow(keyNumericInternalPrecision, NumericInternalPrecision.ToString(), "Přesnost ukládání číselných hodnot (celkový počet číslic)"),
                new ConfigRow(keyNumericInternalScale, NumericInternalScale.ToString(), "Přesnost ukládání číselných hodnot (počet desetinných číslic)"),
                new ConfigRow(keyNumericDisplayScale, NumericDisplayScale.ToString(), "Přesnost zobrazování číselných hodnot (počet desetinných číslic)"),
                new ConfigRow(keyComputerStampDbCreate, "", "Identifikátor počítače PcId, na kterém byla vytvořena MS-SQL databáze"),
                new ConfigRow(keyComputerStampLastUsed, "", "Identifikátor počítače, na kterém byla databáze naposled použita"),
                new ConfigRow(keyShowGraphLegend, "false", "Zobrazit legendu grafu"),
                new ConfigRow(keyGraphBackgroundColor, "FEFEFE", "Barva pozadí grafu"),
                new ConfigRow(keyGraphColorHeatreatment, "408888", "Barva pozadí pro zvýraznění heat-treatment procesu"),
                new ConfigRow(keyGraphOpacityHeatreatment, "25", "Průhlednost barvy heat-treatment procesu"),
                new ConfigRow(keyCommodityValuesAsMoney, "false", "Vyčíslovat komodity ve finančních jednotkách"),
            };
        }

        /// <summary>
        /// Keys are the commodity prefix plus the Commodity member name, e.g. "COMMODITY_Water"; a
        /// new list is built each call.
        /// </summary>
        internal static List<ConfigRow> getColorsCommodity()
        {
            return new List<ConfigRow>
            {
                new ConfigRow($"{ColorsCommodityPrefix}{Commodity.Elektricity}", "D7D7D7", "Barva pozadí pro údaje o elektřině"),
                new ConfigRow($"{ColorsCommodityPrefix}{Commodity.Water}", "B5D9EA", "Barva pozadí pro údaje o vodě"),
                new ConfigRow($"{ColorsCommodityPrefix}{Commodity.Heat}", "E9C0DE", "Barva pozadí pro údaje o teple"),
            };
        }

        /// <summary>
        /// Each value has the form "flag|colour". A first part of "true" marks the fixed series
        /// below; series added by the loop start with "false". Descriptions are the
        /// RowProcess.PropertiesDescription text followed by the column name in brackets.
        /// </summary>
        internal static List<ConfigRow> getColorsGraph()
        {
            List<ConfigRow> tmpConfigRow = new List<ConfigRow>();
            // pro prvky existující v RowProcess.Properties
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"DG_ACT", "true|FFC515", RowProcess.PropertiesDescription[@"DG_ACT"] + @" [" + @"DG_ACT" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"DG_SET", "true|FFC20D", RowProcess.PropertiesDescription[@"DG_SET"] + @" [" + @"DG_SET" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"ELAPSED", "true|73D676", RowProcess.PropertiesDescription[@"ELAPSED"] + @" [" + @"ELAPSED" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"HEATING", "true|800040", RowProcess.PropertiesDescription[@"HEATING"] + @" [" + @"HEATING" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"ITEM49", "true|844C5B", RowProcess.PropertiesDescription[@"ITEM49"] + @" [" + @"ITEM49" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"ITEM50", "true|AD6298", RowProcess.PropertiesDescription[@"ITEM50"] + @" [" + @"ITEM50" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MC1", "true|0080FF", RowProcess.PropertiesDescription[@"MC1"] + @" [" + @"MC1" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MC2", "true|0080C0", RowProcess.PropertiesDescription[@"MC2"] + @" [" + @"MC2" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MC3", "true|408080", RowProcess.PropertiesDescription[@"MC3"] + @" [" + @"MC3" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MC4", "true|008040", RowProcess.PropertiesDescription[@"MC4"] + @" [" + @"MC4" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MC5", "true|008080", RowProcess.PropertiesDescription[@"MC5"] + @" [" + @"MC5" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MC6", "true|808000", RowProcess.PropertiesDescription[@"MC6"] + @" [" + @"MC6" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MC7", "true|808080", RowProcess.PropertiesDescription[@"MC7"] + @" [" + @"MC7" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MC8", "true|004040", RowProcess.PropertiesDescription[@"MC8"] + @" [" + @"MC8" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"MOISTEN", "true|016A1C", RowProcess.PropertiesDescription[@"MOISTEN"] + @" [" + @"MOISTEN" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"PHASE", "true|96A6B9", RowProcess.PropertiesDescription[@"PHASE"] + @" [" + @"PHASE" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"PS1", "true|09AA00", RowProcess.PropertiesDescription[@"PS1"] + @" [" + @"PS1" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"PS2", "true|026600", RowProcess.PropertiesDescription[@"PS2"] + @" [" + @"PS2" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"PS_ACT", "true|00D90B", RowProcess.PropertiesDescription[@"PS_ACT"] + @" [" + @"PS_ACT" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"PS_SET", "true|00FF00", RowProcess.PropertiesDescription[@"PS_SET"] + @" [" + @"PS_SET" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"REVERS", "true|991653", RowProcess.PropertiesDescription[@"REVERS"] + @" [" + @"REVERS" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"REVOLV1", "true|A488C4", RowProcess.PropertiesDescription[@"REVOLV1"] + @" [" + @"REVOLV1" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"REVOLV2", "true|928B44", RowProcess.PropertiesDescription[@"REVOLV2"] + @" [" + @"REVOLV2" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"TDB1", "true|FF0080", RowProcess.PropertiesDescription[@"TDB1"] + @" [" + @"TDB1" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"TDB2", "true|800080", RowProcess.PropertiesDescription[@"TDB2"] + @" [" + @"TDB2" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"TDB_ACT", "true|D90000", RowProcess.PropertiesDescription[@"TDB_ACT"] + @" [" + @"TDB_ACT" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"TDB_SET", "true|FF0404", RowProcess.PropertiesDescription[@"TDB_SET"] + @" [" + @"TDB_SET" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"TWB1", "true|08B2DD", RowProcess.PropertiesDescription[@"TWB1"] + @" [" + @"TWB1" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"TWB2", "true|08B2DD", RowProcess.PropertiesDescription[@"TWB2"] + @" [" + @"TWB2" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"UNI1", "true|FF8080", RowProcess.PropertiesDescription[@"UNI1"] + @" [" + @"UNI1" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"UNI2", "true|FF8040", RowProcess.PropertiesDescription[@"UNI2"] + @" [" + @"UNI2" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"UNI3", "true|FF80C0", RowProcess.PropertiesDescription[@"UNI3"] + @" [" + @"UNI3" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"UNI4", "true|FF84F0", RowProcess.PropertiesDescription[@"UNI4"] + @" [" + @"UNI4" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"UNI5", "true|FF8480", RowProcess.PropertiesDescription[@"UNI5"] + @" [" + @"UNI5" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"UNI6", "true|FF8440", RowProcess.PropertiesDescription[@"UNI6"] + @" [" + @"UNI6" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"UNI7", "true|FF84C0", RowProcess.PropertiesDescription[@"UNI7"] + @" [" + @"UNI7" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"UNI8", "true|FF84F0", RowProcess.PropertiesDescription[@"UNI8"] + @" [" + @"UNI8" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"VENTIL", "true|00FFFF", RowProcess.PropertiesDescription[@"VENTIL"] + @" [" + @"VENTIL" + @"]"));
            tmpConfigRow.Add(new ConfigRow(ColorsGraphPrefix + @"WPD", "true|0000FF", RowProcess.PropertiesDescription[@"WPD"] + @" [" + @"WPD" + @"]"));
            // pro prvky, které nemusí existovat v RowProcess.Properties
            foreach (string columnName in RowProcess.PropertiesDescription.Keys)
            {
                // A column gets an extra entry only when two conditions hold: no entry already has
                // its key, which skips the fixed series above, and GraphLines, already
                // upper-cased, contains the column name exactly as the dictionary spells it. For
                // example, with GraphLines "tdb3" and a dictionary key "TDB3", the loop adds
                // "GRAPH_TDB3" with "false|" plus a random colour. Because the colour is random,
                // that default differs from call to call.
                string columnSettingsKey = ColorsGraphPrefix + columnName.ToUpper();
                if (!tmpConfigRow.Any(r => r.Klic == columnSettingsKey) &&
                    GraphLines.Any(l => l.ToUpper() == columnName))
                {
                    tmpConfigRow.Add(new ConfigRow(columnSettingsKey,
                        @"false|" + ColorsHelper.getRandomColor().toRGBString(),
                        RowProcess.PropertiesDescription[columnName] + @" [" + columnName + @"]"));
                }
            }
            // The fixed entries come first in the list, in the order added, followed by the
            // matched columns in the dictionary's key order.
            return tmpConfigRow;
        }

        /// <summary>
        /// Keyed by the phase prefix plus the Phase member name. Several phases share a colour:
        /// heating-type phases FFB4B4, steaming/heat-treatment/drying FAC896, and
        /// equalizing/conditioning/cooling B4B4FF.
        /// </summary>
        internal static List<ConfigRow> getColorsPhase()
        {
            return new List<ConfigRow>
            {
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Stop}", "FF9999", CommonUtilities.GetDescription(Phase.Stop)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Defrosting}", "FFB4B4", CommonUtilities.GetDescription(Phase.Defrosting)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Heating}", "FFB4B4", CommonUtilities.GetDescription(Phase.Heating)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Heating2}", "FFB4B4", CommonUtilities.GetDescription(Phase.Heating2)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Steaming}", "FAC896", CommonUtilities.GetDescription(Phase.Steaming)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.HeatTreament}", "FAC896", CommonUtilities.GetDescription(Phase.HeatTreament)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Drying}", "FAC896", CommonUtilities.GetDescription(Phase.Drying)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Equalizing}", "B4B4FF", CommonUtilities.GetDescription(Phase.Equalizing)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Conditioning}", "B4B4FF", CommonUtilities.GetDescription(Phase.Conditioning)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Cooling}", "B4B4FF", CommonUtilities.GetDescription(Phase.Cooling)),
                new ConfigRow($"{ColorsPhasePrefix}{Phase.Special}", "99FF99", CommonUtilities.GetDescription(Phase.Special)),
            };
        }

        // --- nastavení, která jsou uložena v XML souboru: ExecutionFile.exe.config
        internal static string AdminModusPassword
        {
            get
            {
                // A missing key yields the empty default, not null, as long as the section itself
                // can be read.
                return appConfigGet("AdminModusPassword", "");
            }
        }

        internal static string SupervisorPassword
        {
            get
            {
                // A setting of App.config; without it the built-in default stays.
                return appConfigGet("SupervisorPassword", "Supervisor");
            }
        }

        /// <summary>
        /// The raw text is returned unchanged; IsDetailedLogging is the form that is interpreted as
        /// a bool.
        /// </summary>
        internal static string DetailedLogging
        {
            get
            {
                return appConfigGet("DetailedLogging", "");
            }
        }

        /// <summary>
        /// The assembly that contains this class; the Assembly* properties read version data from
        /// its file on disk.
        /// </summary>
        private static Assembly assembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// The roaming application-data path plus a fixed subfolder with a trailing backslash, so
        /// callers can append a file name directly. The field is not readonly and can be
        /// reassigned.
        /// </summary>
        internal static string ApplicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Katres\";

        internal static string ReadDateFormat1
        {
            get
            {
                // The four Read*Format settings are combined in pairs by ReadDateTimeFormat1 and
                // ReadDateTimeFormat2.
                return appConfigGet("ReadDateFormat1", "");
            }
        }

        internal static string ReadTimeFormat1
        {
            get
            {
                return appConfigGet("ReadTimeFormat1", "");
            }
        }

        internal static string ReadDateFormat2
        {
            get
            {
                return appConfigGet("ReadDateFormat2", "");
            }
        }

        internal static string ReadTimeFormat2
        {
            get
            {
                return appConfigGet("ReadTimeFormat2", "");
            }
        }

        internal static string DisplayNumberFormat
        {
            get
            {
                return appConfigGet("DisplayNumberFormat", "");
            }
        }

        internal static string DisplayDateFormat
        {
            get
            {
                return appConfigGet("DisplayDateFormat", "");
            }
        }

        internal static string DisplayDateFormatShort
        {
            get
            {
                return appConfigGet("DisplayDateFormatShort", "");
            }
        }

        internal static string CSVdelimiter
        {
            get
            {
                return appConfigGet("CSVdelimiter", "");
            }
        }

        internal static bool ExportSummary
        {
            get
            {
                // Any text that toBooleanForce does not read as true, including a missing key,
                // gives false here.
                return CommonUtilities.toBooleanForce(appConfigGet("ExportSummary", ""));
            }
        }

        internal static string DatabaseConnectionStringPattern
        {
            get
            {
                return appConfigGet("DatabaseConnectionStringPattern", "");
            }
        }

        internal static string[] Languages
        {
            get
            {
                // The value is upper-cased and then split on commas without trimming, so "cz, en"
                // gives "CZ" and " EN". An empty or missing value gives a one-element array
                // holding an empty string.
                return appConfigGet("Languages", "").ToUpper().Split(',');
            }
        }

        internal static int Categories
        {
            get
            {
                // Converted with CommonUtilities.toInt; the result for empty or non-numeric text
                // depends on that helper.
                return CommonUtilities.toInt(appConfigGet("Categories", ""));
            }
        }

        internal static string DefaultLanguage
        {
            get
            {
                // Upper-cased like Languages, so a default of "cz" can match the entry "CZ" in
                // that array.
                return appConfigGet("DefaultLanguage", "").ToUpper();
            }
        }

        internal static string ElektroUnit
        {
            get
            {
                return appConfigGet("ElektroUnit", "");
            }
        }

        internal static string HeatUnit
        {
            get
            {
                return appConfigGet("HeatUnit", "");
            }
        }

        internal static string WaterUnit
        {
            get
            {
                return appConfigGet("WaterUnit", "");
            }
        }

        internal static double ElektroPrice
        {
            get
            {
                return CommonUtilities.toDouble(appConfigGet("ElektroPrice", ""));
            }
        }

        internal static double HeatPrice
        {
            get
            {
                return CommonUtilities.toDouble(appConfigGet("HeatPrice", ""));
            }
        }

        internal static double WaterPrice
        {
            get
            {
                return CommonUtilities.toDouble(appConfigGet("WaterPrice", ""));
            }
        }

        internal static double ElektroPriceKoeficient
        {
            get
            {
                return CommonUtilities.toDouble(appConfigGet("ElektroPriceKoeficient", ""));
            }
        }

        internal static double HeatPriceKoeficient
        {
            get
            {
                return CommonUtilities.toDouble(appConfigGet("HeatPriceKoeficient", ""));
            }
        }

        internal static double WaterPriceKoeficient
        {
            get
            {
                return CommonUtilities.toDouble(appConfigGet("WaterPriceKoeficient", ""));
            }
        }

        internal static string Currency
        {
            get
            {
                return appConfigGet("Currency", "");
            }
        }

        internal static string[] DbfFiles
        {
            get
            {
                // Split and upper-cased the same way as Languages, so entries keep any spaces
                // placed after the commas.
                return appConfigGet("DbfFiles", "").ToUpper().Split(',');
            }
        }

        internal static string[] BinFiles
        {
            get
            {
                return appConfigGet("BinFiles", "").ToUpper().Split(',');
            }
        }

        internal static string[] GraphLines
        {
            get
            {
                // getColorsGraph compares these upper-cased names with
                // RowProcess.PropertiesDescription keys to decide which extra series get a colour
                // entry.
                return appConfigGet("GraphLines", "").ToUpper().Split(',');
            }
        }

        internal static int RowsToShowMax
        {
            get
            {
                return CommonUtilities.toInt(appConfigGet("RowsToShowMax", ""));
            }
        }

        internal static int PromptMinWidth
        {
            get
            {
                return CommonUtilities.toInt(appConfigGet("PromptMinWidth", ""));
            }
        }

        internal static int PromptMinHeight
        {
            get
            {
                return CommonUtilities.toInt(appConfigGet("PromptMinHeight", ""));
            }
        }

        internal static int NumericInternalPrecision
        {
            get
            {
                // Also supplies the defaults in getSettingsApplication, where it is turned back
                // into text with ToString.
                return CommonUtilities.toInt(appConfigGet("NumericInternalPrecision", ""));
            }
        }

        internal static int NumericInternalScale
        {
            get
            {
                return CommonUtilities.toInt(appConfigGet("NumericInternalScale", ""));
            }
        }

        internal static int NumericDisplayScale
        {
            get
            {
                return CommonUtilities.toInt(appConfigGet("NumericDisplayScale", ""));
            }
        }

        internal static string DefaultCultureInfo
        {
            get
            {
                return appConfigGet("DefaultCultureInfo", "");
            }
        }

        internal static string[] CultureInfos
        {
            get
            {
                // Split without upper-casing, unlike the other list settings, so culture names
                // keep their written case.
                return appConfigGet("CultureInfos", "").Split(',');
            }
        }

        internal static string WebServer
        {
            get
            {
                return appConfigGet("WebServer", "");
            }
        }

        internal static int WebServerReponseTimeMax
        {
            get
            {
                return CommonUtilities.toInt(appConfigGet("WebServerReponseTimeMax", ""));
            }
        }

        internal static string LicenseEndPoint
        {
            get
            {
                return appConfigGet("LicenseEndPoint", "");
            }
        }

        internal static string UploadEndPoint
        {
            get
            {
                return appConfigGet("UploadEndPoint", "");
            }
        }

        internal static string ReadDateTimeFormat1
        {
            get
            {
                // Plain concatenation with nothing in between, so any separator must be part of
                // one of the two parts. For example, "dd.MM.yyyy" and " HH:mm" give "dd.MM.yyyy
                // HH:mm".
                return Settings.ReadDateFormat1 + Settings.ReadTimeFormat1;
            }
        }

        internal static string ReadDateTimeFormat2
        {
            get
            {
                return Settings.ReadDateFormat2 + Settings.ReadTimeFormat2;
            }
        }

        internal static int MoistenToWater
        {
            get
            {
                // Also used, turned into text, as the default value of the MoistenToWater row in
                // getSettingsApplication.
                return CommonUtilities.toInt(appConfigGet("MoistenToWater", ""));
            }
        }

        internal static int PlcChamberMax
        {
            get
            {
                return CommonUtilities.toInt(appConfigGet("PlcChamberMax", ""));
            }
        }

        /// <summary>
        /// Vrati hodnotu nastaveni s nazvem keyName ze sekce ApplicationSettings konfiguracniho souboru
        /// </summary>
        /// <param name="keyName">Nazev nacitaneho nastaveni</param>
        /// <param name="defaultValue">Hodnota vracena, pokud se nastaveni keyName nenajde</param>
        private static string appConfigGet(string keyName, string defaultValue = "")
        {
            // Starts as null. If reading the section or indexing it throws, the error is logged
            // and null is returned instead of defaultValue. This also happens when the section is
            // missing, because the cast then gives null and indexing it throws.
            string retVal = null;
            try
            {
                NameValueCollection appSettings = ConfigurationManager.GetSection("ApplicationSettings") as NameValueCollection;
                // NameValueCollection returns null for a missing key; that null is what triggers
                // the fallback to defaultValue.
                retVal = appSettings[keyName];
                if (retVal == null)
                {
                    retVal = defaultValue;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return retVal;
        }

        internal static string AppSettingsDescription()
        {
            // Unlike appConfigGet, nothing here is caught, so a missing section makes the loop
            // throw to the caller.
            NameValueCollection appSettings = ConfigurationManager.GetSection("ApplicationSettings") as NameValueCollection;
            StringBuilder sb = new StringBuilder();
            sb.Append("<table>");
            foreach (string key in appSettings.AllKeys)
            {
                // Keys and values are inserted as they are, without HTML encoding. An empty
                // section yields just "<table></table>".
                sb.Append("<tr><td>" + key + "</td><td>" + appSettings[key] + "</td></tr>");
            }
            sb.Append("</table>");
            return sb.ToString();
        }

        internal static string licEntries
        {
            get
            {
                // Produces six single-quoted entries separated by commas, in the order granted,
                // status, last check result, last check date, requested, PcId, with no trailing
                // comma.
                return
                    "'" + Settings.licGranted + "'," +
                    "'" + Settings.licStatus + "'," +
                    "'" + Settings.licLastCheckResult + "'," +
                    "'" + Settings.licLastCheckDate + "'," +
                    "'" + Settings.licRequested + "'," +
                    "'" + Settings.PcId + "'";
            }
        }

        internal static string AssemblyFileVersion
        {
            // vrací pouze text reprezentující číslo verze ve formátu X.Y.Z.Z
            get
            {
                // Reads the version resource of the assembly file on every access; nothing is
                // cached.
                return FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
            }
        }

        internal static string AssemblyProductName
        {
            get
            {
                return FileVersionInfo.GetVersionInfo(assembly.Location).ProductName;
            }
        }

        internal static string AssemblyComments
        {
            get
            {
                return FileVersionInfo.GetVersionInfo(assembly.Location).Comments;
            }
        }

        public static bool IsDesignMode
        {
            // LicenseManager reports design time while a Windows Forms designer hosts the control,
            // so this lets designer-hosted code tell that it is not in a real run.
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        internal static bool IsRunning
        {
            get
            {
                // Counts processes named after the entry assembly's file. The current process is
                // one of them, so two or more means at least one other process with the same name
                // exists, whatever program it is.
                return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count() >= 2;
            }
        }

        internal static string Log
        {
            get
            {
                // Only FileAppender instances attached to the root logger are searched;
                // RollingFileAppender derives from FileAppender and is included. The first one
                // whose upper-cased name lacks "ERR" is taken. With appenders "RollingFile" and
                // "ErrorFile", this returns the path of "RollingFile".
                FileAppender fileAppender = ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<FileAppender>().FirstOrDefault(fa => !fa.Name.ToUpper().Contains("ERR"));
                if (fileAppender == null)
                {
                    // Having no matching appender is not an error; callers get an empty path.
                    return string.Empty;
                }
                return fileAppender.File;
            }
        }

        internal static string ErrorLog
        {
            get
            {
                // The same search as Log with the condition reversed. Any name containing "err" in
                // any letter case matches, and the first match in appender order wins.
                FileAppender fileAppender = ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<FileAppender>().FirstOrDefault(fa => fa.Name.ToUpper().Contains("ERR"));
                if (fileAppender == null)
                {
                    return string.Empty;
                }
                return fileAppender.File;
            }
        }
    }
}
