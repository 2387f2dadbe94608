/*
 * File check outcomes from Unknown (0) to OK (4), paired with FileStatus in HandlerFileStatus
 * reports.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	public enum CheckResult {
		[Description("Neznámý")]
		Unknown,
		[Description("Soubor nenalezen")]
		MissingFile,
		[Description("Není importováno")]
		NotImported,
		[Description("Soubor změněn")]
		Different,
		[Description("OK")]
		OK
	}
}
