/*
 * Flags naming what to reload; Language|Formating equals 3.
 */
using System;

namespace JalriVex.UI {
	[Flags]
	public enum ReloadRange {
		Unknown = 0x0000,
		Language = 0x0001,
		Formating = 0x0002
	}
}
