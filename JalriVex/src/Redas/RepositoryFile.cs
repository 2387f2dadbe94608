using System;
using System.IO;
using System.Runtime.CompilerServices;
using JalriVex.Cfg;
using JalriVex.Enums;
using log4net;

namespace JalriVex.Redas
{
    class RepositoryFile
    {
        internal string Name { get; set; }
        internal string OnlyName { get; set; }
        internal string FullName { get; set; }
        internal string FileType { get; set; }
        internal string DirectoryName { get; set; }
        internal DateTime CreationTime { get; set; }
        internal long FileSize { get; set; }

        internal FileStatus Status{ get; set; }
        internal string SubdirectoryName
        {
            get
            {
                // Yields the directory path after the repository root, e.g. root "c:\repo" and
                // directory "c:\repo\docs" give "\docs". A directory outside the root logs an
                // error and yields an empty string. A root written with '/' (Mono) is compared
                // as written with '\', as DirectoryName is.
                string repositoryFolder = CfgCache.GetParameter(Settings.keyRepositoryFolder).Replace('/', '\\');
                if (DirectoryName.StartsWith(repositoryFolder))
                    return DirectoryName.Substring(repositoryFolder.Length);
                log.Error("Directory " + DirectoryName + " is not part for repository " + CfgCache.GetParameter(Settings.keyRepositoryFolder));
                return "";
            }
        }
        internal RepositoryFile(FileInfo fInfo)
        {
        	Status = FileStatus.Unknown;
        	Name = fInfo.Name.ToLower();
            FileType = fInfo.Extension.ToUpper();
            // With no extension the whole name is kept; otherwise the trailing extension is
            // stripped, e.g. "Report.PDF" gives "report" and "a.dat.dat" gives "a.dat".
            OnlyName = FileType.Length == 0 ? Name : Name.Substring(0, Name.Length - FileType.Length);
            // Lower case where paths are case-insensitive (Windows). Elsewhere (Mono with
            // MONO_IOMAP) directories are found only in their own case, so it is kept, and '/' is
            // written as '\' as on Windows.
            DirectoryName = (Path.DirectorySeparatorChar == '\\' ? fInfo.DirectoryName.ToLower() : fInfo.DirectoryName).Replace('/', '\\');
            FullName = fInfo.FullName.ToLower();
            CreationTime = fInfo.CreationTime;
            FileSize = fInfo.Length;
        }
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
