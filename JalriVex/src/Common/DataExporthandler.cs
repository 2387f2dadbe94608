/*
 * Callback type that carries the export format picked from a grid's context menu.
 */
using JalriVex.Enums;

namespace JalriVex.Common
{
    public delegate void DataExporthandler(ExportFormat exportFormat);
}
