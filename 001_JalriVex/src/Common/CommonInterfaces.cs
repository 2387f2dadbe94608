using System.IO;

namespace JalriVex.Common
{
    internal delegate void HandlerDataExport(StreamWriter sw);
    /// <summary>
    /// Raised with the chosen format for an export.
    /// </summary>
    public delegate void DataExporthandler(Enums.ExportFormat exportFormat);//tlac pdf, uklad text excel
    public delegate void HandlerDetail(object sender, int folderId);
}
