/*
 * Holds static filter state for the PROCESSES table and turns every filter change into a
 * background select whose rows end up in Result. Each setter stores its value and calls
 * refreshResult. When filtering is enabled and no select is running, refreshResult builds one SQL
 * string from the value lists, a phase bit mask and a date range, and runs it on a task.
 * selectFinished then clears the busy flag, restores the cursor and raises NewResultsReady, and it
 * runs the query again if a change arrived in the meantime. The get methods read the choices each
 * filter offers, three of them as distinct PROCESSES column values.
 */
using log4net;
using FennoBex;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;

namespace JalriVex.Analyse
{
    /// <summary>
    /// A phase choice for the filter: the enum value, the bit that refreshResult ORs into the
    /// PHASESBITS mask, and the text that list controls show through ToString.
    /// </summary>
    class PhaseTypeItem
    {
        public Enums.Phase Phase { get; set; }
        public Enums.PhaseBit PhaseBit { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public PhaseTypeItem() {
            // These defaults leave PhaseBit at None, so an item built only by this constructor
            // carries no phase bit of its own.
            Phase = Enums.Phase.Stop;
            PhaseBit = Enums.PhaseBit.None;
            Description = "";
        }

        public PhaseTypeItem(Enums.Phase phase) :this() {
            Phase = phase;
            // The bit is derived once, here; assigning Phase later leaves PhaseBit unchanged,
            // because both are plain auto-properties.
            PhaseBit = Common.Utilities.getPhasesBits(Phase);
        }

        /// <summary>
        /// Converts the numeric id to the enum through GetEnumn and chains to the phase
        /// constructor, so PhaseBit is filled before Description is set.
        /// </summary>
        public PhaseTypeItem(long phaseId, string desc = "") : this(CommonUtilities.GetEnumn<Enums.Phase>(phaseId)) {
            Description = desc;
        }

        /// <summary>
        /// An item built without desc shows as empty text in a list.
        /// </summary>
        public override string ToString() {
            return Description;
        }
    }

    class FilteringFactory
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// While this is false, setters only store their value and set refreshPending; no select
        /// runs.
        /// </summary>
        static bool enabled =false;
        /// <summary>
        /// The lists start empty, and refreshResult turns an empty list into "and 1=0", so the
        /// query returns no rows until every list holds at least one value.
        /// </summary>
        static string[] komory = new string[] { };
        static string[] dreviny = new string[] { };
        static string[] tloustky = new string[] { };
        static PhaseTypeItem[] phaseTypes = new PhaseTypeItem[] { };
        /// <summary>
        /// dateOd starts at MsSqlDateTimeMaxValue and dateDo at MsSqlDateTimeMinValue; if those
        /// values are what their names say, the range test matches no row until both dates are set,
        /// and only DateEmpty can let rows through.
        /// </summary>
        static DateTime dateOd = Cfg.Settings.MsSqlDateTimeMaxValue;
        static DateTime dateDo = Cfg.Settings.MsSqlDateTimeMinValue;
        static string[] categories = new string[] { };
        /// <summary>
        /// When true, rows whose DATETIMESTART is null pass the date test whatever the range is.
        /// </summary>
        static bool dateEmpty = false;
        /// <summary>
        /// Switches the phase test from "shares any chosen bit" to "shares none of them".
        /// </summary>
        static bool phasesExclude = false;
        /// <summary>
        /// Set by a change made while a select is running; the select's end runs the query again.
        /// </summary>
        static bool refreshPending = false;

        /// <summary>
        /// True from the start of a select until selectFinished runs; refreshResult builds no query
        /// while it is set.
        /// </summary>
        internal static bool IsBusy { get; private set; } = false;

        /// <summary>
        /// Raised with a null sender and null args once for every select that finishes.
        /// </summary>
        internal static event EventHandler NewResultsReady;

