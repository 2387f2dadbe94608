/*
 * Maps the FAZE table, whose rows each hold one numbered phase of a recipe with its numeric
 * columns, to and from RowFaze objects. The constructor hands the table definition to the base
 * class. getRow turns a reader record into a RowFaze. getRowId finds, and on request creates, the
 * row for a recipe id and phase index. updateRow writes a whole RowFaze back by its ROWID. A row
 * created by getRowId holds only its keys and folder, so the values need a later updateRow.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace JalriVex.Database.TablesViews
{
    internal class TblFaze : TbBase<RowFaze>
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        internal TblFaze() : base("FAZE")
        {
            // The column list is formatted into the shared create-table pattern and passed to
            // check. The decimal columns take precision and scale from Settings. UNIQUE
            // (RECIPEID,FAZEIDX) lets a recipe id plus phase index match at most one row, which
            // getRowId relies on.
            check(string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName,
                $"[RECIPEID] BIGINT FOREIGN KEY REFERENCES RECIPE(ROWID), [FAZEIDX] INT NOT NULL, [FAZE] INT, " +
                $"[VLHK] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale}), " +
                $"[TS] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[PR] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[TM] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[RH] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[UGL] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[SPAD] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[OTAC] TINYINT, [DOBA] INT,CONSTRAINT {TableName}_UQ UNIQUE (RECIPEID,FAZEIDX)"));
        }

        /// <summary>
        /// Fills the base columns first, then each FAZE column, turning DBNull into 0 so a NULL
        /// column never reaches a Convert call.
        /// </summary>
        internal override RowFaze getRow(DbDataReader dataReader)
        {
            RowFaze row = new RowFaze();
            try
            {
                fillBaseRow(dataReader, row);

                row.RecipeId = (!dataReader["RECIPEID"].Equals(DBNull.Value)) ? Convert.ToInt64(dataReader["RECIPEID"]) : 0;
                row.FazeIdx = (!dataReader["FAZEIDX"].Equals(DBNull.Value)) ? Convert.ToInt32(dataReader["FAZEIDX"]) : 0;
                row.Faze = (dataReader["FAZE"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["FAZE"]);
                row.Vlhk = (dataReader["VLHK"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["VLHK"]);
                row.Ts = (dataReader["TS"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["TS"]);
                row.Pr = (dataReader["PR"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["PR"]);
                row.Tm = (dataReader["TM"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["TM"]);
                row.Rh = (dataReader["RH"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["RH"]);
                row.Ugl = (dataReader["UGL"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["UGL"]);
                row.Spad = (dataReader["SPAD"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["SPAD"]);
                row.Otac = (dataReader["OTAC"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["OTAC"]);
                row.Doba = (!dataReader["DOBA"].Equals(DBNull.Value)) ? Convert.ToInt16(dataReader["DOBA"]) : 0;
            }
            catch (Exception ex)
            {
                // A failed read or conversion is only logged and the row is still returned. Every
                // column after the failing one keeps its default, so a partly read row looks like
                // one holding zeros.
                log.Error(ex);
            }

            return row;
        }

        /// <summary>
        /// Returns the ROWID for the recipe and phase index, or 0 when there is none. For example,
        /// getRowId(5, 2, 7, true) with no matching row inserts RECIPEID 5, FAZEIDX 2 and FOLDERID
        /// 7, then returns the new ROWID; the same call without the flag returns 0.
        /// </summary>
        internal long getRowId(long recipeId, int fazeIdx, long folderId = 0, bool insertIfNeeded = false)
        {
            // Both ids are numeric types, so they are written into the SQL text unquoted.
            long? rId = (long?)MsSql.execScalar($"select ROWID from {TableName} where RECIPEID={recipeId} and FAZEIDX={fazeIdx}");

            if (insertIfNeeded && !rId.HasValue)
            {
                MsSql.execNonQuery($"insert into {TableName} (RECIPEID,FAZEIDX,FOLDERID) values ({recipeId},{fazeIdx},{folderId})");
                // The repeat lookup passes no insert flag, so it recurses at most once and picks
                // up the ROWID the database assigned.
                rId = getRowId(recipeId, fazeIdx);
            }

            if(rId.HasValue)
                return Convert.ToInt64(rId);
            
            return 0;
        }

        internal bool updateRow(RowFaze row)
        {            
            // Overwrites every column, RECIPEID and FOLDERID included, from the object, so it
            // should come fully filled, for example from getRow. Returns true only when exactly
            // one row changed; a RowId that matches no row gives false.
            return MsSql.execNonQuery("update " + TableName + " set RECIPEID=@RECIPEID, FOLDERID=@FOLDERID, FAZEIDX=@FAZEIDX, FAZE=@FAZE, VLHK=@VLHK, TS=@TS, PR=@PR, TM=@TM, RH=@RH, UGL=@UGL, SPAD=@SPAD, OTAC=@OTAC, DOBA=@DOBA where ROWID=@ROWID",
                        new Dictionary<string, object>() {
                    {"@ROWID",row.RowId },
                    {"@RECIPEID",row.RecipeId},
                    {"@FOLDERID",row.FolderId},
                    {"@FAZEIDX",row.FazeIdx},
                    {"@FAZE",row.Faze},
                    {"@VLHK",row.Vlhk},
                    {"@TS",row.Ts},
                    {"@PR",row.Pr},
                    {"@TM",row.Tm},
                    {"@RH",row.Rh},
                    {"@UGL",row.Ugl},
                    {"@SPAD",row.Spad},
                    {"@OTAC",row.Otac},
                    {"@DOBA",row.Doba}
                        }) == 1;
        }
    }
}
