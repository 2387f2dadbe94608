using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database;
using JalriVex.Database.Rows;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JalriVex.Redas
{
    /// <summary>
    /// Manages and provides the import of redas files from repository into database
    /// </summary>
    internal class RedasImporter
    {
        /// <summary>
        /// Get singleton logging facility reference
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// recognizes REDAS repository subfolders contain informations to be imported 
        /// </summary>
        private String[] searchingPatterns;
        /// <summary>
        /// Root folder of the REDAS repository, set when an import starts
        /// </summary>
        private String repositoryFolder = "";

        /// <summary>
        /// Root folder name of REDAS repository
        /// </summary>
        internal string RepositoryFolder
        {
            get { return repositoryFolder; }
        }

        /// <summary>
        /// List of files found in selected REDAS repository folder
        /// </summary>
        private List<RepositoryFile> repositoryFiles = new List<RepositoryFile>();
        /// <summary>
        /// A collection of new redas process folders, not integrated in database
        /// </summary>
        private List<String> newFolders = new List<string>();
        /// <summary>
        /// unidirectional connecter for file processing messages
        /// </summary>
        internal event HandlerFileStatus OnFileStatusChanged;
        /// <summary>
        /// unidirectional connection to forward messages
        /// </summary>
        internal event HandlerMessage eStatusBarMessage;
        /// <summary>
        /// submit message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="incrementProgressBar"></param>
        /// <param name="initProgressBar"></param>
        internal void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }
        /// <summary>
        /// Request application to filter visible processes after import 
        /// </summary>
        internal event System.EventHandler OnReloadRequest;
        // import to database, informs only after all worker threads are completed.

        /// <summary>
        /// Is demo mode limiting import of repository process aquired
        /// </summary>
        private bool isDemo { get => CfgCache.GetLicGranted() == FennoBex.LicenseValueClient.Demo; }


        /// <summary>
        /// Builds the file search patterns from the settings
        /// </summary>
        public RedasImporter()
        {
            // Search patterns are the DBF patterns followed by the BIN patterns, and getDataFiles
            // scans in this order. With 2 DBF and 1 BIN pattern the array has 3 entries.
            searchingPatterns = new String[Settings.DbfFiles.Length + Settings.BinFiles.Length];
            Array.Copy(Settings.DbfFiles, 0, searchingPatterns, 0, Settings.DbfFiles.Length);
            Array.Copy(Settings.BinFiles, 0, searchingPatterns, Settings.DbfFiles.Length, Settings.BinFiles.Length);
        }

        /// <summary>
        /// Define the new root folder for REDAS repository.
        /// Starts repository scan and import new folders.
        /// </summary>
        /// <param name="folderName"></param>
        internal async Task setRepositoryFolderAsync(string folderName, bool repositoryReset = false)
        {
            repositoryFolder = folderName;
            // integrate new processes

            if (repositoryReset)
            {
                if (!DB.Instance.deleteRepositoryData())
                {
                    log.Error("Delete data not successful !");
                }
            }
            // analyze files ans subdirectories
            repositoryFiles = await scanRepositoryAsync(repositoryFolder);
            // search new folders ( not in database )
            newFolders = await SelectNewFoldersAsync(repositoryFiles);
            // The demo limit is checked against this running total, so folders already stored in
            // the database count toward it.
            long importedCount = DB.Instance.Folders.getRowsCount();

            log.Info(String.Format("Integrating {0} files of {1} folders", repositoryFiles.Count, newFolders.Count));
            // Sets up the progress bar with one step per new folder plus one, and advances it by
            // one at once. integrateFolder advances it by one for each folder.
            eMessage("", 1, newFolders.Count + 1);
            Application.DoEvents();
            // integrate
            foreach (String folder in newFolders)
            {
                // In demo mode, folders over the limit are skipped but not recorded. They stay
                // outside the database and are found as new again on the next scan.
                if (isDemo == false || importedCount < Settings.MaxCountFolderDemoVersion)
                {
                    Application.DoEvents();
                    integrateFolder(folder);
                    importedCount++;
                    // RunSynchronously runs each step on the current thread, one after another.
                    // All three run only after integrateFolder has finished the files of this
                    // folder.
                    Task[] steps = {
                        new Task(() => DB.Instance.ProcessAttributes.updatePhasesBits(folder)),
                        new Task(() => DB.Instance.ProcessStatistics.InsertStatistics(folder)),
                        new Task(() => DB.Instance.Htrun.EvaluateHtRunTime(folder)) };
                    foreach (Task step in steps)
                        step.RunSynchronously();
                    // A step that threw keeps its exception in its task: it is logged, and the
                    // folder's import has failed.
                    Task failed = steps.FirstOrDefault(s => s.IsFaulted);
                    if (failed != null)
                        log.Error(failed.Exception);
                    // The import of the folder has ended: the PROCESSES view lists it from now on.
                    DB.Instance.Folders.setStatus(DB.Instance.Folders.getRowId(folder, false), failed == null ? FileStatus.ImportedOK : FileStatus.ImportingError);
                }
            }
            // Every PLC the import met gets a chamber (the PROCESSES view joins PLCCHAMBER).
            DB.Instance.PlcChamber.checkMissingPlcChambersAssignments();
            if (isDemo && importedCount >= Settings.MaxCountFolderDemoVersion)
            {
                eMessage(String.Format("DEMO-version  - only first {0} processes are imported.", importedCount));
            }
            else
            {
                eMessage(String.Format("All {0} processes from repository '{1}' are imported", importedCount, repositoryFolder));
            }
            // Raised once, after all folders are handled, with null event arguments.
            OnReloadRequest?.Invoke(this, null);
        }

        /// <summary>
        /// Finds new redas folders for proceess data in file repository not already stored in database.
        /// </summary>
        /// <param name="foundFiles"></param>
        internal async Task<List<String>> SelectNewFoldersAsync(List<RepositoryFile> foundFiles)
        {
            // Gives each subdirectory name once. Files outside the configured repository all share
            // the name "", so "" can show up here as a folder.
            List<String> repositorySubfolders = foundFiles
                .GroupBy(f => f.SubdirectoryName) // find unque folders, whithin
                .Select(g => g.First())           // add 1 (first) file to grouo
                .Select(r => r.SubdirectoryName)  // select only folder name.
                .ToList();                       // and return the list of folders
            List<String> dbFolders = DB.Instance.Folders.getAllSubfolders();
            // Plain string equality, so it is case-sensitive. RepositoryFile builds subdirectory
            // names in lower case.
            return repositorySubfolders.Where(f => dbFolders.All(i => i != f)).ToList();
        }
        /// <summary>
        /// Scans CHAM* subdirectories of the repository for REDAS files.
        /// </summary>
        /// <param name="startFolder"></param>
        private async Task<List<RepositoryFile>> scanRepositoryAsync(String startFolder)
        {
            List<RepositoryFile> res = new List<RepositoryFile>();

            try
            {
                // A missing or unreadable start folder is caught below. The result is then
                // whatever was collected, possibly an empty list.
                DirectoryInfo di = new DirectoryInfo(startFolder);
                // Get all subdirectories
                DirectoryInfo[] subDirs = di.GetDirectories();
                // The progress bar gets one step per subdirectory. Ignored, non-CHAM
                // subdirectories still advance it.
                eMessage("Searching for REDAS data in folder '" + startFolder + "'", 0, subDirs.Length);

                // Each subdirectory is scanned on a thread-pool task, so eMessage and its handlers
                // run off the UI thread here.
                await Task.WhenAll(subDirs.Select(d => Task.Run(() =>
                {
                    eMessage("", 1);
                    Application.DoEvents();
                    // The prefix check is case-insensitive, so "cham1" and "CHAM1" are both
                    // scanned.
                    if (d.Name.ToUpper().StartsWith("CHAM"))
                    {
                        List<RepositoryFile> files = getDataFiles(d.FullName, true);
                        // ensure thread safety
                        lock (res)
                        {
                            // List<T> is not thread-safe for concurrent AddRange. The order of
                            // files in res depends on which task finishes first.
                            res.AddRange(files);
                        }
                    }
                    else
                    {
                        log.Warn("Subdirectory '" + d.FullName + "' ignored becuase of invalid name (only CHAM* subfolders are processed)");
                    }
                })));
                log.Info(String.Format("{0} files found in repository '{1}'", res.Count, startFolder));
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return res;
        }


        /// <summary>
        /// Lists all REDAS *.DBF &/or *.DAT files in Specified Directory.
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="includeSubdirectories"></param>
        /// <returns></returns>
        private List<RepositoryFile> getDataFiles(String folderName, Boolean includeSubdirectories = false)
        {
            List<RepositoryFile> res = new List<RepositoryFile>();

            try
            {
                DirectoryInfo di = new DirectoryInfo(folderName);
                foreach (String pattern in searchingPatterns)
                {
                    // A file that matches more than one pattern is added once for each pattern it
                    // matches.
                    foreach (FileInfo fi in di.GetFiles(pattern, includeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                    {
                        res.Add(new RepositoryFile(fi));
                        Application.DoEvents();
                    }
                }
            }
            catch (Exception e)
            {
                // Files collected before the failing pattern are still returned.
                log.Error(e);
            }
            return res;
        }

        /// <summary>
        /// Integrates redas files located in specified subfolder of repositories root directory 
        /// </summary>
        /// <param name="subFolder"></param>
        private void integrateFolder(string subFolder)
        {
            // files
            List<RepositoryFile> filesToProcess = getDataFiles(repositoryFolder + subFolder, false);

            // Registers the folder row if it does not exist yet
            DB.Instance.Folders.getRowId(subFolder);

            eMessage("Integrating folder '" + subFolder + "'", 1);
            Application.DoEvents();
            // Files run in parallel. The per-type locks in integrateFile let only one file of a
            // kind import at a time, while different kinds may overlap.
            Parallel.ForEach(filesToProcess, f =>
            {
                Application.DoEvents();
                Int64 fileId;
                RowFiles row;

                // Registering the file row and reading it back happen under one static lock, so
                // concurrent files cannot interleave between the two calls.
                lock (lockageFILES)
                {
                    fileId = TblFiles.getRowId(f.SubdirectoryName, f.Name, f.CreationTime, f.FileSize, true); // registers new FILE row if it doesn't exist and returns its Id
                    row = DB.Instance.Files.getRowById(fileId);
                }
                // Listeners get two notifications per file: Importing now and the final status
                // afterwards. Both carry CheckResult from the row read before the import.
                TblFiles.setStatus(fileId, FileStatus.Importing);
                OnFileStatusChanged?.Invoke(f.FullName, FileStatus.Importing, row.CheckResult);

                FileStatus status = integrateFile(row);
                TblFiles.setStatus(fileId, status);
                OnFileStatusChanged?.Invoke(f.FullName, status, row.CheckResult);
            });
        }
        /// <summary>
        /// Evaluates whether a file is a REDAS DBF or a supported DAT file (RECIPE, PARAM, PROCESS, HTRUN) and imports it into the database
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private FileStatus integrateFile(RowFiles row)
        {
            // Every branch below overwrites this value.
            FileStatus status = FileStatus.Importing;
            {
                // dbf pattern,  DBase =*.DBF,  HTRUN=*.DAT
                switch (row.FileType)
                {
                    case "DBF":
                        lock (lockageDBF)
                        {
                            // True maps to ImportedOK and false to ImportingError. The upper-cased
                            // base name picks the DBF import.
                            status = DB.Instance.redasDbfImport.importDBF(row.OnlyName.ToUpper(), row.FullName, row.FolderId) ? FileStatus.ImportedOK : FileStatus.ImportingError;
                        }
                        break;
                    case "DAT":
                        // DAT files are dispatched by their base name.
                        switch (row.OnlyName.ToUpper())
                        { // very local limitation of lock manager
                            case "RECIPE":
                                lock (lockageRECIPE)
                                {
                                    status = DB.Instance.Recipe.integrate(row.FullName, row.FolderId) ? FileStatus.ImportedOK : FileStatus.ImportingError;
                                } break;
                            case "PARAM":
                                lock (lockagePARAM)
                                {
                                    status = DB.Instance.Param.integrate(row.FullName, row.FolderId) ? FileStatus.ImportedOK : FileStatus.ImportingError;
                                } break;
                            case "PROCESS":
                                lock (lockagePROCESS)
                                {
                                    status = DB.Instance.ProcessDat.integrate(row.FullName, row.FolderId) ? FileStatus.ImportedOK : FileStatus.ImportingError;
                                } break;
                            case "HTRUN":
                                // HTRUN uses the same lock as PROCESS, so these two imports never
                                // run at the same time.
                                lock (lockagePROCESS)
                                {
                                    status = DB.Instance.Htrun.integrate(row.FullName, row.FolderId) ? FileStatus.ImportedOK : FileStatus.ImportingError;
                                } break;
                            // Unknown DAT names are only logged at Info level and marked
                            // NotSuported.
                            default:
                                log.Info("File '" + row.FullName + "' is not supported - further processing ignored.");
                                status = FileStatus.NotSuported;
                                break;
                        }
                        break;
                    default:
                        log.Info("File '" + row.FullName + "' is not supported - further processing ignored.");
                        status = FileStatus.NotSuported;
                        break;
                }
            }
            return status;
        }
        /// <summary>
        /// The locks are static, so they serialize work across all RedasImporter instances.
        /// </summary>
        private static object lockageFILES = new object { };
        private static object lockageDBF = new object { };
        private static object lockageRECIPE = new object { };
        private static object lockagePARAM = new object { };
        private static object lockagePROCESS = new object { };
    }
}
