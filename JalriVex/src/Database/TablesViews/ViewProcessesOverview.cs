/*
 * Summarises the PROCESSES view per chamber, species and dimension. It counts the processes with
 * elapsed time and gives their average phase count and duration, plus the first and last start.
 * getRow fills only the base row fields.
 */
using JalriVex.Database.Rows;
using System.Data.Common;
using System.Reflection;

namespace JalriVex.Database.TablesViews
{
    internal class ViewProcessesOverview : TbBase<RowProcesses>
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal ViewProcessesOverview()
            : base("PROCESSESOVERVIEW")
        {

        }
        internal override RowProcesses getRow(DbDataReader dataReader)
        {
            RowProcesses record = new RowProcesses();
            fillBaseRow(dataReader, record);
            return record;
        }

        internal static string CreateCommand
        {
            get
            {
                // Selects from PROCESSES, so that view must be created first. SUMDOBAFAZE>0 leaves
                // out folders with no PROCESS rows or with a maximum ELAPSED of zero or less.
                return @"create view PROCESSESOVERVIEW as
                select 
                    CHAMBER,
                    SPECIEANY,
                    DIMENSION,
                    count(*) COUNTDETAIL,
                    avg(COUNTFAZE) AVGFAZESCOUNT,
                    avg(SUMDOBAFAZE) AVGDOBAFAZE,
                    min(DATETIMESTART) FIRSTDATE,
                    max(DATETIMESTART) LASTDATE
                from 
                    PROCESSES
                where 
                    SUMDOBAFAZE>0
                group by 
                    CHAMBER,SPECIEANY,DIMENSION";
            }
        }

        /// <summary>
        /// Empty, so no column of this view is hidden.
        /// </summary>
        internal static readonly string[] HideColumns = { };
    }
}
