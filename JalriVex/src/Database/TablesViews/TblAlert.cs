/*
 * Queries the alerts of one folder in date order, with alarm descriptions in the configured
 * language, and returns the rows as paged data tables.
 */
using JalriVex.Cfg;
using System.Data;
using System.Linq;
using System.Reflection;

namespace JalriVex.Database.TablesViews
{
    class TblAlert
    {
        /// Variables
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        internal static string[] HideColumns = new string[] { "ROWID", "FOLDERID", "ALARM", "EVENT", "EVENTDESCRIPTION" };

        /// Methods
        internal static DataTable[] GetDataTables(long folderId, int pageSize)
        {
            // Left outer joins keep alerts whose alarm has no matching enum row, and their
            // ALARMDESCRIPTION is then null. The description column suffix is taken from
            // CfgCache.Language at call time.
            string sql = $@"select 
                A.DATETIMECONVERTED, 
                A.ALARM,
                A.EVENT,
                EA.DESCRIPTION_{CfgCache.Language} ALARMDESCRIPTION
            from ALERT A
                left outer join ENUM_ALARM EA on EA.VALUE = A.ALARM
                left outer join ENUM_ALARMEVENT AE on AE.VALUE = A.EVENT
            where A.FOLDERID={folderId}                        
            order by DATETIMECONVERTED";

            return MsSql.getDataTables(sql, pageSize, null);
        }
    }
}
