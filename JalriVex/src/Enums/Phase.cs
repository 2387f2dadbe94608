/*
 * Process phases, both as an ordinal Phase and as a bit-flag PhaseBit, plus four two-way mode
 * choices, all with Czech labels.
 */
using System;
using System.ComponentModel;

namespace JalriVex.Enums {
	/// <summary>
	/// Values run from Stop 0 to Special 10 in declaration order.
	/// </summary>
	public enum Phase {
		[Description("Zastaveno")]
		Stop,
		[Description("Rozmražování")]
		Defrosting,
		[Description("Ohřev")]
		Heating,
		[Description("Prohřev")]
		Heating2,
		[Description("Paření")]
		Steaming,
		[Description("Sterilizace")]
		HeatTreament,
		[Description("Sušení")]
		Drying,
		[Description("Egalizace")]
		Equalizing,
		[Description("Zlahodnění")]
		Conditioning,
		[Description("Ochlazování")]
		Cooling,
		[Description("Special")]
		Special
	}

	/// <summary>
	/// Each bit equals 1 shifted left by the matching Phase value, for example Drying is Phase 6
	/// and PhaseBit 64; Heating|Drying gives 68, and None (0) has no Phase counterpart.
	/// </summary>
	[Flags]
	public enum PhaseBit {
		[Description("Nic")]
		None = 0,
		[Description("Zastaveno")]
		Stop = 1,
		[Description("Rozmražování")]
		Defrosting = 2,
		[Description("Ohřev")]
		Heating = 4,
		[Description("Prohřev")]
		Heating2 = 8,
		[Description("Paření")]
		Steaming = 16,
		[Description("Sterilizace")]
		HeatTreament = 32,
		[Description("Sušení")]
		Drying = 64,
		[Description("Egalizace")]
		Equalizing = 128,
		[Description("Zlahodnění")]
		Conditioning = 256,
		[Description("Ochlazování")]
		Cooling = 512,
		[Description("Special")]
		Special = 1024
	}

	/// <summary>
	/// JakOchlaz, JeEgaliz, JeProhrev and JeZlahod each have two members valued 0 and 1, so the
	/// first member is the default.
	/// </summary>
	public enum JakOchlaz {
		[Description("Dle teploty")]
		TemperatureBased,
		[Description("Dle času")]
		TimeBased
	}

	public enum JeEgaliz {
		[Description("Automat")]
		Automat,
		[Description("Nikdy")]
		Never
	}

	public enum JeProhrev {
		[Description("Automat")]
		Automat,
		[Description("Vždy")]
		Always
	}

	public enum JeZlahod {
		[Description("Automat")]
		Automat,
		[Description("Nikdy")]
		Never
	}
}
