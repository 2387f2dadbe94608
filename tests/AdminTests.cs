/*
 * Tests the administrator actions on a sample repository copied for each test: entering admin
 * mode, resetting the database and deleting folders whose import failed. Each test imports into
 * the shared database before acting on it, then checks the outcome by counting rows through MsSql.
 */
using JalriVex.Cfg;
using JalriVex.Database;
using JalriVex.Redas;
using JalriVex.UI;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace JalriVex.Tests
{
    public class AdminTests
    {
        public AdminTests()
        {
            ProgramStart.Ensure();
        }

        [Fact]
        public void AdminModusNeedsTheRightPassword()
        {
            Assert.False(Form1.enterAdminModus(""));
            Assert.False(Form1.enterAdminModus("wrong"));
            Assert.False(Settings.IsAdminModus);
            Assert.True(Form1.enterAdminModus(Settings.SupervisorPassword));
            Assert.True(Settings.IsAdminModus);
            // Passing null leaves admin mode, so the static setting is off again for later tests.
            Form1.enterAdminModus(null);
            Assert.False(Settings.IsAdminModus);
        }
    
        [Fact]
        public async Task DatabaseResetEmptiesItAndAnImportFillsItAgain()
        {
            string repositoryFolder = ProgramStart.CopySampleRepository();
            await new RedasImporter().setRepositoryFolderAsync(repositoryFolder, true);
            Assert.Equal(3, MsSql.getRowsCount("FOLDERS"));

            Assert.True(Form1.resetDatabase());
            Assert.Equal(0, MsSql.getRowsCount("FOLDERS"));
            Assert.Equal(0, MsSql.getRowsCount("PROCESS"));

            // The same copied folder imports again after the reset, giving back one process per
            // sample folder.
            await new RedasImporter().setRepositoryFolderAsync(repositoryFolder);
            Assert.True(DB.checkTables(true));
            Assert.Equal(3, MsSql.getRowsCount("PROCESSES"));
        }

        [Fact]
        public async Task ProblematicFoldersAreFoundAndDeleted()
        {
            string repositoryFolder = ProgramStart.CopySampleRepository();
            // A RECIPE.DAT too short for its phases fails to import.
            string recipe = Directory.GetFiles(repositoryFolder.TrimEnd('\\'), "RECIPE.DAT", SearchOption.AllDirectories).OrderBy(f => f).First();
            // The file is cut to 50 bytes. The folder expected below, CHAM1\P0042, holds the first
            // RECIPE.DAT in path order.
            File.WriteAllBytes(recipe, File.ReadAllBytes(recipe).Take(50).ToArray());
            await new RedasImporter().setRepositoryFolderAsync(repositoryFolder, true);

            DB.Instance.Folders.ProblematicFolders = null;
            Assert.Equal(new[] { @"CHAM1\P0042" }, DB.Instance.Folders.ProblematicFolders.Select(f => f.SubFolder));
            Assert.True(Form1.deleteProblematicFolders());
            // Deleting the one failed folder leaves two of the three imported ones.
            Assert.Equal(2, MsSql.getRowsCount("FOLDERS"));
            Assert.Empty(DB.Instance.Folders.ProblematicFolders);
        }
    }
}
