/*
 * Starts the desktop application: fixes the thread culture, points the log4net log location at the
 * application data folder, then loads the log4net configuration. Unless another instance is
 * reported running, it shows a splash form on its own thread while the main form runs on the
 * startup thread. A second instance shows only an error box.
 */
using log4net;
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JalriVex.Cfg;

namespace JalriVex
{
    static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Number and date formatting on this thread ignores the user's regional settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // Set before Configure so that a configuration reading LogFilePath sees the folder.
            GlobalContext.Properties["LogFilePath"] = Settings.ApplicationDataFolder;
            log4net.Config.XmlConfigurator.Configure();

            log.Info("".PadRight(50, '-') + " JalriVex application start");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // ==============================================================
            // Check that this is the only instance of the program thet runs. 
            // ==============================================================
            if (!Settings.IsRunning)
            {
                // Start Form1.   
                // Create splash screen instance here.
                // Thread to show
                UI.Form1.splashScreen = new UI.SplashForm();
                // The splash form gets its own message loop, so it stays responsive while the main
                // form loads.
                Thread splashThread = new Thread(delegate () { Application.Run(UI.Form1.splashScreen); });
                // Windows Forms needs a single-threaded apartment, and the state must be set
                // before Start.
                splashThread.SetApartmentState(ApartmentState.STA);        
                splashThread.Start();

                // Blocks until the main form closes, so the end entry is logged only at shutdown.
                Application.Run(new UI.Form1());

                log.Info("".PadRight(50, '-') + " JalriVex application end");
            }
            else
            {
                MessageBox.Show("Application " + Settings.AssemblyProductName + " is already running.", "STOP",
                             MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }
}
