using JalriVex.Cfg;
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
    }
}