        internal static bool Enabled {
            get => enabled;
            set {
                // Assigns and tests in one step. Enabling first waits for any running select and
                // then queries. Disabling still calls refreshResult, but that only sets
                // refreshPending.
                if(enabled = value)
                    new FilteringFactory().waitToFinishPreviousSelect();
                refreshResult();
            }
        }

        /// <summary>
        /// Each setter from here on stores its value and triggers refreshResult; none of them has a
        /// getter.
        /// </summary>
        internal static string[] Chambers { 
            set { 
                komory = value;
                refreshResult();
            } 
        }

        internal static string[] Species {
            set { 
                dreviny = value;
                refreshResult();
            } 
        }

        internal static string[] Dimensions {
            set {
                tloustky = value;
                refreshResult();
            } 
        }

        internal static PhaseTypeItem[] Phases {
            set { 
                phaseTypes = value;
                refreshResult();
            } 
        }

        internal static DateTime DateOD {
            set { 
                dateOd = value;
                refreshResult();
            } 
        }

        internal static DateTime DateDO {
            set {
                dateDo = value;
                refreshResult();
            } 
        }

        internal static string[] Categories {
            set {
                categories = value;
                refreshResult();
            } 
        }

        internal static bool DateEmpty {
            set { 
                dateEmpty = value;
                refreshResult();
            } 
        }

        public static bool PhasesExclude {
            set {
                phasesExclude = value;
                refreshResult();
            } 
        }

        /// <summary>
        /// Rows of the last select, as a data table.
        /// </summary>
        internal static DataTable Result { get; set; }

        internal static string[] getSpecies() {
            // Sorted by SPECIEANY; the ROW_NUMBER column cislo is returned alongside it.
            return Database.MsSql.getListString("select SPECIEANY drevina, ROW_NUMBER() OVER(ORDER BY SPECIEANY) AS cislo  from (select distinct SPECIEANY from PROCESSES) tempTable order by SPECIEANY").ToArray();
        }

        internal static string[] getDimensions() {
            return Database.MsSql.getListString("select DIMENSION tloustka, ROW_NUMBER() OVER(ORDER BY DIMENSION) AS cislo from (select distinct DIMENSION from PROCESSES) tempTable order by DIMENSION").ToArray();
        }

        internal static string[] getChambers() {
            return Database.MsSql.getListString("select CHAMBER komora, ROW_NUMBER() OVER(ORDER BY CHAMBER) AS cislo from (select distinct CHAMBER from PROCESSES) tempTable order by CHAMBER").ToArray();
        }

        internal static object[] getPhases() {
            // The phase types found in the imported PROCESS rows, with their ENUM_PHASE descriptions.
            return Database.TablesViews.TblProcessAttributes.getAvailablePhaseTypes().ToArray();
        }

        internal static string[] getCategories() {
            // Yields "0" through Cfg.Settings.Categories as text, so Categories = 3 gives the four
            // entries "0", "1", "2" and "3".
            return Enumerable.Range(0, Cfg.Settings.Categories + 1).Select(i=>i.ToString()).ToArray();
        }

        internal static DateTime getMinDate() {
            return Database.TablesViews.ViewProcesses.getMinDate();
        }

        internal static DateTime getMaxDate() {
            return Database.TablesViews.ViewProcesses.getMaxDate();
        }

