/*
 * Reads the single RECIPE row of one folder and returns chosen groups of its columns as a
 * two-column NAME/VALUE table. Each public method builds a SELECT for its group, with description
 * columns taken from enum tables in the language variant named by CfgCache.Language. The SQL goes
 * to getSwappedRowCol, which runs it through MsSql.getDataTable, rejects more than one row and
 * hands the result to swapRowsColumns for the transposition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalriVex.Cfg;

namespace JalriVex.Database.TablesViews
{
    internal class SelectsRecipe
    {
        /// <summary>
        /// Each yes/no flag and enum code is left-joined to its lookup table, so the recipe row is
        /// kept even when a code has no lookup entry; that column then comes back null and ends up
        /// as an empty VALUE. Placeholders 0 to 14 all take CfgCache.Language, and 15 takes
        /// folderId.
        /// </summary>
        internal static DataTable GetDataTable1(int folderId)
        {
            return getSwappedRowCol(string.Format(
                @"select 
                    YA.DESCRIPTION_{0} JEVLASTNI,
                    YB.DESCRIPTION_{1} JEVLHKOSTNI,
                    YC.DESCRIPTION_{2} JECASOVY,
                    YD.DESCRIPTION_{3} JEROZMRAZ,
                    YE.DESCRIPTION_{4} JESUSENI,
                    YF.DESCRIPTION_{5} JEHT,
                    YG.DESCRIPTION_{6} JEHTPREDSUS,
                    YH.DESCRIPTION_{7} JEPARENI,
                    YI.DESCRIPTION_{8} JEPARPREDSUS,
                    JP.DESCRIPTION_{9} JEPROHREV,
                    JE.DESCRIPTION_{10} JEEGALIZ,
                    JZ.DESCRIPTION_{11} JEZLAHOD,
                    JO.DESCRIPTION_{12} JAKOCHLAZ,
                    YJ.DESCRIPTION_{13} JELINEARIZ,
                    YK.DESCRIPTION_{14} JECHLAZVLHC
                from 
                    RECIPE RP
                    left outer join ENUM_JEPROHREV JP on JP.VALUE=RP.JEPROHREV
                    left outer join ENUM_JEEGALIZ JE on JE.VALUE=RP.JEEGALIZ
                    left outer join ENUM_JEZLAHOD JZ on JZ.VALUE=RP.JEZLAHOD
                    left outer join ENUM_JAKOCHLAZ JO on JO.VALUE=RP.JAKOCHLAZ
                    left outer join ENUM_YESNO YA on YA.VALUE=RP.JEVLASTNI
                    left outer join ENUM_YESNO YB on YB.VALUE=RP.JEVLHKOSTNI
                    left outer join ENUM_YESNO YC on YC.VALUE=RP.JECASOVY
                    left outer join ENUM_YESNO YD on YD.VALUE=RP.JEROZMRAZ
                    left outer join ENUM_YESNO YE on YE.VALUE=RP.JESUSENI
                    left outer join ENUM_YESNO YF on YF.VALUE=RP.JEHT
                    left outer join ENUM_YESNO YG on YG.VALUE=RP.JEHTPREDSUS
                    left outer join ENUM_YESNO YH on YH.VALUE=RP.JEPARENI
                    left outer join ENUM_YESNO YI on YI.VALUE=RP.JEPARPREDSUS
                    left outer join ENUM_YESNO YJ on YJ.VALUE=RP.JELINEARIZ
                    left outer join ENUM_YESNO YK on YK.VALUE=RP.JECHLAZVLHC

                where
                    RP.FOLDERID={15}", CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language,
                CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language,
                CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, folderId));
        }

        /// <summary>
        /// Mixes raw recipe columns with two lookups: DREVINA is shown through ENUM_SPECIES under
        /// the name SPECIEID, and TYPRADU is replaced by its description under its own name.
        /// </summary>
        internal static DataTable GetDataTable2(int folderId)
        {
            return getSwappedRowCol(string.Format(
                @"select 
                    FAZISUSENI,
                    SP.DESCRIPTION_{0} SPECIEID,
                    TLOUSTKA,
                    POCVLHKOST,
                    KONVLHKOST,
                    TR.DESCRIPTION_{1} TYPRADU,
                    POCETFAZI,
                    NAZEVRADU
                from 
                    RECIPE RP
                    left outer join ENUM_SPECIES SP on SP.VALUE = RP.DREVINA
                    left outer join ENUM_TYPRADU TR on TR.VALUE=RP.TYPRADU
                where
                    RP.FOLDERID={2}", CfgCache.Language, CfgCache.Language, folderId));
        }

        /// <summary>
        /// Only raw columns with no joins, so each VALUE is the ToString of the stored value.
        /// </summary>
        internal static DataTable GetDataTable3(int folderId)
        {
            return getSwappedRowCol(string.Format(
                @"select 
                    KOEFPROUD,
                    KOEFOHREV,
                    KOEFEGALIZ,
                    KOEFZLAHOD,
                    KOEFOCHLAZ,
                    ZVYSTEPLOT,
                    ZVYSTEPLOHREV,
                    ZVYSTEPLEGAL,
                    KONECNATS
                from 
                    RECIPE RP
                where
                    RP.FOLDERID={0}", folderId));
        }

        /// <summary>
        /// Same shape as GetDataTable3, giving at most four NAME/VALUE rows.
        /// </summary>
        internal static DataTable GetDataTable4(int folderId)
        {
            return getSwappedRowCol(string.Format(
                @"select 
                    TEPLOTAHT,
                    DOBAHT,
                    TEPLOTAPAR,
                    DOBAPAR
                from 
                    RECIPE RP
                where
                    RP.FOLDERID={0}", folderId));
        }

        internal static DataTable GetDataTable5(int folderId)
        {
            return getSwappedRowCol(string.Format(
                @"select 
                    STRMOHREV,
                    POVOLPROHREV,
                    INTERVVLHCOHR,
                    INTERVVLHCSUS,
                    INTERVVLHCEGAL,
                    DOBAREVERZOHR,
                    DOBAREVERZSUS,
                    DOBAREVERZEGAL,
                    STRMOCHLAZ,
                    PRECHODWPD
                from 
                    RECIPE RP
                where
                    RP.FOLDERID={0}", folderId));
        }

        /// <summary>
        /// Allows at most one recipe per folder: two or more rows throw before any transposition,
        /// while zero rows pass through.
        /// </summary>
        private static DataTable getSwappedRowCol(string sqlStatement)
        {
            var tbl = MsSql.getDataTable(sqlStatement, null);

            if (tbl.Rows.Count > 1)
                throw new Exception("Select from RECIPE returns more than 1 row");

            // ROWID and FOLDERID are keys rather than recipe settings, so they are left out of the
            // NAME list if a query selects them.
            var hideKeys = new string[] { "ROWID", "FOLDERID" }; // SHOW NONHIDDEN ONLY

            return swapRowsColumns(tbl, hideKeys, Rows.RowRecipe.PropertiesDescription);
        }

        /// <summary>
        /// Transposes a one-row table so that each source column becomes a row whose NAME is the
        /// column name and whose VALUE is the cell's ToString. For example, a GetDataTable4 row
        /// with TEPLOTAHT=80 and DOBAHT=120 becomes the rows (TEPLOTAHT, "80") and (DOBAHT, "120").
        /// A DBNull cell becomes an empty string.
        /// </summary>
        private static DataTable swapRowsColumns(DataTable tbl, string[] hideColumns, Dictionary<string, string> substitutions = null)
        {
            if (tbl.Rows.Count == 1)
            {
                var newTable = new DataTable();
                newTable.Columns.Add("NAME", typeof(string));
                newTable.Columns.Add("VALUE", typeof(string));

                // Columns are walked in select order, so the NAME rows keep the order of the SQL
                // column list.
                for (int c = 0; c < tbl.Columns.Count; c++)
                {
                    var columnName = tbl.Columns[c].ToString();

                    if (!hideColumns.Contains(columnName))
                        newTable.Rows.Add(new object[] { tbl.Columns[c].ToString(), tbl.Rows[0][c].ToString() });
                }

                return newTable;
            }
            else
            {
                // Reached with zero rows, since getSwappedRowCol has already rejected more than
                // one; the caller gets the original columns and no data.
                return tbl;
            }

        }
    }
}
