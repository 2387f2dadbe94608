/*
 * Column format kinds without Description attributes; Unknown (0) is the default.
 */
using System;

namespace JalriVex.Enums {
	public enum ColumnFormat {
		Unknown,
		None,
		Sorting,
		SortingInt,
		Filtering,
		FilteringInt,
		DateTime,
		UserAtribute,
		Decimal,
		Integer,
		Water,
		Elektricity,
		Heat
	}
}
