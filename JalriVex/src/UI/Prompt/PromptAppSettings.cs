/*
 * Puts the application settings control in a prompt window; a confirmed, valid close also requests
 * a reload.
 */
using System;
using log4net;
using System.Reflection;
using JalriVex.UI.Nastaveni;
using System.Data.SqlClient;
using System.Windows.Forms;
using JalriVex.Cfg;


namespace JalriVex.UI.Prompt
{
    public class PromptAppSettings : PromptBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The prompt is sized at 0.3 of the screen.
        /// </summary>
        public override double RatioToScreen => 0.3;
        public PromptAppSettings(IWin32Window owner) : base(owner)
        {
            PromptControl = new AppSettingsControl();
            PromptForm.Text = "Nastavení aplikace JalriVex";
        }

        /// <summary>
        /// Only when the control reports valid and confirmed does the base close handling run,
        /// followed by the reload; otherwise neither runs.
        /// </summary>
        public override void closingRequest(object sender, EventArgs e)
        {
            if (((IPromptControl)PromptControl).IsValidAndConfirmed)
            {
                base.closingRequest(sender, e);
                RequestReload();
            }
        }
    }
}
