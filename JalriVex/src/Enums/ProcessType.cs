/*
 * Process kinds: Moisture 0, Time 1, Combination 2, with Czech labels.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	public enum ProcessType {
		[Description("Vlhkostní")]
		Moisture,
		[Description("Časový")]
		Time,
		[Description("Kombinace")]
		Combination
	}
}
