using System.ComponentModel;

namespace JalriVex.Enums {
	/// <summary>
	/// Unknown is 0; the remaining names match those in ColumnFormat, including the spelling
	/// Elektricity.
	/// </summary>
	public enum Commodity {
		[Description("Neznámý")]
		Unknown,
		[Description("Voda")]
		Water,
		[Description("Elektřina")]
		Elektricity,
		[Description("Teplo")]
		Heat

	}
}
