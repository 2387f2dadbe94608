/*
 * Summarises the PROCESS log of one folder phase by phase. Rows are grouped by PHASE, and each
 * group is paired with the group whose first ROWID directly follows its last. Duration and
 * electricity, heat and water consumption come from that pair.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using System.Data;

namespace JalriVex.Database.TablesViews
{
    internal class SelectProcessValues
    {
        internal static readonly string[] HideColumns = { "PORADI", "FAZE" };

        internal static DataTable GetDataTable(int folderId)
        {
            return MsSql.getDataTable("select " +
                " ROW_NUMBER() OVER(ORDER BY v1.PHASE) AS PORADI," +
                " CAST(v1.PHASE/10 as INT) FAZE," +
                $" ef.DESCRIPTION_{CfgCache.Language} FAZE_TYPE," +
                $" CAST(DateDiff(HOUR, v1.ZACATEK, ISNULL(v2.ZACATEK, v1.KONEC)) as DECIMAL(30,{Settings.NumericDisplayScale})) DURATION," +
                $" CAST(ISNULL(v2.ELEKTROMIN, v1.ELEKTROMAX) - V1.ELEKTROMIN as DECIMAL(30,{Settings.NumericDisplayScale})) ELEKTRO_CONS," +
                $" CAST(ISNULL(v2.HEATMIN, v1.HEATMAX) - V1.HEATMIN as DECIMAL(30,{Settings.NumericDisplayScale})) HEAT_CONS," +
                $" CAST((ISNULL(v2.WATERMIN, v1.WATERMAX) - V1.WATERMIN) * {Settings.MoistenToWater} as DECIMAL(30,{Settings.NumericDisplayScale})) WATER_CONS" +
            " from" +
                " (select " +
                    " PHASE," +
                    " min(ROWID) PRVNI, " +
                    " max(ROWID) POSLEDNI , " +
                    " min(DATETIMECONVERTED) ZACATEK, " +
                    " max(DATETIMECONVERTED) KONEC, " +
                    " min(isnull(ITEM49,0)) ELEKTROMIN, " +
                    " max(isnull(ITEM49,0)) ELEKTROMAX, " +
                    " min(isnull(ITEM50,0)) HEATMIN, " +
                    " max(isnull(ITEM50,0)) HEATMAX, " +
                    " min(isnull(MOISTEN,0)) WATERMIN, " +
                    " max(isnull(MOISTEN,0)) WATERMAX" +
                " from " +
                    " PROCESS " +
                " where " +
                    $" folderid={folderId}" +
                " group by PHASE" +
                " ) V1" +
            " left outer join" +
                " (select " +
                    " PHASE," +
                    " min(ROWID) PRVNI, " +
                    " max(ROWID) POSLEDNI , " +
                    " min(DATETIMECONVERTED) ZACATEK, " +
                    " min(isnull(ITEM49,0)) ELEKTROMIN, " +
                    " max(isnull(ITEM49,0)) ELEKTROMAX, " +
                    " min(isnull(ITEM50,0)) HEATMIN, " +
                    " max(isnull(ITEM50,0)) HEATMAX, " +
                    " min(isnull(MOISTEN,0)) WATERMIN, " +
                    " max(isnull(MOISTEN,0)) WATERMAX" +
                " from " +
                    " PROCESS " +
                " where " +
                    $" folderid={folderId}" +
                " group by PHASE" +
                " ) V2 on v1.POSLEDNI+1 = v2.PRVNI" +
            " left outer join ENUM_PHASE EF on EF.VALUE*10 = V1.PHASE" +
            " order by v1.ZACATEK", null);
        }
    }
}
