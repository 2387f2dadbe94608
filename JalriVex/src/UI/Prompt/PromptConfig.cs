using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.UI.Config;
using FennoBex;
using log4net;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JalriVex.UI.Prompt
{
    public class PromptConfig<T> where T : UserControl, IConfigElement, new()
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(PromptConfig<T>));
        private BaseForm prompt = null;

        public bool Show(IWin32Window owner, SettingsBlock settingsBlock, double ratioToScreen)
        {
            bool saved = false;
            // The controls are built and filled before the form exists, so the dialog opens
            // already populated.
            ConfigControlBase<T> configControl = new(settingsBlock);
            configControl.createAndFillControls();
            prompt = new BaseForm
            {
                StartPosition = FormStartPosition.CenterParent,
                AutoSize = false,
                AutoScroll = true,

                Text = settingsBlock.GetDescription(),
                Icon = Properties.Resources.altavan_logo_icon,
                Width = (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * ratioToScreen),
                Height = (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height * ratioToScreen)
            };
            prompt.Controls.Add(configControl);
            configControl.Dock = DockStyle.Fill;
            configControl.AutoScroll = true;
            prompt.ActiveControl = configControl;
            prompt.AcceptButton = configControl.AcceptButton;
            prompt.CancelButton = configControl.CancelButton;
            configControl.OnCloseRequested += new EventHandler((sender, e) =>
            {
                if (configControl.IsValidAndConfirmed)
                {
                    saved = true;
                    configControl.Enabled = false;
                    // The save runs on a pool task while the form stays shown but disabled, so the
                    // UI thread is not held by it and Show returns once it is done (a hidden modal
                    // form ends ShowDialog at once on .NET and ignores Close on Mono). The
                    // continuation is registered before Start, so it cannot miss completion. A
                    // failed save leaves the dialog open and Show's result false.
                    Task[] tasks = new[]
                    {
                        new Task(() => configControl.save())
                    };
                    Task.Factory.ContinueWhenAll(tasks, finished => { saved = !finished[0].IsFaulted; saveFinished(finished, configControl); });
                    tasks[0].Start();
                }
                else
                {
                    prompt.Close();
                }
            });
            prompt.eMessage(prompt.Text);
            prompt.ShowDialog(owner);
            prompt.Dispose();
            return saved;
        }

        private void saveFinished(Task[] finishedTasks, Control configControl)
        {
            // The continuation runs off the UI thread, so the close is marshalled to the form's
            // thread. A failed save is logged and its controls are enabled again.
            if (finishedTasks[0].IsFaulted)
            {
                log.Error(finishedTasks[0].Exception);
                Utilities.InvokeIfRequired(prompt, () => { configControl.Enabled = true; });
            }
            else
                Utilities.InvokeIfRequired(prompt, () => { prompt.Close(); });
        }
    }
}
