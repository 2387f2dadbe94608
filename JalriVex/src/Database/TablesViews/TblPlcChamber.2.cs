/*
 * Keeps a one-to-one map in PLCCHAMBER from PLC numbers found in FOLDERS to chamber numbers. PLCs
 * without an assignment get chambers numbered above the current highest one. A reset first deletes
 * every assignment, so each chamber then equals its PLC number.
 */
using JalriVex.Database.Rows;
using FennoBex;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;

namespace JalriVex.Database.TablesViews
{
    internal class TblPlcChamber : TbBase<RowPlcChamber>
    {
        #region Class variables
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion Class variables

        #region Constructor
        internal TblPlcChamber() : base("PLCCHAMBER")
        {
            // Both PLC and CHAMBER are unique, so neither can appear in two assignments.
            string myCreateCmd = string.Format(MsSql.CREATE_TABLE_PATTERN, TableName,
                "[PLC] INTEGER NOT NULL, [CHAMBER] INTEGER NOT NULL, [NAME] VARCHAR(500)" +
                $", CONSTRAINT {TableName}_UQ1 UNIQUE (PLC), CONSTRAINT {TableName}_UQ2 UNIQUE (CHAMBER)");

            check(myCreateCmd);
        }

        /// <summary>
        /// Null values become 0, and any read error is swallowed without logging, returning
        /// whatever was filled.
        /// </summary>
        internal override RowPlcChamber getRow(DbDataReader dataReader)
        {
            RowPlcChamber row = new RowPlcChamber();
            try
            {
                fillBaseRow(dataReader, row);
                row.Plc = dataReader["PLC"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["PLC"]);
                row.Chamber = dataReader["CHAMBER"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["CHAMBER"]);
            }
            catch
            {
            }
            return row;
        }
        #endregion Constructor

        #region DML methods
        /// <summary>
        /// replace the manual assigments by assigments 1 to 1, may result in number of PLC greater than 20
        /// </summary>
        internal void resetPlcChamberAssignmentsOneToOne()
        {
            // With the table emptied, the highest chamber is 0, so the refill gives each PLC its
            // own number as chamber.
            deleteAllAssignments();
            checkMissingPlcChambersAssignments();
        }

        internal void checkMissingPlcChambersAssignments()
        {
            // Chamber numbers are offset from the current maximum: with chambers up to 5 and
            // missing PLCs 2 and 7, those PLCs receive chambers 7 and 12.
            int maxCham = (int)(MsSql.execScalar("select isnull(max(CHAMBER),0) from PLCCHAMBER", null));
            List<int> missingPlcs = getMissingPlcChambersAssignments();
            foreach (int plc in missingPlcs)
            {
                insertAssignment(plc, maxCham + plc);
            }
        }

        private List<int> getMissingPlcChambersAssignments()
        {
            List<int> res = new List<int>();
            // The left join leaves CHAMBER null for distinct PLC values in FOLDERS that have no
            // PLCCHAMBER row, and only those are returned.
            string mySql = "select \r\n                f.PLC\r\n            from\r\n                (select distinct PLC from FOLDERS) f" +
                "\r\n                left outer join PLCCHAMBER ch on ch.PLC=f.PLC \r\n            where \r\n                ch.CHAMBER is null";
            MsSql.execDataReader(mySql, (r) => res.Add(CommonUtilities.toInt(r[0])), null);
            return res;
        }

        internal void deleteAllAssignments()
        {
            string mySql = $"delete from {TableName}";
            MsSql.execNonQuery(mySql, null, false);
        }

        internal void insertAssignment(int plc, int cham)
        {
            // NAME is not set here, so it stays null.
            string mySql = $"insert into {TableName} (PLC, CHAMBER) values ({plc}, {cham})";
            MsSql.execNonQuery(mySql, null, false);
        }

        #endregion DML methods
    }
}
