/*
 * Builds display tables for one folder's RECIPE row, split into five column groups. Each
 * GetDataTable method formats a SQL select with the folder id. For coded columns it joins the
 * matching ENUM_ table and shows that table's DESCRIPTION column for the current
 * CfgCache.Language. getSwappedRowCol runs the query and rejects more than one recipe row.
 * swapRowsColumns then turns a single row into NAME/VALUE rows, one per column.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;

using log4net;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using JalriVex.Common;

namespace JalriVex.Database.TablesViews
{
    internal class SelectsRecipe
    {

        /// <summary>
        /// Placeholders 0 to 14 all take the language and 15 takes the folder id. Eleven yes/no
        /// flags each join ENUM_YESNO under their own alias, and four codes join their own enum
        /// tables. Left outer joins keep the recipe row when a code has no enum entry.
        /// </summary>
        static internal DataTable GetDataTable1(int folderId)
        {
            return getSwappedRowCol(
                String.Format("select " +
                    "YA.DESCRIPTION_{0} JEVLASTNI," +
                    "YB.DESCRIPTION_{1} JEVLHKOSTNI," +
                    "YC.DESCRIPTION_{2} JECASOVY," +
                    "YD.DESCRIPTION_{3} JEROZMRAZ," +
                    "YE.DESCRIPTION_{4} JESUSENI," +
                    "YF.DESCRIPTION_{5} JEHT," +
                    "YG.DESCRIPTION_{6} JEHTPREDSUS," +
                    "YH.DESCRIPTION_{7} JEPARENI," +
                    "YI.DESCRIPTION_{8} JEPARPREDSUS," +
                    "JP.DESCRIPTION_{9} JEPROHREV," +
                    "JE.DESCRIPTION_{10} JEEGALIZ," +
                    "JZ.DESCRIPTION_{11} JEZLAHOD," +
                    "JO.DESCRIPTION_{12} JAKOCHLAZ," +
                    "YJ.DESCRIPTION_{13} JELINEARIZ," +
                    "YK.DESCRIPTION_{14} JECHLAZVLHC " +
                "from " +
                    "RECIPE RP " +
                    "left outer join ENUM_JEPROHREV JP on JP.VALUE=RP.JEPROHREV "+
                    "left outer join ENUM_JEEGALIZ JE on JE.VALUE=RP.JEEGALIZ "+
                    "left outer join ENUM_JEZLAHOD JZ on JZ.VALUE=RP.JEZLAHOD "+
                    "left outer join ENUM_JAKOCHLAZ JO on JO.VALUE=RP.JAKOCHLAZ "+
                    "left outer join ENUM_YESNO YA on YA.VALUE=RP.JEVLASTNI " +
                    "left outer join ENUM_YESNO YB on YB.VALUE=RP.JEVLHKOSTNI " +
                    "left outer join ENUM_YESNO YC on YC.VALUE=RP.JECASOVY " +
                    "left outer join ENUM_YESNO YD on YD.VALUE=RP.JEROZMRAZ " +
                    "left outer join ENUM_YESNO YE on YE.VALUE=RP.JESUSENI " +
                    "left outer join ENUM_YESNO YF on YF.VALUE=RP.JEHT " +
                    "left outer join ENUM_YESNO YG on YG.VALUE=RP.JEHTPREDSUS " +
                    "left outer join ENUM_YESNO YH on YH.VALUE=RP.JEPARENI " +
                    "left outer join ENUM_YESNO YI on YI.VALUE=RP.JEPARPREDSUS " +
                    "left outer join ENUM_YESNO YJ on YJ.VALUE=RP.JELINEARIZ " +
                    "left outer join ENUM_YESNO YK on YK.VALUE=RP.JECHLAZVLHC " +

                 "where " +
                    "RP.FOLDERID={15}",
                CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language,
                CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, CfgCache.Language, folderId)
                );
        }

        /// <summary>
        /// The species description comes from the DREVINA code but is labelled SPECIEID, so that
        /// label is what shows in the NAME column.
        /// </summary>
        internal static DataTable GetDataTable2(int folderId)
        {
            return getSwappedRowCol(
                String.Format("select " +
                    "FAZISUSENI," +
                    "SP.DESCRIPTION_{0} SPECIEID," +
                    "TLOUSTKA," +
                    "POCVLHKOST," +
                    "KONVLHKOST," +
                    "TR.DESCRIPTION_{1} TYPRADU," +
                    "POCETFAZI," +
                    "NAZEVRADU " +
                "from " +
                    "RECIPE RP " +
                    "left outer join ENUM_SPECIES SP on SP.VALUE = RP.DREVINA " +
                    "left outer join ENUM_TYPRADU TR on TR.VALUE=RP.TYPRADU " +
                 "where " +
                    "RP.FOLDERID={2}",
                    CfgCache.Language, CfgCache.Language, folderId)
                );
        }

        /// <summary>
        /// Plain recipe columns with no joins; only the folder id is formatted in, as placeholder
        /// 0.
        /// </summary>
        internal static DataTable GetDataTable3(int folderId)
        {
            return getSwappedRowCol(
                String.Format("select " +
                    "KOEFPROUD," +
                    "KOEFOHREV," +
                    "KOEFEGALIZ," +
                    "KOEFZLAHOD," +
                    "KOEFOCHLAZ," +
                    "ZVYSTEPLOT," +
                    "ZVYSTEPLOHREV," +
                    "ZVYSTEPLEGAL," +
                    "KONECNATS " +
                "from " +
                    "RECIPE RP " +
                "where " +
                    "RP.FOLDERID={0}",
                folderId)
                );
        }

        /// <summary>
        /// Same shape as GetDataTable3, with a different column group.
        /// </summary>
        internal static DataTable GetDataTable4(int folderId)
        {
            return getSwappedRowCol(
                String.Format("select " +
                    "TEPLOTAHT," +
                    "DOBAHT," +
                    "TEPLOTAPAR," +
                    "DOBAPAR " +
                "from " +
                    "RECIPE RP " +
                "where " +
                    "RP.FOLDERID={0}",
                folderId)
                );
        }

        /// <summary>
        /// Same shape again; every value ends up as text after the swap.
        /// </summary>
        internal static DataTable GetDataTable5(int folderId)
        {
            return getSwappedRowCol(
                String.Format("select " +
                    "STRMOHREV," +
                    "POVOLPROHREV," +
                    "INTERVVLHCOHR," +
                    "INTERVVLHCSUS," +
                    "INTERVVLHCEGAL," +
                    "DOBAREVERZOHR," +
                    "DOBAREVERZSUS," +
                    "DOBAREVERZEGAL," +
                    "STRMOCHLAZ," +
                    "PRECHODWPD " +
                "from " +
                    "RECIPE RP " +
                "where " +
                    "RP.FOLDERID={0}",
                folderId)
                );
        }

        private static DataTable getSwappedRowCol(String sqlStatement)
        {
            // Zero rows pass through: swapRowsColumns then returns the query's table unchanged, so
            // callers get the wide layout with no rows instead of NAME/VALUE rows.
            DataTable tbl = MsSql.getDataTable(sqlStatement);
            // A folder with two recipe rows is treated as an error rather than showing the first
            // one.
            if (tbl.Rows.Count > 1) throw new Exception("Select from RECIPE returns more than 1 row");
            return swapRowsColumns(tbl, new String[] { RowBase.COL_NAME_ROW_ID, RowBase.COL_NAME_FOLDER_ID }, RowRecipe.PropertiesDescription);
        }

        // from one row and X columns to X rows and tow columns
        private static DataTable swapRowsColumns(DataTable tbl, String[] hideColumns, Dictionary<String, String> substitutions = null)
        {
            // Example: one row with KOEFPROUD=1.5 and KOEFOHREV=2 becomes the rows (KOEFPROUD,
            // "1.5") and (KOEFOHREV, "2"); columns named in hideColumns are skipped.
            if (tbl.Rows.Count == 1)
            {
                DataTable resTbl = new DataTable();
                resTbl.Columns.Add("NAME", typeof(String));    // the first is description !
                resTbl.Columns.Add("VALUE", typeof(String));
                for (Int32 i = 0; i < tbl.Columns.Count; i++)
                {
                    String colName = tbl.Columns[i].ToString();
                    if (!hideColumns.Contains(colName))
                    {
                        // Values become text through ToString, so number and date formats follow
                        // the current culture, and DBNull becomes empty text.
                        resTbl.Rows.Add(new String[] { tbl.Columns[i].ToString(), tbl.Rows[0][i].ToString() });
                    }
                }
                return resTbl;
            }
            else
            {
                return tbl;
            }
        }

    }
}
