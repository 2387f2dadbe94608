using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database;
using log4net;
using System;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// The main window: a menu, one tab a view and a status strip that shows every HandlerMessage.
    /// The parts of the program join it in the Form1.*.cs files.
    /// </summary>
    public partial class Form1 : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal static SplashForm splashScreen;

        private readonly MenuStrip menuStrip = new MenuStrip();
        private readonly ToolStripMenuItem menuFile = new ToolStripMenuItem("Soubor");
        private readonly ToolStripMenuItem menuSettings = new ToolStripMenuItem("Nastavení");
        private readonly ToolStripMenuItem menuTools = new ToolStripMenuItem("Nástroje");
        private readonly TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
        private readonly StatusStrip statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolStripProgressBar progressBar = new ToolStripProgressBar { Width = 200 };

        public Form1()
        {
            Text = Settings.AssemblyProductName + " " + Settings.AssemblyFileVersion;
            Icon = Properties.Resources.altavan_logo_icon;
            Size = new Size(1280, 800);
            StartPosition = FormStartPosition.CenterScreen;

            var menuExit = new ToolStripMenuItem("Konec", null, (s, e) => Close());
            menuFile.DropDownItems.Add(menuExit);
            menuStrip.Items.AddRange(new ToolStripItem[] { menuFile, menuSettings, menuTools });
            statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel, progressBar });
            Controls.Add(tabControl);
            Controls.Add(statusStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;

            DB.eStatusBarMessage += statusBarMessage;
            DBenums.eStatusBarMessage += statusBarMessage;
            MsSql.eStatusBarMessage += statusBarMessage;
            initParts();
            menuFile.DropDownItems.Remove(menuExit);
            menuFile.DropDownItems.Add(new ToolStripSeparator());
            menuFile.DropDownItems.Add(menuExit);

            Load += Form1_Load;
            Shown += (s, e) => closeSplash();
        }

        /// <summary>
        /// Each part adds its tabs, menu items and handlers here.
        /// </summary>
        private void initParts()
        {
            initBrowse();
            initDetail();
            initImport();
            initSettings();
            initPriceList();
            initAdmin();
        }

        partial void initImport();
        partial void initBrowse();
        partial void initDetail();
        partial void initSettings();
        partial void initPriceList();
        partial void initAdmin();

        /// <summary>
        /// Runs on the UI thread once the database check has ended.
        /// </summary>
        partial void databaseReady(bool ready);

        /// <summary>
        /// Raised on the UI thread when what the tabs show must be loaded again.
        /// </summary>
        internal event EventHandler ReloadRequested;

        /// <summary>
        /// Reloads what the tabs show, after an import, a settings change or a database change.
        /// </summary>
        internal void reloadAll()
        {
            if (postedToUiThread(reloadAll))
                return;
            ReloadRequested?.Invoke(this, EventArgs.Empty);
        }

        private async void Form1_Load(object sender, EventArgs e)
        {
            SQLliteDB.CheckAndInitDatabase();
            Utilities.markExecution();
            bool ready = false;
            try
            {
                ready = await Task.Run(() => DB.checkTables(true));
            }
            catch (Exception ex)
            {
                log.Error(ex);
                statusBarMessage(ex.Message);
            }
            if (ready)
                reloadAll();
            databaseReady(ready);
        }

        private void closeSplash()
        {
            var splash = splashScreen;
            splashScreen = null;
            if (splash == null)
                return;
            try
            {
                if (splash.IsHandleCreated)
                    splash.Invoke((MethodInvoker)splash.Close);
            }
            catch (Exception ex)
            {
                log.Warn(ex);
            }
            Activate();
        }

        /// <summary>
        /// True when the caller must not go on here: the window is closed, or the action was posted
        /// to the UI thread (without waiting, so a busy UI thread blocks no worker).
        /// </summary>
        private bool postedToUiThread(MethodInvoker action)
        {
            if (IsDisposed)
                return true;
            if (!InvokeRequired)
                return false;
            BeginInvoke(action);
            return true;
        }

        /// <summary>
        /// Shows a HandlerMessage: a non-empty text replaces the status text, initProgressBar sets
        /// the progress bar's range and starts it again, incrementProgressBar advances it.
        /// </summary>
        internal void statusBarMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            if (postedToUiThread(() => statusBarMessage(message, incrementProgressBar, initProgressBar)))
                return;
            if (!string.IsNullOrEmpty(message))
                statusLabel.Text = message;
            if (initProgressBar > 0)
            {
                progressBar.Maximum = initProgressBar;
                progressBar.Value = 0;
            }
            if (incrementProgressBar > 0)
                progressBar.Value = Math.Min(progressBar.Maximum, progressBar.Value + incrementProgressBar);
        }
    }
}
