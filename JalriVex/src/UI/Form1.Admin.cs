/*
 * Adds to the Tools menu a diagnostics view, a command that opens the data and log folder, a
 * password prompt for admin mode, and an admin submenu of maintenance commands. Each maintenance
 * command asks for confirmation and runs its work through Task.Run. It then reports the result in
 * the status strip and reloads all views. The admin state is kept in Settings.IsAdminModus:
 * enterAdminModus sets it, and both the submenu's Enabled state and each command's click handler
 * read it.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database;
using JalriVex.UI.Prompt;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// Admin mode with the maintenance commands, and the diagnostics every user has.
    /// </summary>
    public partial class Form1
    {
        private readonly ToolStripMenuItem menuAdmin = new ToolStripMenuItem("Administrace");

        partial void initAdmin()
        {
            menuTools.DropDownItems.Add(new ToolStripMenuItem("Diagnostika", null, (s, e) => showDiagnostics()));
            // With no log path set, the application data folder is opened; otherwise the directory
            // part of Settings.Log is opened.
            menuTools.DropDownItems.Add(new ToolStripMenuItem("Otevřít složku dat a logů", null,
                (s, e) => Path.GetDirectoryName(string.IsNullOrEmpty(Settings.Log) ? Settings.ApplicationDataFolder : Settings.Log).openFolder()));
            menuTools.DropDownItems.Add(new ToolStripSeparator());
            menuTools.DropDownItems.Add(new ToolStripMenuItem("Administrátorský režim", null, (s, e) => askAdminModus()));
            menuTools.DropDownItems.Add(menuAdmin);

            addAdminItem("Reset databáze", "Smazat všechna data a objekty databáze?", resetDatabase);
            addAdminItem("Smazat SQL databázi", $"Smazat SQL databázi {MsSql.DBname}?", dropSqlDatabase);
            addAdminItem("Reset lokální konfigurace", "Vrátit všechna nastavení na výchozí hodnoty?", resetConfiguration);
            addAdminItem("Smazat problematické složky", "Smazat z databáze složky, jejichž soubory nebyly importovány?", deleteProblematicFolders);
            // The reset returns nothing, so this command is reported as done whenever it returns.
            addAdminItem("Reset přiřazení PLC -> komora 1:1", "Přiřadit každému PLC komoru se stejným číslem?", () =>
            {
                DB.Instance.PlcChamber.resetPlcChamberAssignmentsOneToOne();
                return true;
            });
            // The submenu starts enabled only when Settings already has admin mode on.
            menuAdmin.Enabled = Settings.IsAdminModus;
        }

        /// <summary>
        /// Admin mode is on only for the password of the application settings (when one is set) or
        /// the supervisor password.
        /// </summary>
        internal static bool enterAdminModus(string password)
        {
            // An empty or null entry never turns admin mode on, even when a stored password is
            // empty. Any entry sets the mode, so a wrong password also turns it off.
            Settings.IsAdminModus = !string.IsNullOrEmpty(password)
                && (password == CfgCache.AdminPassword || password == Settings.SupervisorPassword);
            return Settings.IsAdminModus;
        }

        /// <summary>
        /// Drops the data and objects of the database, then builds it again empty.
        /// </summary>
        internal static bool resetDatabase()
        {
            // The database is rebuilt even when the reset fails; only the reset's result is
            // returned.
            bool rc = DB.databaseReset();
            DB.checkTables(true);
            return rc;
        }

        internal static bool dropSqlDatabase()
        {
            bool rc = MsSql.dropDatabase();
            // The DB instance is disposed after the drop and before checkTables builds the
            // database again.
            DB.InstanceDispose();
            DB.checkTables(true);
            return rc;
        }

        internal static bool resetConfiguration()
        {
            // Drops the local SQLite settings, clears CfgCache, then initialises the database
            // again; only the drop's result is returned.
            bool rc = SQLliteDB.dropDatabase();
            CfgCache.Reset();
            SQLliteDB.CheckAndInitDatabase();
            return rc;
        }

        /// <summary>
        /// Deletes the folders with a file that was not imported; they are imported again as new.
        /// </summary>
        internal static bool deleteProblematicFolders()
        {
            var folders = DB.Instance.Folders;
            // ProblematicFolders is set to null before it is read and again after the delete. The
            // read in between supplies the RowIds passed to deleteFolders.
            folders.ProblematicFolders = null;
            folders.deleteFolders(folders.ProblematicFolders.Select(f => f.RowId).ToList());
            folders.ProblematicFolders = null;
            return true;
        }

        private void askAdminModus()
        {
            bool on = enterAdminModus(PromptBase.PromptString("Heslo:", "Administrátorský režim", hiddenInput: true));
            menuAdmin.Enabled = on;
            statusBarMessage(on ? "Administrátorský režim zapnut" : "Chybné heslo, administrátorský režim je vypnut");
        }

        private void addAdminItem(string text, string question, Func<bool> action)
        {
            menuAdmin.DropDownItems.Add(new ToolStripMenuItem(text, null, async (s, e) =>
            {
                // Admin mode is checked again at click time, not only through the submenu's
                // Enabled state; a No answer cancels.
                if (!Settings.IsAdminModus
                    || MessageBox.Show(this, question, text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return;
                statusBarMessage(text + " ...");
                // The action runs on a thread-pool thread, and the await resumes on the UI thread,
                // so the status strip and reloadAll are updated there.
                bool rc = await Task.Run(action);
                statusBarMessage(text + (rc ? " - hotovo" : " - chyba, viz log"));
                // The views are reloaded after a failure as well.
                reloadAll();
            }));
        }

        private void showDiagnostics()
        {
            string html = $"<table><tr><td>{Settings.AssemblyProductName}</td><td>{Settings.AssemblyFileVersion}</td></tr></table>"
                + "<h>MS-SQL</h>" + MsSql.GetMsSqlDescription()
                + "<h>SQLite</h>" + SQLliteDB.GetSqlLiteDescription()
                + "<h>Cache</h>" + CfgCache.GetDescription()
                + "<h>App.config</h>" + Settings.AppSettingsDescription();
            // The descriptions are HTML tables: shown as text, a row a line, a tab between cells.
            string text = Regex.Replace(html, "</tr>|</table>|</?h>", Environment.NewLine);
            // Worked example: "<tr><td>A</td><td>B</td></tr>" becomes "<tr><td>A\t<td>B\t" plus a
            // line break, and after the tag strip it is "A\tB\t" plus a line break.
            text = Regex.Replace(text, "</td>", "\t");
            text = Regex.Replace(text, "<[^>]*>", "");
            var form = new BaseForm
            {
                Text = "Diagnostika",
                Icon = Properties.Resources.altavan_logo_icon,
                StartPosition = FormStartPosition.CenterParent,
                Size = new Size(900, 600)
            };
            // A list of lines: Mono's TextBox is too slow for the size of these descriptions.
            var lines = new ListBox
            {
                Dock = DockStyle.Fill,
                HorizontalScrollbar = true,
                UseTabStops = true,
                Font = new Font(FontFamily.GenericMonospace, 9f)
            };
            // StringSplitOptions.None keeps empty lines, so "</table><h>" puts a blank line before
            // each section title.
            lines.Items.AddRange(text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            form.Controls.Add(lines);
            form.ShowDialog(this);
        }
    }
}
