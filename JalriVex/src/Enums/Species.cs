/*
 * Wood species and file processing states, labelled in Czech through DescriptionAttribute; Species
 * also carries a label at enum level.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	/// <summary>
	/// Species runs by position from Unknown 0 to Other 24, so Oak is 18; inserting a member before
	/// Other shifts Other's value.
	/// </summary>
	[Description("Dřevina")]
	public enum Species {
		[Description("Neznámý")]
		Unknown,
		[Description("Smrk")]
		Spruce,
		[Description("Borovice")]
		Pine,
		[Description("Jedle")]
		Fir,
		[Description("Buk")]
		Beech,
		[Description("Jasan")]
		Ash,
		[Description("Javor")]
		Maple,
		[Description("Ořech")]
		Walnut,
		[Description("Jilm")]
		Elm,
		[Description("Hrušeň")]
		Pear,
		[Description("Třešeň")]
		Cherry,
		[Description("Habr")]
		Hornbeam,
		[Description("Bříza")]
		Birch,
		[Description("Lípa")]
		Linden,
		[Description("Topol")]
		Poplar,
		[Description("Olše")]
		Alder,
		[Description("Vrba")]
		Willow,
		[Description("Akát")]
		Acacia,
		[Description("Dub")]
		Oak,
		[Description("Modřín")]
		Larch,
		[Description("Pinus Chile")]
		Radiata,
		[Description("Bílý dub")]
		WhiteOak,
		[Description("Borovice 2")]
		PineLowtemp,
		[Description("Bílý buk")]
		WhiteBeech,
		[Description("Ostatní")]
		Other
	}

	/// <summary>
	/// FileStatus values run from 0 to 6 and are reported with a CheckResult through
	/// HandlerFileStatus; the default is Unknown.
	/// </summary>
	public enum FileStatus {
		[Description("Neznámý")]
		Unknown,
		[Description("Kontrolování")]
		Checking,
		[Description("Vyžaduje synchronizaci")]
		SyncRequired,
		[Description("Probíhá import do databáze")]
		Importing,
		[Description("Import selhal")]
		ImportingError,
		[Description("Importováno")]
		ImportedOK,
		[Description("Není podporován")]
		NotSuported
	}
}
