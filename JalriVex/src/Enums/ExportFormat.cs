/*
 * Export targets: Unknown (0) as the default, then CSV (1) and PDF (2).
 */
namespace JalriVex.Enums {
	public enum ExportFormat {
		Unknown,
		CSV,
		PDF,
	}
}
