/*
 * Holds one folder's row, with its repository path, subfolder, PLC number and import status, and
 * builds file paths from them.
 */
using JalriVex.Enums;
using System.ComponentModel;

namespace JalriVex.Database.Rows
{
    public class RowFolders : RoBase
    {
        [Description("Repository path")]
        internal string Repository { get; set; }

        [Description("Subfolder")]
        internal string SubFolder { get; set; }

        [Description("Number of PLC control unit")]
        internal int PLC { get; set; }
        [Description("Import status")]
        internal FileStatus Status { get; set; }

        /// <summary>
        /// Puts no separator between Repository and SubFolder, so C:\r\ + in + a.csv gives
        /// C:\r\in\a.csv. The default empty name gives a path ending in a backslash.
        /// </summary>
        internal string getFullName(string fileName="")
        {
            return Repository + SubFolder + "\\" + fileName;
        }

        internal RowFolders()
        {

            Repository = "";
            SubFolder = "";
            PLC = 0;
            Status = FileStatus.Unknown;
        }

    }
}
