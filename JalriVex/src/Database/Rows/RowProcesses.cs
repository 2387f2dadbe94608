/*
 * Holds one process record and derives its duration in hours from its start and end timestamps.
 */
using JalriVex.Common;
using log4net;
using System;

namespace JalriVex.Database.Rows {
	public class RowProcesses : RoBase {

		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		internal int Chamber { get; set; }
		internal string SpecieAny { get; set; }
		internal string Dimension { get; set; }
		internal int FazesCount { get; set; }
		internal double FazesDoba { get; set; }
		internal DateTime StartDate { get; set; }
		internal DateTime EndDate { get; set; }
		internal double Kubatura { get; set; }
		internal double ElektroConsumption { get; set; }
		internal double HeatConsumption { get; set; }
		internal double WaterConsumption { get; set; }
		internal string SubFolder { get; set; }
		internal string Note { get; set; }
		internal int Category { get; set; }
		internal bool SummaryExclude { get; set; }

		/// <summary>
		/// Returns EndDate minus StartDate in fractional hours. For example, a start at 08:00 and
		/// an end at 20:30 the same day gives 12.5, and an end before the start gives a negative
		/// value. If anything throws, both values are logged and 0 is returned.
		/// </summary>
		internal double getProcessLength(int? decimals = null) {
			try {
				return EndDate.Subtract(StartDate).TotalHours;
			} catch {
				log.Error($"Invalid date or time value {StartDate} / {EndDate} present in table PROCESSES");
			}
			return 0;
		}
		public RowProcesses() {
		}
	}
}
