
/*
 * Maps each DatabaseTable value to the kind of database object it is, so callers can tell base
 * tables from views before querying or creating them.
 */
namespace JalriVex.Database
{
    public static class Extender
    {
        /// <summary>
        /// Extension method, called as dbTable.getDatabaseObjectType(). Processes and
        /// ProcessesOverview give View. Any member not listed in either case group gives Unknown,
        /// which MsSql.getObjectType turns into an empty type code.
        /// </summary>
        internal static DatabaseObjectType getDatabaseObjectType(this DatabaseTable dbTable)
        {
            switch (dbTable)
            {
                case DatabaseTable.Folders:
                case DatabaseTable.Files:
                case DatabaseTable.Process:
                case DatabaseTable.Recipe:
                case DatabaseTable.Faze:
                case DatabaseTable.Stack:
                case DatabaseTable.Processdat:
                case DatabaseTable.Param:
                case DatabaseTable.Intervenc:
                case DatabaseTable.Alert:
                case DatabaseTable.Config:
                case DatabaseTable.Pricelist:
                    {
                        return DatabaseObjectType.Table;
                    }
                case DatabaseTable.Processes:
                case DatabaseTable.ProcessesOverview:
                    {
                        return DatabaseObjectType.View;
                    }
                default:
                    {
                        return DatabaseObjectType.Unknown;
                    }
            }
        }
    }
}
