/*
 * Defines and reads the PROCESSES SQL view, which has one row per imported folder with at least
 * one phase. CreateCommand builds the view text from configuration. getRow turns a reader row into
 * a RowProcesses, with defaults for NULL columns. The static helpers query the view for a pick
 * list and for the date range of processes with elapsed time, so the view must exist before they
 * or getRow are used.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace JalriVex.Database.TablesViews
{
    internal class ViewProcesses : TbBase<RowProcesses>
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Hands the view name PROCESSES to the base class; getRow below supplies its row mapping.
        /// </summary>
        internal ViewProcesses()
            : base("PROCESSES")
        {
        }

        /// <summary>
        /// Placeholder {0} is the language suffix that chooses the SP.DESCRIPTION_ column. {5},
        /// {7}, {13} and {15} are the MoistenToWater factor, {17} and {18} the DATETIMECONVERTED
        /// column, {19} the ImportedOK status, and the rest decimal scales. Totals use
        /// NumericDisplayScale and per-volume ratios use twice that, so a scale of 2 gives
        /// ELEKTRO_CONS as DECIMAL(30,2) and ELEKTRO_KUBATURA as DECIMAL(30,4). The text is rebuilt
        /// on each read.
        /// </summary>
        internal static string CreateCommand
        {
            // Every join is a left join from FOLDERS, but the FC.POCET > 0 filter drops folders
            // that have no FAZE rows. Species falls back from the localized description to the
            // stacks' max SPECIE, then to the recipe DREVINA. Chamber falls back from PLCCHAMBER
            // to the folder PLC, and volume from PAT.VOLUME to PCD.KUBATURA. Per-volume columns
            // stay NULL unless that volume is above zero, so no division by zero occurs. Substring
            // drops the first SUBFOLDER character.
            get { return string.Format(@"create view PROCESSES as
                select 
                    F.ROWID ROWID,
                    F.ROWID FOLDERID,
                    F.SUBFOLDER DESCRIPTION,
                    PAT.SUMMARYEXCLUDE SUMMARYEXCLUDE,
                    substring(F.SUBFOLDER,2,200) SUBFOLDER,
                    CAST(isnull(SP.DESCRIPTION_{0},isnull(SK.SPECIE,R.DREVINA)) as VARCHAR(50)) SPECIEANY,
                    isnull(PLCH.CHAMBER,F.PLC) CHAMBER,
                    R.TLOUSTKA DIMENSION,
                    isnull(PAT.CATEGORY, 0) CATEGORY,
                    PAT.PHASESBITS PHASESBITS,
                    FC.POCET COUNTFAZE,
                    PR.ELAPSED SUMDOBAFAZE,
                    PR.DATETIMESTART DATETIMESTART,
                    PR.DATETIMEEND DATETIMEEND,
                    isnull(PAT.VOLUME,PCD.KUBATURA) KUBATURA,
                    CAST(PR.ELEKTROMAX as DECIMAL(30,{1})) ELEKTRO_CONS, 
                    CAST(PR.ELEKTROMAX * dbo.fn_get_price(2,PR.DATETIMESTART) as DECIMAL(30,{2})) ELEKTRO_CONS_MONEY, 
                    CAST(PR.HEATMAX as DECIMAL(30,{3})) HEAT_CONS, 
                    CAST(PR.HEATMAX * dbo.fn_get_price(3,PR.DATETIMESTART) as DECIMAL(30,{4})) HEAT_CONS_MONEY, 
                    CAST(PR.WATERMAX * {5} as DECIMAL(30,{6})) WATER_CONS,
                    CAST(PR.WATERMAX * {7} * dbo.fn_get_price(1,PR.DATETIMESTART) as DECIMAL(30,{8})) WATER_CONS_MONEY,
                    iif(isnull(PAT.VOLUME,PCD.KUBATURA) is not null AND isnull(PAT.VOLUME,PCD.KUBATURA) > 0,  CAST(PR.ELEKTROMAX/isnull(PAT.VOLUME,PCD.KUBATURA) as DECIMAL(30,{9})) , null) ELEKTRO_KUBATURA,
                    iif(isnull(PAT.VOLUME,PCD.KUBATURA) is not null AND isnull(PAT.VOLUME,PCD.KUBATURA) > 0,  CAST(PR.ELEKTROMAX/isnull(PAT.VOLUME,PCD.KUBATURA) * dbo.fn_get_price(2,PR.DATETIMESTART) as DECIMAL(30,{10})) , null) ELEKTRO_KUBATURA_MONEY,
                    iif(isnull(PAT.VOLUME,PCD.KUBATURA) is not null AND isnull(PAT.VOLUME,PCD.KUBATURA) > 0,  CAST(PR.HEATMAX/isnull(PAT.VOLUME,PCD.KUBATURA) as DECIMAL(30,{11})) , null) HEAT_KUBATURA,
                    iif(isnull(PAT.VOLUME,PCD.KUBATURA) is not null AND isnull(PAT.VOLUME,PCD.KUBATURA) > 0,  CAST(PR.HEATMAX/isnull(PAT.VOLUME,PCD.KUBATURA) * dbo.fn_get_price(3,PR.DATETIMESTART) as DECIMAL(30,{12})) , null) HEAT_KUBATURA_MONEY,
                    iif(isnull(PAT.VOLUME,PCD.KUBATURA) is not null AND isnull(PAT.VOLUME,PCD.KUBATURA) > 0,  CAST(PR.WATERMAX * {13}/isnull(PAT.VOLUME,PCD.KUBATURA) as DECIMAL(30,{14})) ,null) WATER_KUBATURA,
                    iif(isnull(PAT.VOLUME,PCD.KUBATURA) is not null AND isnull(PAT.VOLUME,PCD.KUBATURA) > 0,  CAST(PR.WATERMAX * {15}/isnull(PAT.VOLUME,PCD.KUBATURA) * dbo.fn_get_price(1,PR.DATETIMESTART) as DECIMAL(30,{16})) ,null) WATER_KUBATURA_MONEY,
                    left(PAT.NOTE,20) NOTE
                from  
                    FOLDERS F 
                    left outer join RECIPE R on R.FOLDERID=F.ROWID 
                    left outer join PROCESSDAT PCD on PCD.FOLDERID=F.ROWID 
                    left outer join PROCESSATTRIBUTES PAT on PAT.FOLDERID=F.ROWID 
                    left outer join ENUM_SPECIES SP on SP.VALUE=R.DREVINA
                    left outer join (select FOLDERID, count(*) POCET, sum(DOBA) SUMDOBA from FAZE group by FOLDERID) FC on FC.FOLDERID=F.ROWID
                    left outer join (select FOLDERID,
                                            min({17}) DATETIMESTART, 
                                            max({18}) DATETIMEEND, 
                                            max(ELAPSED) ELAPSED, 
                                            max(isnull(ITEM49,0)) ELEKTROMAX, 
                                            max(isnull(ITEM50,0)) HEATMAX, 
                                            max(isnull(MOISTEN,0)) WATERMAX, 
			                                count(*) POCET
                                      from PROCESS group by FOLDERID
                                    ) PR on PR.FOLDERID=F.ROWID
                    left outer join (select FOLDERID,count(*) POCET, max(SPECIE) SPECIE from STACKS group by FOLDERID) SK on SK.FOLDERID = F.ROWID
                    left outer join PLCCHAMBER PLCH on PLCH.PLC = F.PLC
                where
                    F.STATUS={19} AND
                    FC.POCET > 0",

                    CfgCache.Language,                                          //0
                    Settings.NumericDisplayScale, Settings.NumericDisplayScale, //1, 2
                    Settings.NumericDisplayScale, Settings.NumericDisplayScale, //3, 4
                    Settings.MoistenToWater, Settings.NumericDisplayScale,      //5, 6
                    Settings.MoistenToWater, Settings.NumericDisplayScale,      //7, 8
                    2*Settings.NumericDisplayScale, 2*Settings.NumericDisplayScale,           //9, 10
                    2*Settings.NumericDisplayScale, 2*Settings.NumericDisplayScale,           //11, 12
                    Settings.MoistenToWater, 2*Settings.NumericDisplayScale,    //13, 14
                    Settings.MoistenToWater, 2*Settings.NumericDisplayScale,    //15, 16
                    "DATETIMECONVERTED", "DATETIMECONVERTED", (int)Enums.FileStatus.ImportedOK);      //17, 18, 19
            }
        }

        /// <summary>
        /// Both lists name view columns to hide. This one drops the money columns and keeps the
        /// absolute figures, and both lists drop the ids, the folder text and the flag columns.
        /// </summary>
        internal static readonly string[] HideColumnsMoney = { "ROWID", "FOLDERID", "DESCRIPTION", "DATETIMEEND", "SUBFOLDER",
            "SUMMARYEXCLUDE", "PHASESBITS", "COUNTPROCESS", "WATER_KUBATURA", "WATER_CONS_MONEY",
            "ELEKTRO_CONS_MONEY", "HEAT_CONS_MONEY", "WATER_KUBATURA_MONEY", "ELEKTRO_KUBATURA_MONEY", "HEAT_KUBATURA_MONEY"
        };
        /// <summary>
        /// Counterpart of the list above: it hides the absolute consumption columns so the money
        /// columns remain.
        /// </summary>
        internal static readonly string[] HideColumnsAbsolute = { "ROWID", "FOLDERID", "DESCRIPTION", "DATETIMEEND", "SUBFOLDER",
               "SUMMARYEXCLUDE", "PHASESBITS", "COUNTPROCESS", "WATER_KUBATURA", "WATER_CONS",
            "ELEKTRO_CONS", "HEAT_CONS", "WATER_KUBATURA","ELEKTRO_KUBATURA", "HEAT_KUBATURA"
           };

        /// <summary>
        /// Each column is read by name, with DBNull mapped to 0, an empty string or
        /// Settings.MsSqlDateTimeMinValue. If any read or conversion throws, the error is logged
        /// and the record is returned with the fields set up to that point, so callers always get a
        /// non-null row.
        /// </summary>
        internal override RowProcesses getRow(DbDataReader dataReader)
        {
            RowProcesses record = new RowProcesses();

            try
            {
                fillBaseRow(dataReader, record);
                record.Chamber = dataReader["CHAMBER"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["CHAMBER"]);
                record.SpecieAny = dataReader["SPECIEANY"].Equals(DBNull.Value) ? "" : dataReader["SPECIEANY"].ToString();
                record.Dimension = dataReader["DIMENSION"].Equals(DBNull.Value) ? "" : dataReader["DIMENSION"].ToString();
                record.Note = dataReader["NOTE"].Equals(DBNull.Value) ? "" : dataReader["NOTE"].ToString();
                record.Category = dataReader["CATEGORY"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["CATEGORY"]);
                record.FazesCount = dataReader["COUNTFAZE"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dataReader["COUNTFAZE"]);
                record.FazesDoba = dataReader["SUMDOBAFAZE"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["SUMDOBAFAZE"]);
                // DateTime is not nullable here, so a NULL start or end date is replaced by
                // Settings.MsSqlDateTimeMinValue.
                record.StartDate = dataReader["DATETIMESTART"].Equals(DBNull.Value) ? Settings.MsSqlDateTimeMinValue : (DateTime)dataReader["DATETIMESTART"];
                record.EndDate = dataReader["DATETIMEEND"].Equals(DBNull.Value) ? Settings.MsSqlDateTimeMinValue : (DateTime)dataReader["DATETIMEEND"];
                // KUBATURA is NULL when neither PAT.VOLUME nor PCD.KUBATURA is set, and then
                // becomes 0 here.
                record.Kubatura = dataReader["KUBATURA"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["KUBATURA"]);
                record.ElektroConsumption = dataReader["ELEKTRO_CONS"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["ELEKTRO_CONS"]);
                record.HeatConsumption = dataReader["HEAT_CONS"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["HEAT_CONS"]);
                record.WaterConsumption = dataReader["WATER_CONS"].Equals(DBNull.Value) ? 0 : Convert.ToDouble(dataReader["WATER_CONS"]);
                // The && short-circuits, so a NULL flag yields false without Convert.ToBoolean
                // ever seeing DBNull.
                record.SummaryExclude = !dataReader["SUMMARYEXCLUDE"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["SUMMARYEXCLUDE"]);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return record;
        }
        internal static System.Data.DataTable getSimpleList()
        {
            // Each label is the start, the species and CH plus the chamber, with ? for a missing
            // part and -1 for a missing chamber; a row with no start, no species and chamber 3
            // reads "? ? CH3". Rows are sorted by that text, so the order follows the string form
            // of the start date.
            return MsSql.getDataTable(string.Format("select FOLDERID, isnull(cast(DATETIMESTART as VARCHAR(20)),'?') + ' ' + isnull(SPECIEANY,'?') + ' '  + 'CH' + cast(isnull(CHAMBER,-1) as VARCHAR(20))  DESCRIPTION from PROCESSES order by DESCRIPTION"));
        }

        //calculated as day of earliest Process date
        internal static DateTime getMinDate()
        {
            // The fallback is the day after Settings.MsSqlDateTimeMinValue; it is kept, and the
            // error logged, when the query or the DateTime cast throws.
            DateTime ret = Settings.MsSqlDateTimeMinValue.Date.AddDays(1);

            try
            {
                // Only processes with SUMDOBAFAZE above zero count, the same filter that
                // PROCESSESOVERVIEW applies.
                DateTime resultDateTime = (DateTime)MsSql.execScalar(string.Format("select min(DATETIMESTART) from PROCESSES where SUMDOBAFAZE>0"));

                ret = resultDateTime.Date;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return ret;
        }
        //calculated as first day after latest Process date
        internal static DateTime getMaxDate()
        {
            // The fallback is the day before Settings.MsSqlDateTimeMaxValue, kept when the query
            // or the cast throws.
            DateTime ret = Settings.MsSqlDateTimeMaxValue.Date.AddDays(-1);

            try
            {
                DateTime resultDateTime = (DateTime)MsSql.execScalar(string.Format("select max(DATETIMESTART) from PROCESSES where SUMDOBAFAZE>0"));

                // Midnight of the next day makes the bound exclusive: a latest start at 14:30
                // yields midnight of the following day, so any time on the last day falls below
                // it.
                ret = resultDateTime.Date.AddDays(1);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return ret;
        }
    }
}
