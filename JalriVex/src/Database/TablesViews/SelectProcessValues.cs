/*
 * Builds one summary row per PHASE value recorded in PROCESS for a folder, giving the phase's
 * duration and the electricity, heat and water used, with a description in the configured
 * language. Each phase group (V1) is joined to the group (V2) whose first ROWID directly follows
 * its last ROWID, so a phase ends where the next one starts. A phase with no such follower falls
 * back to its own last timestamp and maximum counter values.
 */
using System.Data;

using JalriVex.Cfg;

namespace JalriVex.Database.TablesViews
{
    class SelectProcessValues
	{
		internal static readonly string[] HideColumns = new string[] { "PORADI", "FAZE" };

		internal static DataTable GetDataTable(int folderId)
		{

			return MsSql.getDataTable(string.Format(
				@"select 
                ROW_NUMBER() OVER(ORDER BY v1.PHASE) AS PORADI,
                CAST(v1.PHASE/10 as INT) FAZE,
                ef.DESCRIPTION_{0} FAZE_TYPE,
                CAST(DateDiff(HOUR, v1.ZACATEK, ISNULL(v2.ZACATEK, v1.KONEC)) as DECIMAL(30,{1})) DURATION,
                CAST(ISNULL(v2.ELEKTROMIN, v1.ELEKTROMAX) - V1.ELEKTROMIN as DECIMAL(30,{2})) ELEKTRO_CONS,
                CAST(ISNULL(v2.HEATMIN, v1.HEATMAX) - V1.HEATMIN as DECIMAL(30,{3})) HEAT_CONS,
                CAST((ISNULL(v2.WATERMIN, v1.WATERMAX) - V1.WATERMIN) * {4} as DECIMAL(30,{5})) WATER_CONS
            from
                (select 
	                PHASE,
	                min(ROWID) PRVNI, 
	                max(ROWID) POSLEDNI , 
	                min(DATETIMECONVERTED) ZACATEK, 
	                max(DATETIMECONVERTED) KONEC, 
                    min(isnull(ITEM49,0)) ELEKTROMIN, 
                    max(isnull(ITEM49,0)) ELEKTROMAX, 
                    min(isnull(ITEM50,0)) HEATMIN, 
                    max(isnull(ITEM50,0)) HEATMAX, 
                    min(isnull(MOISTEN,0)) WATERMIN, 
                    max(isnull(MOISTEN,0)) WATERMAX
                from 
	                PROCESS 
                where 
                    folderid={6}
                group by PHASE
                ) V1
            left outer join
                (select 
	                PHASE,
	                min(ROWID) PRVNI, 
	                max(ROWID) POSLEDNI , 
	                min(DATETIMECONVERTED) ZACATEK, 
                    min(isnull(ITEM49,0)) ELEKTROMIN, 
                    max(isnull(ITEM49,0)) ELEKTROMAX, 
                    min(isnull(ITEM50,0)) HEATMIN, 
                    max(isnull(ITEM50,0)) HEATMAX, 
                    min(isnull(MOISTEN,0)) WATERMIN, 
                    max(isnull(MOISTEN,0)) WATERMAX
                from 
	                PROCESS 
                where 
                    folderid={7}
                group by PHASE
                ) V2 on v1.POSLEDNI+1 = v2.PRVNI
            left outer join ENUM_PHASE EF on EF.VALUE*10 = V1.PHASE
            order by v1.ZACATEK"
				, CfgCache.Language, Settings.NumericDisplayScale, Settings.NumericDisplayScale, Settings.NumericDisplayScale, Settings.MoistenToWater, Settings.NumericDisplayScale, folderId, folderId));
		}
	}

}
