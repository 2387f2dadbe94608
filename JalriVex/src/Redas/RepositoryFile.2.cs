using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Enums;
using log4net;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace JalriVex.Redas
{
    /// <summary>
    /// Maintains data and provides services for relevant REDAS files for import
    /// </summary>
   internal class RepositoryFile
    {
        /// <summary>
        /// Name of the relevant file like Htrun.dat
        /// </summary>
        internal String Name { get; set; }
        /// <summary>
        /// get file name without suffix, like Htrun
        /// </summary>
        internal String OnlyName { get; set; }
        /// <summary>
        /// Full path of the relevant file
        /// </summary>
        internal String FullName { get; set; }
        /// <summary>
        /// suffix
        /// </summary>
        internal String FileType { get; set; }
        /// <summary>
        /// Folder name without file name
        /// </summary>
        internal String DirectoryName { get; set; }
        /// <summary>
        /// Creation date of the file
        /// </summary>
        internal DateTime CreationTime { get; set; }
        /// <summary>
        /// File size in bytes
        /// </summary>
       internal long FileSize { get; set; }
        /// <summary>
        /// Import state of the file
        /// </summary>
        internal FileStatus Status { get; set; }

        /// <summary>
        /// Get last subrepository name
        /// </summary>
        internal string SubdirectoryName
        {
            get
            {
                // DirectoryName is lower case, so it is compared with the configured path in lower
                // case too. The remainder is used as the subfolder: "C:\Repo\" with "c:\repo\cham1"
                // gives "cham1". Without a trailing separator in the setting, the result starts with
                // "\". integrateFolder joins repositoryFolder and this value.
                if (DirectoryName.StartsWith(CfgCache.GetParameter(Settings.keyRepositoryFolder).ToLower()))
                {
                    return DirectoryName.Substring(CfgCache.GetParameter(Settings.keyRepositoryFolder).Length);
                }
                else
                {
                    log.Error("Directory " + DirectoryName + " is not part for repository " + CfgCache.GetParameter(Settings.keyRepositoryFolder));
                    // Files outside the repository get "" and are grouped together as one folder.
                    return "";
                }
            }
        }

        /// <summary>
        /// Get singleton logging facility reference
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initialize with  information from file info
        /// </summary>
        /// <param name="fInfo"></param>
        internal RepositoryFile(FileInfo fInfo)
        {
            Status = FileStatus.Unknown;
            // Names and paths are stored in lower case so later comparisons ignore the case on
            // disk.
            Name = fInfo.Name.ToLower();
            // Extension includes the leading dot, for example ".DAT".
            FileType = fInfo.Extension.ToUpper();
            // Only the trailing extension is removed: "Htrun.dat" gives "htrun", "a.dat.dat" gives
            // "a.dat", and a name without an extension is kept whole.
            OnlyName = Name.Substring(0, Name.Length - FileType.Length);
            DirectoryName = fInfo.DirectoryName.ToLower();
            FullName = fInfo.FullName.ToLower();
            CreationTime = fInfo.CreationTime;
            FileSize = fInfo.Length;
        }
    }
}
