/*
 * Fills the settings menu with an item that opens the application settings prompt, a separator,
 * and one item for each colour block. Each colour item opens a PromptConfig with the editor type
 * given for that block. A confirmed colour prompt, or any reload request raised through
 * PromptBase, calls reloadAll so the tabs show the new settings.
 */
using JalriVex.Cfg;
using JalriVex.UI.Config;
using JalriVex.UI.Prompt;
using FennoBex;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// The settings menu: the application settings and one colour dialog a colour block.
    /// </summary>
    public partial class Form1
    {
        partial void initSettings()
        {
            menuSettings.DropDownItems.Add(new ToolStripMenuItem(SettingsBlock.ApplicationSettings.GetDescription(), null,
                (s, e) => new PromptAppSettings(this).Show()));
            menuSettings.DropDownItems.Add(new ToolStripSeparator());
            addConfigItem<ConfigElementColor>(SettingsBlock.ColorsApplication);
            addConfigItem<ConfigElementColor>(SettingsBlock.ColorsCommodity);
            addConfigItem<ConfigElementCheckedColor>(SettingsBlock.ColorsGraph);
            addConfigItem<ConfigElementColor>(SettingsBlock.ColorsPhase);
            addConfigItem<ConfigElementColor>(SettingsBlock.ColorsAlarm);
            PromptBase.OnReloadRequest += (s, e) => reloadAll();
        }

        /// <summary>
        /// The item's caption is the block's description, and T is the editor control type passed
        /// on to PromptConfig&lt;T&gt;.
        /// </summary>
        private void addConfigItem<T>(SettingsBlock settingsBlock) where T : UserControl, IConfigElement, new()
        {
            menuSettings.DropDownItems.Add(new ToolStripMenuItem(settingsBlock.GetDescription(), null, (s, e) =>
            {
                // Only a true result from Show reloads the tabs; any other close of the prompt
                // leaves them as they are.
                if (new PromptConfig<T>().Show(this, settingsBlock, 0.5))
                    reloadAll();
            }));
        }
    }
}
