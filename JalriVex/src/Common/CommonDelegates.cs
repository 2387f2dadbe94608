/*
 * Declares two delegates: one receives a StreamWriter, the other a sender and folder id.
 */
using System.IO;

namespace JalriVex.Common
{
    internal delegate void HandlerDataExport(StreamWriter sw);
    public delegate void HandlerDetail(object sender, int folderId);
}
