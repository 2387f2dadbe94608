/*
 * One sample of a drying process as stored in the PROCESS table. Every measured or set value is
 * held as a string and labelled by a Description attribute. A static constructor runs once for the
 * type, builds a name-to-label dictionary from those attributes and exposes it through
 * PropertiesDescription, so callers share one map instead of using reflection on each access.
 * ViewProcesses reduces several of these columns per folder, taking the maximum of the cumulative
 * counters.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace JalriVex.Database.Rows
{
    /// <summary>
    /// Values stay as strings here, so any parsing or unit conversion happens where they are read.
    /// The inherited RowId and FolderId are internal and so are absent from the description map.
    /// </summary>
    public class RowProcess : RoBase
    {
        //From PROCESS table
        [Description("Uplynulý čas procesu [hod]")]
        public string ELAPSED { get; set; }
        [Description("Probíhající sušící fáze")]
        public string PHASE { get; set; }
        [Description("Nastavená suchá teplota prostředí [°C]")]
        public string TDB_SET { get; set; }
        [Description("Vypočtená reálná suchá teplota prostředí [°C]")]
        public string TDB_ACT { get; set; }
        [Description("Nastavená vlhkost prostředí Pr[°C]")]
        public string PS_SET { get; set; }
        [Description("Vypočtená reálná vlhkost prostředí Pr[°C]")]
        public string PS_ACT { get; set; }
        [Description("Nastavený spád (strmost)")]
        public string DG_SET { get; set; }
        [Description("Vypočtený reálný spád (strmost)")]
        public string DG_ACT { get; set; }
        [Description("Naměřená suchá teplota prostředí #1 [°C]")]
        public string TDB1 { get; set; }
        [Description("Naměřená suchá teplota prostředí #2 [°C]")]
        public string TDB2 { get; set; }
        [Description("Naměřená vlhkost prostředí Pr #1 [°C]")]
        public string PS1 { get; set; }
        [Description("Naměřená vlhkost prostředí Pr #2 [°C]")]
        public string PS2 { get; set; }
        [Description("Vypočtená vlhkost řeziva [0-100%]")]
        public string WPD { get; set; }
        /// <summary>
        /// A label that begins with a question mark still counts as a description, so this column
        /// and ITEM51 to ITEM54 are included in the map like the rest.
        /// </summary>
        [Description("? HT_TEMP")]
        public string HT_TEMP { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc1 [%]")]
        public string MC1 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc2 [%]")]
        public string MC2 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc3 [%]")]
        public string MC3 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc4 [%]")]
        public string MC4 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc5 [%]")]
        public string MC5 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc6 [%]")]
        public string MC6 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc7 [%]")]
        public string MC7 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc8 [%]")]
        public string MC8 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc9 [%]")]
        public string MC9 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc10 [%]")]
        public string MC10 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc11 [%]")]
        public string MC11 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc12 [%]")]
        public string MC12 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc13 [%]")]
        public string MC13 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc14 [%]")]
        public string MC14 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc15 [%]")]
        public string MC15 { get; set; }
        [Description("Naměřená hodnota vlhkostní sondy Mc16 [%]")]
        public string MC16 { get; set; }
        [Description("Teplotní sonda do dřeva Tw1 [°C]")]
        public string UNI1 { get; set; }
        [Description("Teplotní sonda do dřeva Tw2 [°C]")]
        public string UNI2 { get; set; }
        [Description("Teplotní sonda do dřeva Tw3 [°C]")]
        public string UNI3 { get; set; }
        [Description("Teplotní sonda do dřeva Tw4 [°C]")]
        public string UNI4 { get; set; }
        [Description("Teplotní sonda do dřeva Tw5 [°C]")]
        public string UNI5 { get; set; }
        [Description("Teplotní sonda do dřeva Tw6 [°C]")]
        public string UNI6 { get; set; }
        [Description("Teplotní sonda do dřeva Tw7 [°C]")]
        public string UNI7 { get; set; }
        [Description("Teplotní sonda do dřeva Tw8 [°C]")]
        public string UNI8 { get; set; }
        [Description("Poloha serva topení [%]")]
        public string HEATING { get; set; }
        [Description("Poloha serva větrání [%]")]
        public string VENTIL { get; set; }
        /// <summary>
        /// The PROCESSES view takes max(isnull(MOISTEN,0)) per folder and multiplies it by
        /// Settings.MoistenToWater to get WATER_CONS, so this value is read as a running total
        /// whose largest value is the process total.
        /// </summary>
        [Description("Kumulovana spotreba vody [l]")]
        public string MOISTEN { get; set; }
        [Description("Otáčky ventilátorů #1 [%]")]
        public string REVOLV1 { get; set; }
        [Description("Otáčky ventilátorů #2 [%]")]
        public string REVOLV2 { get; set; }
        [Description("Reverzace [1, nebo 99]")]
        public string REVERS { get; set; }
        [Description("Naměřená mokrá teplota prostředí #1 [°C]")]
        public string TWB1 { get; set; }
        [Description("Naměřená mokrá teplota prostředí #2 [°C]")]
        public string TWB2 { get; set; }
        /// <summary>
        /// ITEM49 and ITEM50 are also reduced with max per folder in the PROCESSES view, becoming
        /// ELEKTROMAX and HEATMAX, which feed the consumption and per-volume columns.
        /// </summary>
        [Description("Kumulovaná spotřeba elektřiny [MWh]")]
        public string ITEM49 { get; set; }
        [Description("Kumulovaná spotřeba tepla [GJ]")]
        public string ITEM50 { get; set; }
        [Description("? ITEM51")]
        public string ITEM51 { get; set; }
        [Description("? ITEM52")]
        public string ITEM52 { get; set; }
        [Description("? ITEM53")]
        public string ITEM53 { get; set; }
        [Description("? ITEM54")]
        public string ITEM54 { get; set; }

        /// <summary>
        /// Filled once by the static constructor and returned as the same instance to every caller,
        /// so a caller that modifies it changes it for all.
        /// </summary>
        static private Dictionary<string, string> propertiesDescription;

        static RowProcess()
        {
            // Passing true keeps only properties that have a Description attribute. Each public
            // property here has one, so every column is included, and the names are already upper
            // case, so keys equal the property names. The instance exists only to call GetType,
            // which gives the same Type as typeof(RowProcess).
            propertiesDescription = RoBase.GetPropertiesDescription(new RowProcess().GetType(), true);
        }

        /// <summary>
        /// Keys are column names and values their labels; for example, PropertiesDescription["MC1"]
        /// returns the label declared on MC1.
        /// </summary>
        internal static Dictionary<string, string> PropertiesDescription { get { return propertiesDescription; } }
    }
}
