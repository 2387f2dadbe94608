/*
 * Maps the RECIPE table to RowRecipe objects and loads recipe files into it. The constructor
 * passes the table's DDL to check: the recipe columns, a unique constraint on FOLDERID, and
 * indexes on TLOUSTKA and DREVINA. getRow turns one reader row into a RowRecipe, replacing NULL
 * columns with defaults. integrate parses a recipe from a binary file, attaches it to a folder and
 * the row id getRowIdForFolder returns for that folder, and hands it to updateRowWithFazes, which
 * updates the recipe row and then writes each phase through DB.Instance.Faze. getSpecies is a
 * static query that returns the distinct DREVINA values converted to Species.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using JalriVex.Enums;
using FennoBex;
using log4net;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace JalriVex.Database.TablesViews
{
    /// <summary>
    /// TableName, check, fillBaseRow and getRowIdForFolder are used here without being declared, so
    /// they come from TbBase&lt;RowRecipe&gt;.
    /// </summary>
    internal class TblRecipe : TbBase<RowRecipe>
    {
        /// <summary>
        /// A single static logger named after the declaring type, shared by the instance methods
        /// and by the static getSpecies.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The name passed to the base becomes TableName, which every statement in this class uses
        /// except getSpecies, which names RECIPE directly.
        /// </summary>
        internal TblRecipe() : base("RECIPE")
        {
            // The column list fills the pattern's slot after the table name. The UNIQUE (FOLDERID)
            // constraint allows at most one recipe row per folder. Every DECIMAL column takes its
            // precision and scale from Settings, and getRow reads all of them back as double.
            check(new string[] {
                string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName,
                "[DREVINA] INT, [TLOUSTKA] INT, " +
                "[POCVLHKOST] TINYINT, " +
                "[KONVLHKOST] TINYINT, " +
                "[JEVLASTNI] BIT, " +
                "[JESUSENI] BIT, " +
                "[JEHT] BIT, " +
                "[JEHTPREDSUS] BIT, " +
                "[JEPARENI] BIT, " +
                "[JEPARPREDSUS] BIT, " +
                "[JEVLHKOSTNI] BIT, " +
                "[JECASOVY] BIT, " +
                "[JEROZMRAZ] BIT, " +
                "[JEPROHREV] BIT, " +
                "[JEEGALIZ] BIT, " +
                "[JEZLAHOD] BIT, " +
                "[JAKOCHLAZ] BIT, " +
                "[FAZISUSENI] INT, " +
                "[TYPRADU] TINYINT, " +
                $"[STRMOCHLAZ] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale}), " +
                $"[STRMOHREV] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale}), " +
                $"[POVOLPROHREV] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[INTERVVLHCSUS] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[DOBAREVERZSUS] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[KOEFPROUD] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[KOEFOHREV] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[KOEFEGALIZ] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[KOEFZLAHOD] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[KOEFOCHLAZ] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[KONECNATS] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[ZVYSTEPLOT] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[ZVYSTEPLEGAL] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[PRECHODWPD] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[TEPLOTAHT] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[DOBAHT] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[TEPLOTAPAR] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[DOBAPAR] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                "[POCETFAZI] TINYINT, " +
                $"[ZVYSTEPLOHREV] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                "[JELINEARIZ] BIT, " +
                "[JECHLAZVLHC] BIT, " +
                $"[INTERVVLHCOHR] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[INTERVVLHCEGAL] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[DOBAREVERZOHR] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                $"[DOBAREVERZEGAL] DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})," +
                "[NAZEVRADU] VARCHAR(500), CONSTRAINT " + TableName + "_UQ UNIQUE (FOLDERID)"),
                "CREATE INDEX " + TableName + "_TLOUSTKA ON " + TableName + " (TLOUSTKA)",
                "CREATE INDEX " + TableName + "_DREVINA ON " + TableName + " (DREVINA)",
            });
        }

        /// <summary>
        /// Reads each RECIPE column by name rather than by ordinal, so column order in the table
        /// does not matter, but every listed column must exist or the indexer throws.
        /// </summary>
        internal override RowRecipe getRow(DbDataReader dataReader)
        {
            RowRecipe row = new RowRecipe();
            // The columns are filled one at a time, so an exception stops at the failing column.
            // It is caught below, and the row is still returned, with that column and all later
            // ones left at their default values.
            try
            {
                // Fills the columns shared by all table rows before the recipe-specific ones.
                fillBaseRow(dataReader, row);
                // DREVINA is an INT column converted with Convert.ToInt16, so a stored value
                // outside -32768..32767 throws OverflowException. For example, 40000 throws here,
                // every field from Drevina onward keeps its default, and the error is logged at
                // the catch.
                row.Drevina = !dataReader["DREVINA"].Equals(DBNull.Value) ? Convert.ToInt16(dataReader["DREVINA"]) : 0;
                row.Tloustka = !dataReader["TLOUSTKA"].Equals(DBNull.Value) ? Convert.ToInt16(dataReader["TLOUSTKA"]) : 0;
                // TINYINT maps to 0..255, so Convert.ToByte cannot overflow on these columns. NULL
                // becomes 0.
                row.PocVlhkost = (dataReader["POCVLHKOST"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["POCVLHKOST"]);
                row.KonVlhkost = (dataReader["KONVLHKOST"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["KONVLHKOST"]);
                // For the BIT columns, && short-circuits on NULL, so a NULL flag reads as false
                // without calling Convert.ToBoolean.
                row.JeVlastni = !dataReader["JEVLASTNI"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEVLASTNI"]);
                row.JeSuseni = !dataReader["JESUSENI"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JESUSENI"]);
                row.JeHT = !dataReader["JEHT"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEHT"]);
                row.JeHTPredSus = !dataReader["JEHTPREDSUS"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEHTPREDSUS"]);
                row.JePareni = !dataReader["JEPARENI"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEPARENI"]);
                row.JeParPredSus = !dataReader["JEPARPREDSUS"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEPARPREDSUS"]);
                row.JeVlhkostni = !dataReader["JEVLHKOSTNI"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEVLHKOSTNI"]);
                row.JeCasovy = !dataReader["JECASOVY"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JECASOVY"]);
                row.JeRozmraz = !dataReader["JEROZMRAZ"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEROZMRAZ"]);
                row.JeProhrev = !dataReader["JEPROHREV"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEPROHREV"]);
                row.JeEgaliz = !dataReader["JEEGALIZ"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEEGALIZ"]);
                row.JeZlahod = !dataReader["JEZLAHOD"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JEZLAHOD"]);
                row.JakOchlaz = !dataReader["JAKOCHLAZ"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JAKOCHLAZ"]);
                // FAZISUSENI is also an INT column narrowed to Int16, with the same overflow
                // behaviour as DREVINA.
                row.FaziSuseni = !dataReader["FAZISUSENI"].Equals(DBNull.Value) ? Convert.ToInt16(dataReader["FAZISUSENI"]) : 0;
                row.TypRadu = dataReader["TYPRADU"].Equals(DBNull.Value) ? (byte)0 : Convert.ToByte(dataReader["TYPRADU"]);
                // Each DECIMAL column is converted to double. NULL becomes 0, so a stored 0 and a
                // NULL cannot be told apart once read.
                row.StrmOchlaz = dataReader["STRMOCHLAZ"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["STRMOCHLAZ"]);
                row.StrmOhrev = dataReader["STRMOHREV"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["STRMOHREV"]);
                row.PovolPrOhrev = dataReader["POVOLPROHREV"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["POVOLPROHREV"]);
                row.IntervVlhcSus = dataReader["INTERVVLHCSUS"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["INTERVVLHCSUS"]);
                row.DobaReverzSus = dataReader["DOBAREVERZSUS"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["DOBAREVERZSUS"]);
                row.KoefProud = dataReader["KOEFPROUD"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["KOEFPROUD"]);
                row.KoefOhrev = dataReader["KOEFOHREV"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["KOEFOHREV"]);
                row.KoefEgaliz = dataReader["KOEFEGALIZ"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["KOEFEGALIZ"]);
                row.KoefZlahod = dataReader["KOEFZLAHOD"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["KOEFZLAHOD"]);
                row.KoefOchlaz = dataReader["KOEFOCHLAZ"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["KOEFOCHLAZ"]);
                row.KonecnaTs = dataReader["KONECNATS"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["KONECNATS"]);
                row.ZvysTeplot = dataReader["ZVYSTEPLOT"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["ZVYSTEPLOT"]);
                row.ZvysTeplEgal = dataReader["ZVYSTEPLEGAL"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["ZVYSTEPLEGAL"]);
                row.PrechodWpd = dataReader["PRECHODWPD"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["PRECHODWPD"]);
                row.TeplotaHT = dataReader["TEPLOTAHT"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["TEPLOTAHT"]);
                row.DobaHT = dataReader["DOBAHT"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["DOBAHT"]);
                row.TeplotaPar = dataReader["TEPLOTAPAR"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["TEPLOTAPAR"]);
                row.DobaPar = dataReader["DOBAPAR"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["DOBAPAR"]);
                row.PocetFazi = dataReader["POCETFAZI"].Equals(DBNull.Value) ? (byte)0 : Convert.ToByte(dataReader["POCETFAZI"]);
                row.ZvysTeplOhrev = dataReader["ZVYSTEPLOHREV"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["ZVYSTEPLOHREV"]);
                row.JeLineariz = !dataReader["JELINEARIZ"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JELINEARIZ"]);
                row.JeChlazVlhc = !dataReader["JECHLAZVLHC"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["JECHLAZVLHC"]);
                row.IntervVlhcOhr = dataReader["INTERVVLHCOHR"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["INTERVVLHCOHR"]);
                row.IntervVlhcEgal = dataReader["INTERVVLHCEGAL"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["INTERVVLHCEGAL"]);
                row.DobaReverzOhr = dataReader["DOBAREVERZOHR"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["DOBAREVERZOHR"]);
                row.DobaReverzEgal = dataReader["DOBAREVERZEGAL"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["DOBAREVERZEGAL"]);
                // A NULL name becomes an empty string, so callers never see null here.
                row.NazevRadu = dataReader["NAZEVRADU"].Equals(DBNull.Value) ? "" : dataReader["NAZEVRADU"].ToString();
            }
            catch (Exception e)
            {
                // Only logged: the caller receives the partly filled row with no sign that reading
                // failed.
                log.Error(e);
            }
            // Returns a row even after an exception, never null.
            return row;
        }

        /// <summary>
        /// Returns true only when the file was parsed, the recipe row was updated, and every phase
        /// row was written. Any exception, such as a missing file or a malformed stream, is logged
        /// and yields false.
        /// </summary>
        internal bool integrate(string fileName, long folderId)
        {
            RowRecipe row;
            var integrated = false;
            try
            {
                // FileMode.Open throws when the file does not exist, which lands in the catch
                // below. The using block closes the file before any database work starts.
                using (var reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
                {
                    // RowRecipe.getRow(BinaryReader) builds the whole recipe, including the Faze
                    // array that updateRowWithFazes iterates, from the file's bytes.
                    row = RowRecipe.getRow(reader);
                }

                // Set before the update so the success message below prints True. Both failure
                // paths reset it to false.
                integrated = true;
                row.FolderId = folderId;
                // FolderId must be set first, because it is passed to getRowIdForFolder. The row
                // id obtained there becomes the ROWID target of the UPDATE.
                row.RowId = getRowIdForFolder(folderId, true);
                // All database writes, for the recipe and its phases, go through this call. Its
                // false result is turned into the log line and the false return below.
                if (updateRowWithFazes(row))
                {
                    log.Info($"File='{fileName}' red succesfully (PocetFazi={row.PocetFazi} NazevRadu='{row.NazevRadu}') with {integrated} values");
                }
                else
                {
                    log.Error($"File='{fileName}' not integrated)");
                    integrated = false;
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                integrated = false;
            }
            return integrated;
        }

        /// <summary>
        /// Updates every recipe column of the row whose ROWID is row.RowId, then writes each phase.
        /// This method has no catch of its own. A null Faze array throws NullReferenceException,
        /// which integrate catches.
        /// </summary>
        internal bool updateRowWithFazes(RowRecipe row)
        {
            // ok is true only when exactly one row was affected. If no row matches ROWID, the
            // result is 0, so ok is false and the phase loop is skipped entirely.
            var ok = MsSql.execNonQuery("update " + TableName + " set FOLDERID=@FOLDERID, DREVINA=@DREVINA, TLOUSTKA=@TLOUSTKA, POCVLHKOST=@POCVLHKOST, KONVLHKOST=@KONVLHKOST, JEVLASTNI=@JEVLASTNI, JESUSENI=@JESUSENI, JEHT=@JEHT, JEHTPREDSUS=@JEHTPREDSUS, JEPARENI=@JEPARENI, JEPARPREDSUS=@JEPARPREDSUS, JEVLHKOSTNI=@JEVLHKOSTNI, JECASOVY=@JECASOVY, JEROZMRAZ=@JEROZMRAZ, JEPROHREV=@JEPROHREV, JEEGALIZ=@JEEGALIZ, JEZLAHOD=@JEZLAHOD, JAKOCHLAZ=@JAKOCHLAZ, FAZISUSENI=@FAZISUSENI, TYPRADU=@TYPRADU, STRMOCHLAZ=@STRMOCHLAZ, STRMOHREV=@STRMOHREV, POVOLPROHREV=@POVOLPROHREV, INTERVVLHCSUS=@INTERVVLHCSUS, DOBAREVERZSUS=@DOBAREVERZSUS, KOEFPROUD=@KOEFPROUD, KOEFOHREV=@KOEFOHREV, KOEFEGALIZ=@KOEFEGALIZ, KOEFZLAHOD=@KOEFZLAHOD, KOEFOCHLAZ=@KOEFOCHLAZ, KONECNATS=@KONECNATS, ZVYSTEPLOT=@ZVYSTEPLOT, ZVYSTEPLEGAL=@ZVYSTEPLEGAL, PRECHODWPD=@PRECHODWPD, TEPLOTAHT=@TEPLOTAHT, DOBAHT=@DOBAHT, TEPLOTAPAR=@TEPLOTAPAR, DOBAPAR=@DOBAPAR, POCETFAZI=@POCETFAZI, ZVYSTEPLOHREV=@ZVYSTEPLOHREV, JELINEARIZ=@JELINEARIZ, JECHLAZVLHC=@JECHLAZVLHC, INTERVVLHCOHR=@INTERVVLHCOHR, INTERVVLHCEGAL=@INTERVVLHCEGAL, DOBAREVERZOHR=@DOBAREVERZOHR, DOBAREVERZEGAL=@DOBAREVERZEGAL, NAZEVRADU=@NAZEVRADU where ROWID=@ROWID",
            new Dictionary<string, object>
            {
                ["@ROWID"] = row.RowId,
                ["@FOLDERID"] = row.FolderId,
                ["@DREVINA"] = row.Drevina,
                ["@TLOUSTKA"] = row.Tloustka,
                ["@POCVLHKOST"] = row.PocVlhkost,
                ["@KONVLHKOST"] = row.KonVlhkost,
                ["@JEVLASTNI"] = row.JeVlastni,
                ["@JESUSENI"] = row.JeSuseni,
                ["@JEHT"] = row.JeHT,
                ["@JEHTPREDSUS"] = row.JeHTPredSus,
                ["@JEPARENI"] = row.JePareni,
                ["@JEPARPREDSUS"] = row.JeParPredSus,
                ["@JEVLHKOSTNI"] = row.JeVlhkostni,
                ["@JECASOVY"] = row.JeCasovy,
                ["@JEROZMRAZ"] = row.JeRozmraz,
                ["@JEPROHREV"] = row.JeProhrev,
                ["@JEEGALIZ"] = row.JeEgaliz,
                ["@JEZLAHOD"] = row.JeZlahod,
                ["@JAKOCHLAZ"] = row.JakOchlaz,
                ["@FAZISUSENI"] = row.FaziSuseni,
                ["@TYPRADU"] = row.TypRadu,
                ["@STRMOCHLAZ"] = row.StrmOchlaz,
                ["@STRMOHREV"] = row.StrmOhrev,
                ["@POVOLPROHREV"] = row.PovolPrOhrev,
                ["@INTERVVLHCSUS"] = row.IntervVlhcSus,
                ["@DOBAREVERZSUS"] = row.DobaReverzSus,
                ["@KOEFPROUD"] = row.KoefProud,
                ["@KOEFOHREV"] = row.KoefOhrev,
                ["@KOEFEGALIZ"] = row.KoefEgaliz,
                ["@KOEFZLAHOD"] = row.KoefZlahod,
                ["@KOEFOCHLAZ"] = row.KoefOchlaz,
                ["@KONECNATS"] = row.KonecnaTs,
                ["@ZVYSTEPLOT"] = row.ZvysTeplot,
                ["@ZVYSTEPLEGAL"] = row.ZvysTeplEgal,
                ["@PRECHODWPD"] = row.PrechodWpd,
                ["@TEPLOTAHT"] = row.TeplotaHT,
                ["@DOBAHT"] = row.DobaHT,
                ["@TEPLOTAPAR"] = row.TeplotaPar,
                ["@DOBAPAR"] = row.DobaPar,
                ["@POCETFAZI"] = row.PocetFazi,
                ["@ZVYSTEPLOHREV"] = row.ZvysTeplOhrev,
                ["@JELINEARIZ"] = row.JeLineariz,
                ["@JECHLAZVLHC"] = row.JeChlazVlhc,
                ["@INTERVVLHCOHR"] = row.IntervVlhcOhr,
                ["@INTERVVLHCEGAL"] = row.IntervVlhcEgal,
                ["@DOBAREVERZOHR"] = row.DobaReverzOhr,
                ["@DOBAREVERZEGAL"] = row.DobaReverzEgal,
                ["@NAZEVRADU"] = row.NazevRadu
            }, false, null) == 1;
            // Phases are written only after the recipe row update succeeded. With an empty Faze
            // array, the result is just that of the recipe update.
            if (ok)
            {
                // The array position becomes the phase index. For example, a three-phase recipe
                // writes phases 0, 1 and 2 with FazeIdx 0, 1 and 2.
                for (int i = 0; i < row.Faze.Length; i++)
                {
                    // The phase row id is looked up from the recipe's RowId, the phase index and
                    // the folder, so RowId must already be set on the recipe before this loop.
                    row.Faze[i].RowId = DB.Instance.Faze.getRowId(row.RowId, i, row.FolderId, true);
                    row.Faze[i].RecipeId = row.RowId;
                    row.Faze[i].FolderId = row.FolderId;
                    row.Faze[i].FazeIdx = i;
                    // Because of &&, once one phase update fails, updateRow is no longer called
                    // for the later phases, but their ids and keys are still looked up and
                    // assigned above. For example, if phase 1 of 3 fails, phase 0 is written,
                    // phase 2 gets its RowId but is not written, and false is returned.
                    ok = ok && DB.Instance.Faze.updateRow(row.Faze[i]);
                }
            }
            return ok;
        }

        /// <summary>
        /// Static, so it works without a TblRecipe instance. The result follows the query's
        /// ascending DREVINA order and contains only values that convert to Species.
        /// </summary>
        internal static List<Species> getSpecies()
        {
            List<Species> res = new List<Species>();
            // DISTINCT means each stored DREVINA value yields at most one entry, however many
            // recipes share it.
            MsSql.execDataReader("select distinct DREVINA from RECIPE order by DREVINA", r => {
                // A value that CommonUtilities.GetEnumn cannot convert is logged as a warning and
                // skipped, so the list can be shorter than the number of distinct values in the
                // table.
                try { res.Add(CommonUtilities.GetEnumn<Species>(r[0])); } catch { log.Warn($"Value '{r[0]}' found in RECIPE can not be converted into enum 'Species'"); };
            }, null);
            return res;
        }
    }
}
