/*
 * Commodity kinds with Czech labels, plus an extension that gives each one a colour from settings.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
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

namespace JalriVex.Enums {
	internal static class CommodityExt {
		/// <summary>
		/// The key is ColorsCommodityPrefix followed by the member name, for example the prefix
		/// plus "Water".
		/// </summary>
		internal static System.Drawing.Color GetColor(this Commodity commodity) {
			return Common.Utilities.getColorOfParameter($"{Cfg.Settings.ColorsCommodityPrefix}{commodity}");
		}
	}
}
