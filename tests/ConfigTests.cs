/*
 * Checks that a setting written through CfgCache reaches the CONFIG table of the SQLite config
 * database and comes back after a cache Reset, and that with no licence stored the program reports
 * the Demo edition.
 */
using JalriVex.Cfg;
using Xunit;

namespace JalriVex.Tests
{
    public class ConfigTests
    {
        public ConfigTests()
        {
            ProgramStart.Ensure();
        }

        [Fact]
        public void SettingIsStoredInConfigDatabaseAndReadBack()
        {
            Assert.True(SQLliteDB.IsReady);
            // As the repository selection does: the stored folder is read before a new one is set.
            CfgCache.GetParameter(Settings.keyRepositoryFolder);
            CfgCache.SetParameter(Settings.keyRepositoryFolder, "/tmp/redas-test/");

            var stored = SQLliteFactory.Instance.getListString($"select HODNOTA from CONFIG where KLIC='{Settings.keyRepositoryFolder}'");
            Assert.Equal(new[] { "/tmp/redas-test/" }, stored);

            CfgCache.Reset();
            // Reset comes between the write and this read, so the expected value has to come from
            // what was stored.
            Assert.Equal("/tmp/redas-test/", CfgCache.GetParameter(Settings.keyRepositoryFolder));
        }

        [Fact]
        public void WithNoLicenceStoredTheProgramIsTheDemoEdition()
        {
            Assert.Equal(FennoBex.LicenseValueClient.Demo, CfgCache.GetLicGranted());
        }
    }
}
