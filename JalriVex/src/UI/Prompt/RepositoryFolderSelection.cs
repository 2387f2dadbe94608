/*
 * Lets the user pick the repository folder, starting from the configured one and optionally after
 * a warning. It returns the normalised path through an out parameter, and returns true only when a
 * new folder was accepted.
 */
using JalriVex.Cfg;
using JalriVex.Lang;
using System.IO;
using System.Windows.Forms;

namespace JalriVex.UI.Prompt
{
    internal static class RepositoryFolderSelection
    {
        internal static bool SelectFolder(bool showWarnings, out string selectedFolder)
        {
            string repoFolder = CfgCache.GetParameter(Settings.keyRepositoryFolder);
            // Every false return leaves the configured folder here, including when the warning is
            // declined.
            selectedFolder = repoFolder;

            // Released when the selection ends, whichever way it ends.
            using (FolderBrowserDialog fd = new FolderBrowserDialog
            {
                Description = LangExtensions.getTranslation("selectPathToRedasArchives"),
                SelectedPath = repoFolder
            })
            {
                // A cancelled dialog or a blank path counts as no selection.
                if (fd.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(fd.SelectedPath))
                {
                    if (showWarnings)
                    {
                        if (!areYouSure()) return false;
                    }

                    // Normalised to lower case with a trailing backslash, e.g. "D:\Data" becomes
                    // "d:\data\". Where paths are case-sensitive (Mono) the case is kept.
                    repoFolder = Path.DirectorySeparatorChar == '\\' ? fd.SelectedPath.ToLower() : fd.SelectedPath;
                    if (!repoFolder.EndsWith(@"\")) { repoFolder += @"\"; }
                    selectedFolder = repoFolder;
                    return true;
                }
                return false;
            }
        }

        private static bool areYouSure()
        {
            // Returns true only for OK. The second button, Cancel, is the default, so pressing
            // Enter declines the change.
            return MessageBox.Show(LangExtensions.getTranslation("newRepositoryPathSetting") + " " + LangExtensions.getTranslation("continue") + " ?", LangExtensions.getTranslation("warning"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.OK;
        }
    }
}
