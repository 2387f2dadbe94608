/*
 * Log kinds: Unknown 0, Log 1, ErrorLog 2.
 */
namespace JalriVex.Enums {
	public enum LogType {
		Unknown,
		Log,
		ErrorLog
	}
}
