using JalriVex.Cfg;
using JalriVex.Database;
using JalriVex.Enums;
using JalriVex.Redas;
using JalriVex.UI.Prompt;
using FennoBex;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// Import of the REDAS repository: choosing its folder, adding the new processes (on demand
    /// and at start) and the list of the files imported.
    /// </summary>
    public partial class Form1
    {
        private readonly RedasImporter redasImporter = new RedasImporter();
        private readonly ListView listViewImportFiles = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private bool importRunning;

        partial void initImport()
        {
            menuFile.DropDownItems.Add(new ToolStripMenuItem("Vybrat adresář s archivy REDAS ...", null, (s, e) => selectRepositoryFolder()));
            menuFile.DropDownItems.Add(new ToolStripMenuItem("Přidat nová sušení z archivu", null,
                (s, e) => importRepository(CfgCache.GetParameter(Settings.keyRepositoryFolder), false)));

            listViewImportFiles.Columns.Add("Soubor", 700);
            listViewImportFiles.Columns.Add("Stav", 250);
            var tabImport = new TabPage("Import souborů");
            tabImport.Controls.Add(listViewImportFiles);
            tabControl.TabPages.Add(tabImport);

            redasImporter.eStatusBarMessage += statusBarMessage;
            redasImporter.OnFileStatusChanged += importFileStatusChanged;
            redasImporter.OnReloadRequest += async (s, e) =>
            {
                // With no data yet the check at start left the views out: the first import
                // completes the database before the tabs load again. The import's last message
                // (e.g. the demo limit) stays in the status strip.
                if (!DB.IsReady)
                {
                    string importMessage = statusLabel.Text;
                    await Task.Run(() => DB.checkTables(true));
                    statusBarMessage(importMessage);
                }
                reloadAll();
            };
        }

        /// <summary>
        /// Adds the new processes of the stored repository at start, unless the setting
        /// NoAutoCheckRep says not to. An empty database (not ready for want of data) is filled
        /// so too; with no SQL server there is nothing to do.
        /// </summary>
        partial void databaseReady(bool ready)
        {
            string repositoryFolder = CfgCache.GetParameter(Settings.keyRepositoryFolder);
            if (MsSql.IsReady && !string.IsNullOrEmpty(repositoryFolder) && !CfgCache.NoAutoCheckRep)
                importRepository(repositoryFolder, false);
        }

        private void selectRepositoryFolder()
        {
            string repositoryFolder = CfgCache.GetParameter(Settings.keyRepositoryFolder);
            // The warning is shown when a repository is already set: its data are replaced.
            if (RepositoryFolderSelection.SelectFolder(!string.IsNullOrEmpty(repositoryFolder), out string folder)
                && folder != repositoryFolder)
            {
                CfgCache.SetParameter(Settings.keyRepositoryFolder, folder);
                importRepository(folder, true);
            }
        }

        /// <summary>
        /// Runs on the UI thread, as the importer expects (it lets the window live with
        /// Application.DoEvents); one import at a time.
        /// </summary>
        private async void importRepository(string repositoryFolder, bool repositoryReset)
        {
            if (importRunning || string.IsNullOrEmpty(repositoryFolder))
                return;
            importRunning = true;
            listViewImportFiles.Items.Clear();
            try
            {
                await redasImporter.setRepositoryFolderAsync(repositoryFolder, repositoryReset);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                statusBarMessage(ex.Message);
            }
            finally
            {
                importRunning = false;
            }
        }

        private void importFileStatusChanged(string fullName, FileStatus fileStatus, CheckResult checkResult)
        {
            if (postedToUiThread(() => importFileStatusChanged(fullName, fileStatus, checkResult)))
                return;
            ListViewItem item = listViewImportFiles.Items[fullName];
            if (item == null)
            {
                item = listViewImportFiles.Items.Add(fullName, fullName, -1);
                item.SubItems.Add("");
            }
            item.SubItems[1].Text = fileStatus.GetDescription();
            item.EnsureVisible();
        }
    }
}
