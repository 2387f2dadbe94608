using JalriVex.Cfg;
using System;
using System.IO;
using Xunit;

// The program's state (config cache, database) is process-wide, as in the program itself.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalriVex.Tests
{
    /// <summary>
    /// What Program.Main does before the main window: logging under the application data folder
    /// (which creates that folder) and the local config database.
    /// </summary>
    internal static class ProgramStart
    {
        private static bool started;

        internal static void Ensure()
        {
            lock (typeof(ProgramStart))
            {
                if (started)
                    return;
                log4net.GlobalContext.Properties["LogFilePath"] = Settings.ApplicationDataFolder;
                log4net.Config.XmlConfigurator.Configure();
                SQLliteDB.CheckAndInitDatabase();
                started = true;
            }
        }

        internal static readonly string SampleRepository = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "data", "redas"));

        /// <summary>
        /// Copies the sample repository tests/data/redas to a new temporary folder and stores that
        /// folder as the repository, as the folder selection does (with a trailing '\').
        /// </summary>
        internal static string CopySampleRepository()
        {
            string target = Path.Combine(Path.GetTempPath(), "JalriVex-redas-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(SampleRepository, "*", SearchOption.AllDirectories))
            {
                string copy = target + file.Substring(SampleRepository.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string repositoryFolder = target + @"\";
            CfgCache.SetParameter(Settings.keyRepositoryFolder, repositoryFolder);
            return repositoryFolder;
        }
    }
}
