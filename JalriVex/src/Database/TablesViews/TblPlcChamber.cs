/*
 * Maintains PLCCHAMBER, a one-to-one map from PLC numbers to chamber numbers in which both columns
 * are unique. Missing entries are found from the distinct PLC values in FOLDERS and added with
 * chamber numbers derived from the current maximum.
 */
using JalriVex.Database.Rows;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace JalriVex.Database.TablesViews {
	internal class TblPlcChamber : TbBase<RowPlcChamber> {
		internal TblPlcChamber() : base("PLCCHAMBER") {
			check(string.Format(MsSql.CREATE_TABLE_PATTERN, TableName,
				"[PLC] INTEGER NOT NULL, [CHAMBER] INTEGER NOT NULL, [NAME] VARCHAR(500), " +
				"CONSTRAINT " + TableName + "_UQ1 UNIQUE (PLC), " +
				"CONSTRAINT " + TableName + "_UQ2 UNIQUE (CHAMBER)"));
		}

		/// <summary>
		/// Conversion errors are swallowed without logging, and the partly filled row is returned.
		/// </summary>
		internal override RowPlcChamber getRow(DbDataReader dataReader) {
			RowPlcChamber res = new RowPlcChamber();
			try {
				fillBaseRow(dataReader, res);
				res.Plc = dataReader["PLC"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["PLC"]);
				res.Chamber = dataReader["CHAMBER"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["CHAMBER"]);
			} catch {
			}
			return res;
		}

		/// <summary>
		/// The delete must run first: the refill then starts from an empty table, which is what
		/// ties each chamber number to its PLC number.
		/// </summary>
		internal void resetPlcChamberAssignmentsOneToOne() {
			deleteAllAssignments();
			checkMissingPlcChambersAssignments();
		}

		internal void checkMissingPlcChambersAssignments() {
			// New chambers are numbered above the current maximum. For example, with a max of 5,
			// missing PLC 2 gets chamber 8 and PLC 0 chamber 6. An empty table gives each PLC its
			// own number.
			var maxChamber = (int)MsSql.execScalar("select isnull(max(CHAMBER),0) from PLCCHAMBER");
			foreach(var plc in getMissingPlcChambersAssignments()) {
				insertAssignment(plc, maxChamber + plc + (maxChamber > 0 ? 1 : 0));
			}
		}

		/// <summary>
		/// The left join keeps the FOLDERS PLC values that have no PLCCHAMBER row, and each one
		/// becomes one list entry.
		/// </summary>
		List<int> getMissingPlcChambersAssignments() {
			List<int> res = new List<int>();
			MsSql.execDataReader(
				@"select 
                f.PLC
            from
                (select distinct PLC from FOLDERS) f
                left outer join PLCCHAMBER ch on ch.PLC=f.PLC 
            where 
                ch.CHAMBER is null",
				(r) => {
					res.Add(FennoBex.CommonUtilities.toInt(r[0]));
				});
			return res;
		}

		internal void deleteAllAssignments() {
			MsSql.execNonQuery("delete from PLCCHAMBER");
		}

		/// <summary>
		/// NAME stays NULL. A PLC or chamber value that is already present conflicts with a unique
		/// constraint.
		/// </summary>
		internal void insertAssignment(int plc, int chamber) {
			MsSql.execNonQuery(string.Format("insert into PLCCHAMBER (PLC, CHAMBER) values ({0}, {1})",
				plc,
				chamber));
		}

		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
}
