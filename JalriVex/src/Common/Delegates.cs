/*
 * Delegate signatures for progress-and-status messages, search criteria arrays, and per-file
 * reports that pair a FileStatus with a CheckResult.
 */
using JalriVex.Enums;

namespace JalriVex.Common {
    public delegate void HandlerMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0);
    public delegate void HandlerSearching(object sender, string[] chambers, string[] species, string[] dimensions);
    internal delegate void HandlerFileStatus(string fullName, FileStatus fileStatus, CheckResult checkResult);
}
