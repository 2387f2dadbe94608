/*
 * Two row types: per-column statistics for one process with a constancy check, and the editable
 * attributes of a process, whose constructor sets their defaults.
 */
using JalriVex.Common;
using System.ComponentModel;

namespace JalriVex.Database.Rows
{
    public class RowProcessStatistics : RoBase
    {
        [Description("Jmeno sloupce")]
        public string ColumnName { get; set; }
        [Description("Počet záznamů pro daný proces")]
        public double CountRows { get; set; }
        [Description("Minimalni hodnota v sloupci pro dany proces")]
        public double MinValue { get; set; }
        [Description("Maximalni hodnota v sloupci pro dany proces")]
        public double MaxValue { get; set; }

        [Description("Jsou data konstatni")]
        public bool IsConstant
        {
            get
            {
                // Uses exact double comparison: a column whose values are all 5.0 has MinValue 5.0
                // and MaxValue 5.0, so it counts as constant.
                return MinValue == MaxValue;
            }
        }

        public string GetConstantValue()
        {
            // Reports MinValue rounded by Utilities.getRounded, which stands for every value only
            // when IsConstant is true.
            return Utilities.getRounded(MinValue).ToString();
        }
    }

    /// <summary>
    /// One PROCESSATTRIBUTES row. A Volume nobody set is NULL, so the view takes PCD.KUBATURA.
    /// </summary>
    public class RowProcessAttributes : RoBase
    {
        /// <summary>
        /// Stored as a long bit set; the PROCESSES view exposes it unchanged as PHASESBITS.
        /// </summary>
        [Description("Druhy fází v procesu")]
        public long PhasesBits { get; set; }
        [Description("Indicate excluding this process from the summery/filtering table")]
        public bool SummaryExclude { get; set; }
        [Description("Processed volume of wood material")]
        public double? Volume { get; set; }
        [Description("Poznámka")]
        public string Note { get; set; }
        [Description("Hodnocení")]
        public int Category { get; set; }


        public RowProcessAttributes()
            : base()
        {
            PhasesBits = 0;
            SummaryExclude = false;
            Volume = null;
            Note = string.Empty;
            // A Category of 0 matches the view's isnull(PAT.CATEGORY, 0) default for folders that
            // have no attributes row.
            Category = 0;
        }


    }
}
