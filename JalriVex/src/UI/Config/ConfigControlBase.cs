using JalriVex.Cfg;
using JalriVex.UI.Prompt;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JalriVex.UI.Config
{
    /// <summary>
    /// Edits one settings block: an element T a row of the block, filled from the config cache and
    /// written back by save().
    /// </summary>
    public class ConfigControlBase<T> : PromptButtonsControl where T : UserControl, IConfigElement, new()
    {
        private readonly CfgCache cfg;
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        internal readonly List<T> elements = new List<T>();

        public ConfigControlBase(SettingsBlock settingsBlock)
        {
            cfg = new CfgCacheBlock(settingsBlock);
            addContent(panel);
        }

        public void createAndFillControls()
        {
            foreach (var row in cfg.Parameters)
            {
                var element = new T { Caption = row.Popis, Value = cfg.GetParamValue(row.Klic) };
                elements.Add(element);
                panel.Controls.Add(element);
            }
        }

        /// <summary>
        /// PromptConfig runs this on a pool thread once the dialog is hidden.
        /// </summary>
        public void save()
        {
            for (int i = 0; i < elements.Count; i++)
                cfg.SetParamValue(cfg.Parameters[i].Klic, elements[i].Value);
        }
    }
}
