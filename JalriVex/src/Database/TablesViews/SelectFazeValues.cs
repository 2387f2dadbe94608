/*
 * Reads the phase rows stored for one folder in FAZE as a DataTable, in ROWID order, with each
 * measured value rounded to a fixed number of decimals and a phase description in the configured
 * language.
 */
using System.Data;

using JalriVex.Cfg;

namespace JalriVex.Database.TablesViews
{
    class SelectFazeValues
    {
		internal static readonly string[] HideColumns = new string[] { "ROWID", "FAZE", "FOLDERID" };

		internal static DataTable GetDataTable(int folderId)
		{

			return MsSql.getDataTable(string.Format(
				@"select 
                --F.RECIPEID ,
                F.FAZE ,
                EF.DESCRIPTION_{0} FAZE_TYPE,
                cast(F.VLHK as DECIMAL(10,1)) VLHK,
                cast(F.TS 	as DECIMAL(10,1)) TS,
                cast(F.PR 	as DECIMAL(10,1)) PR,
                cast(F.TM 	as DECIMAL(10,1)) TM,
                cast(F.RH 	as DECIMAL(10,1)) RH,
                cast(F.UGL 	as DECIMAL(10,1)) UGL,
                cast(F.SPAD as DECIMAL(10,1)) SPAD,
                cast(F.OTAC as DECIMAL(10,0)) OTAC,
                iif((R.JEVLHKOSTNI=1) and (F.FAZE=6), null ,cast(F.DOBA as DECIMAL(10,2))) DOBA
            from FAZE F
                join RECIPE R on R.FOLDERID={1}
                left outer join ENUM_PHASE EF on EF.VALUE = F.FAZE
                
            where F.FOLDERID={2}                        
            order by F.ROWID"
				, CfgCache.Language, folderId, folderId));
		}
	}

}
