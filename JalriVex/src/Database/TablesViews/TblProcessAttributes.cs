/*
 * Keeps per-folder process attributes in PROCESSATTRIBUTES: a bitmask of phases found in the
 * folder's PROCESS rows, a summary-exclusion flag, a volume, a note and a category. The instance
 * update methods load the folder's existing row, or start a new one with only FolderId, change
 * some fields and save through InsertOrUpdateRow. InsertOrUpdateRow creates the row by folder when
 * needed and then rewrites every column by ROWID. Static helpers query the tables directly:
 * reading the exclusion flag, bulk-setting volume by chamber, dimension and species from
 * PROCESSES, and listing categories and phase types found in the data.
 */
using System;
using log4net;
using System.Reflection;
using JalriVex.Database.Rows;
using System.Data.Common;
using System.Collections.Generic;
using JalriVex.Analyse;
using FennoBex;
using JalriVex.Cfg;
using System.Linq;

namespace JalriVex.Database.TablesViews
{
    internal class TblProcessAttributes : TbBase<RowProcessAttributes>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal TblProcessAttributes() : base("PROCESSATTRIBUTES")
        {
            // Two statements: the table with one row per folder (unique FOLDERID), and an index on
            // CATEGORY.
            check(new[] { string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName, 
                                    "[PHASESBITS] BIGINT, [SUMMARYEXCLUDE] BIT, " +
                                    $"[VOLUME] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale}), " +
                                    $"[NOTE] VARCHAR(2000), [CATEGORY] INT CONSTRAINT {TableName}_UQ UNIQUE (FOLDERID)"
                                ),
                    $"CREATE INDEX {TableName}_CATEGORY ON {TableName} (CATEGORY)"
            });
        }

        internal override RowProcessAttributes getRow(DbDataReader dataReader)
        {
            RowProcessAttributes row = new RowProcessAttributes();
            // Read or conversion errors are logged, and the partly filled row is returned.
            try
            {
                fillBaseRow(dataReader, row);
                // NULL maps to 0 for bits and category, false for the flag, an empty note and a
                // null volume, so an unset volume stays distinct from 0.
                row.PhasesBits = dataReader["PHASESBITS"].Equals(DBNull.Value) ? 0 : CommonUtilities.toInt(dataReader["PHASESBITS"]);
                row.SummaryExclude = !dataReader["SUMMARYEXCLUDE"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["SUMMARYEXCLUDE"]);
                row.Volume = dataReader["VOLUME"].Equals(DBNull.Value) ? null : Convert.ToDouble(dataReader["VOLUME"]);
                row.Note = dataReader["NOTE"].Equals(DBNull.Value) ? "" : dataReader["NOTE"].ToString();
                row.Category = dataReader["CATEGORY"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["CATEGORY"]);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return row;
        }

        /// <summary>
        /// A RowId of 0 triggers getRowIdForFolder with creation enabled. The update then rewrites
        /// every column, so any field not set on row overwrites the stored value, for example with
        /// an empty note or a NULL volume. Returns true only when exactly one row changed.
        /// </summary>
        internal bool InsertOrUpdateRow(RowProcessAttributes row)
        {
            bool result = false;
            if (row.RowId == 0)
            {
                row.RowId = getRowIdForFolder(row.FolderId, true);
            }
            if (row.RowId > 0)
            {
                result =  MsSql.execNonQuery(
                            $"update {TableName} set FOLDERID=@FOLDERID, PHASESBITS=@PHASESBITS, " +
                                                    "SUMMARYEXCLUDE=@SUMMARYEXCLUDE, VOLUME=@VOLUME, " +
                                                    "NOTE=@NOTE, CATEGORY=@CATEGORY " +
                                                    "where ROWID=@ROWID",

                            new Dictionary<string, object>()
                            {
                                {"@ROWID", row.RowId},
                                {"@FOLDERID", row.FolderId},
                                {"@PHASESBITS", row.PhasesBits.ToString()},
                                {"@SUMMARYEXCLUDE", row.SummaryExclude},
                                {"@VOLUME", row.Volume ?? (object)DBNull.Value},
                                {"@NOTE", row.Note},
                                {"@CATEGORY", row.Category}
                            }
                    ) == 1;
            }
            return result;
        }

        internal bool updateSummaryExclude(long folderId, bool isExcluded)
        {
            // Loading the stored row first preserves the other columns, since InsertOrUpdateRow
            // writes all of them.
            RowProcessAttributes row = getRowByFolderId(folderId) ?? new RowProcessAttributes() { FolderId = folderId };
            row.SummaryExclude = isExcluded;
            return InsertOrUpdateRow(row);
        }

        internal bool updateVolume(long folderId, double volume)
        {
            RowProcessAttributes row = getRowByFolderId(folderId) ?? new RowProcessAttributes() { FolderId = folderId };
            row.Volume = volume;
            return InsertOrUpdateRow(row);
        }

        /// <summary>
        /// Returns the stored flag as 1 or 0. Returns 0 when the folder has no row or the value is
        /// NULL.
        /// </summary>
        internal static long getSummaryExclude(long folderId)
        {
            long result = 0;
            MsSql.execDataReader(
                "select SUMMARYEXCLUDE from PROCESSATTRIBUTES where FOLDERID=@FOLDERID",
                (r) => { result = r["SUMMARYEXCLUDE"].Equals(DBNull.Value) ? 0 : Convert.ToInt64(r["SUMMARYEXCLUDE"]); },
                new Dictionary<string, object>() { { "@FOLDERID", folderId } }
            );
            return result;
        }

        /// <summary>
        /// Resolves the folder by name through the Folders table, recomputes its phase bits from
        /// PROCESS and saves them. Logs an error and returns false when no positive folder ROWID is
        /// found.
        /// </summary>
        internal bool updatePhasesBits(  string subFolder)
        {
            long folderId = DB.Instance.Folders.getRowId(subFolder);
            if (folderId > 0)
            {
                RowProcessAttributes row = getRowByFolderId(folderId) ?? new RowProcessAttributes() { FolderId = folderId };
                row.PhasesBits = getPhasesBits(folderId);
                return InsertOrUpdateRow(row);
            }
            else
            {
                log.Error($"RowId to subfolder '{subFolder}' not found!");
                return false;
            }
        }

        /// <summary>
        /// Sets all user-editable fields at once. Volume is stored as a number here, never as NULL.
        /// </summary>
        internal bool updateUserAttributes(long folderId, string note, int category, bool sumExclude, double volume)
        {
            RowProcessAttributes row = getRowByFolderId(folderId) ?? new RowProcessAttributes() { FolderId = folderId };
            row.Note = note;
            row.Category = category;
            row.SummaryExclude = sumExclude;
            row.Volume = volume;
            return InsertOrUpdateRow(row);
        }

        internal static int updateKubatura(double kubatura, string[] komory, string[] dreviny, string[] tloustky)
        {
            // An empty array would produce an empty IN list, so nothing is run and 0 is returned.
            if (komory.Length == 0 || dreviny.Length == 0 || tloustky.Length == 0) return 0;
            var parameters = new Dictionary<string, object>() { { "VOLUME", kubatura } };
            string selectedKomory = string.Join(",", komory.Select((k, i) => { parameters.Add($"@K{i}", k); return $"@K{i}"; }));
            string selectedDreviny = string.Join(",", dreviny.Select((d, i) => { parameters.Add($"@D{i}", d); return $"@D{i}"; }));
            string selectedTloustky = string.Join(",", tloustky.Select((t, i) => { parameters.Add($"@T{i}", t); return $"@T{i}"; }));
            return MsSql.execNonQuery(
                    "update PROCESSATTRIBUTES set VOLUME=@VOLUME " +
                         $"where FOLDERID in (select FOLDERID from PROCESSES where " +
                                           $"CHAMBER in ({selectedKomory}) AND " +
                                           $"DIMENSION in ({selectedTloustky}) AND " +
                                           $"SPECIEANY in ({selectedDreviny}))",
                    parameters,
                    true
            );
        }

        /// <summary>
        /// Builds a bitmask by OR-ing the PhaseBit of each distinct PHASE/10 value among the
        /// folder's PROCESS rows. Returns 0 when the folder has none.
        /// </summary>
        internal static long getPhasesBits(long folderId)
        {
            long result = 0;
            MsSql.execDataReader(
                $"select distinct P.PHASE/10 PHASE from PROCESS P where P.FOLDERID={folderId}",
                (r) => { result |= (int)new PhaseTypeItem(CommonUtilities.toLong(r["PHASE"]), "").PhaseBit; },
                null
            );
            return result;
        }

        /// <summary>
        /// Distinct categories present in the table, in the order the database returns them.
        /// </summary>
        internal static List<int> getCategories()
        {
            List<int> result = new List<int>();
            MsSql.execDataReader(
                $"select distinct CATEGORY from PROCESSATTRIBUTES",
                (r) => { result.Add(CommonUtilities.toInt(r["CATEGORY"])); },
                null
            );
            return result;
        }

        /// <summary>
        /// Lists each distinct PHASE/10 value in PROCESS with its description from the ENUM_PHASE
        /// column suffixed by CfgCache.Language. The left join keeps phases with no ENUM_PHASE
        /// entry. Their NULL description becomes an empty string through ToString.
        /// </summary>
        internal static List<PhaseTypeItem> getAvailablePhaseTypes()
        {
            List<PhaseTypeItem> result = new List<PhaseTypeItem>();
            MsSql.execDataReader(
                $@"select 
                                        P.PHASE PHASE, EF.DESCRIPTION_{CfgCache.Language} DESCRIPTION
                                     from 
                                        (select distinct PHASE/10 PHASE from PROCESS) P
                                        left outer join ENUM_PHASE EF on EF.VALUE = P.PHASE
                                     order by PHASE",
                (r) => { result.Add(new PhaseTypeItem(CommonUtilities.toLong(r["PHASE"]), r["DESCRIPTION"].ToString())); },
                null
            );
            return result;
        }
    }
}