        /// <summary>
        /// Exec query from all filters
        /// </summary>
        private static void refreshResult() {
            // A change made while a select is running is queried when that select has finished.
            refreshPending = true;
            // A call made while disabled or busy leaves refreshPending true. While busy,
            // selectFinished picks the change up; while disabled, the next call to Enabled does.
            if (enabled && !IsBusy) {
                refreshPending = false;
                // condition that selects the records with no date
                string dateEmptyCondition = dateEmpty ? "DATETIMESTART is null" : "1=0";
                // Each value is quoted with its apostrophes doubled, so ab'c becomes 'ab''c'. A
                // null element becomes '', and an empty array becomes an empty string.
                string drevinyList = string.Join(",", dreviny.Select(t => $"'{t?.Replace("'", "''")}'"));
                string tloustkyList = string.Join(",", tloustky.Select(t => $"'{t?.Replace("'", "''")}'"));
                string komoryList = string.Join(",", komory.Select(k => $"'{k?.Replace("'", "''")}'"));
                string categoryList = string.Join(",", categories.Select(k => $"'{k?.Replace("'", "''")}'"));

                long fazeBits = 0;
                // ORs the bits of all chosen items together; chosen bits 1 and 4, for example,
                // give a mask of 5.
                foreach (var item in phaseTypes) fazeBits |= (int)item.PhaseBit;

                // With phasesExclude set, a row passes only when it shares no bit with fazeBits,
                // so an empty mask lets every row pass. Without it, an empty mask adds "and 1=0",
                // and otherwise a row passes when it shares any bit with the mask. The dates go in
                // as the parameters @DATEOD and @DATEDO, and rows come back ordered by FOLDERID.
                var tasksList = new[] {
                    new Task(() => { Result = Database.MsSql.getDataTable($"select * from PROCESSES where 1=1 {(CommonUtilities.IsNullOrEmpty(drevinyList)?"and 1=0 ":"and SPECIEANY in ("+drevinyList+") ")}{(CommonUtilities.IsNullOrEmpty(komoryList)?"and 1=0 ":"and CHAMBER in ("+komoryList+") ")}{(CommonUtilities.IsNullOrEmpty(tloustkyList)?"and 1=0 ":"and DIMENSION in ("+tloustkyList+") ")}{(CommonUtilities.IsNullOrEmpty(categoryList)?"and 1=0 ":"and CATEGORY in ("+categoryList+") ")}{(phasesExclude?$"and (PHASESBITS&{fazeBits}=0) ":(fazeBits==0?"and 1=0 ":$"and ((PHASESBITS&{fazeBits})>{0}) "))}and ((DATETIMESTART >= @DATEOD and DATETIMESTART <= @DATEDO) or "+dateEmptyCondition+") order by FOLDERID", new System.Collections.Generic.Dictionary<string,object>() { { "@DATEOD", dateOd }, { "@DATEDO", dateDo }}); })
                };
                // When the select task has filled Result, selectFinished raises NewResultsReady.
                Task.Factory.ContinueWhenAll(tasksList, selectFinished);
                // Set before the task starts, so a setter that fires during the select only marks
                // refreshPending.
                IsBusy = true;
                // spustenie threadov
                foreach (var task in tasksList)
                    task.Start();

                // The wait cursor stays until selectFinished sets the arrow back.
                Cursor.Current = Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// Continuation for the select task. ContinueWhenAll with no options runs it whether the
        /// task completed or faulted, so IsBusy is cleared either way.
        /// </summary>
        private static void selectFinished(Task[] tasks) {
            IsBusy = false;
            Cursor.Current = Cursors.Arrow;
            FilteringFactory.NewResultsReady?.Invoke(null, null);
            // Running again here folds every change made during the select into a single query
            // that uses the latest values.
            if (refreshPending)
                refreshResult();
        }

        /// <summary>
        /// Returns once the running select from the database has finished.
        /// </summary>
        internal void waitToFinishPreviousSelect()
        {
            // About 1000 iterations of a 1 ms sleep plus DoEvents; when exceeded, the wait ends and
            // the select still running queries the new filter once it has finished.
            int timeout = 1000;
            int cnt = 0;
            while (IsBusy) {
                cnt++;
                // DoEvents keeps window messages flowing while the loop polls IsBusy.
                Application.DoEvents();
                Thread.Sleep(1);
                // Breaking out leaves IsBusy true, so setters keep marking refreshPending until
                // the running select ends.
                if (cnt > timeout) {
                    log.Error($"Timeout error - database selection is not finished in {timeout} ms");
                    break;
                }
            }
        }
    }
}
