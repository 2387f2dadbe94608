/*
 * Builds one row per application setting, with the editor in the left column and its caption,
 * looked up by key, on the right. The add calls in the constructor fix the row order and fill
 * editors, the key-to-control map that both getReady and confirm walk. Integer text boxes record
 * their allowed range in integerRanges, which check consults, and combo boxes must have a
 * selection. confirm marks every invalid editor before it gives up, so all problems show at once.
 * Only when none is left does it write each value back as a string.
 */
using JalriVex.Cfg;
using JalriVex.UI.Config;
using JalriVex.UI.Prompt;
using FennoBex;
using log4net;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace JalriVex.UI.Nastaveni
{
    /// <summary>
    /// Edits the application settings block. The editors are filled from the config cache by
    /// getReady(); OK checks them and writes them all with CfgCache.SetParameter, Cancel writes
    /// nothing.
    /// </summary>
    public class AppSettingsControl : PromptButtonsControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoScroll = true, Padding = new Padding(10) };
        private readonly ErrorProvider errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
        /// <summary>
        /// ToDictionary throws if two settings share a Klic, and add throws KeyNotFoundException
        /// for a key that has no entry here.
        /// </summary>
        private readonly Dictionary<string, string> captions = Settings.getSettingsApplication().ToDictionary(r => r.Klic, r => r.Popis);
        /// <summary>
        /// Keyed by the control instance; only text boxes made by integer() appear here, so check
        /// skips the range test for every other editor.
        /// </summary>
        private readonly Dictionary<Control, (int Min, int Max)> integerRanges = new Dictionary<Control, (int Min, int Max)>();
        /// <summary>
        /// Dictionary.Add in add throws on a repeated key, so each setting can have only one
        /// editor.
        /// </summary>
        internal readonly Dictionary<string, Control> editors = new Dictionary<string, Control>();

        public AppSettingsControl()
        {
            add(Settings.keyLanguage, list(Settings.Languages));
            add(Settings.keyCulture, list(Settings.CultureInfos));
            add(Settings.keyCommodityValuesAsMoney, new CheckBox());
            add(Settings.keyNoAutoCheckRep, new CheckBox());
            add(Settings.keyShowGraphLegend, new CheckBox());
            add(Settings.keyGraphBackgroundColor, new ConfigElementColor());
            add(Settings.keyGraphColorHeatreatment, new ConfigElementColor());
            // Accepts only whole numbers from 0 to 100 inclusive: 50 passes, while 101 or 12.5 is
            // refused by check.
            add(Settings.keyGraphOpacityHeatreatment, integer(0, 100));
            addContent(table);
        }

        private void add(string key, Control editor)
        {
            // RowCount++ yields the old count, so the first setting goes to row 0 and leaves
            // RowCount at 1.
            int row = table.RowCount++;
            editor.Anchor = AnchorStyles.Left;
            // Room for the error icon between the editor and its caption.
            editor.Margin = new Padding(3, 3, 20, 3);
            // Check boxes keep their own size; every other editor gets the same 200-pixel width.
            if (!(editor is CheckBox))
                editor.Width = 200;
            table.Controls.Add(editor, 0, row);
            table.Controls.Add(new Label { Text = captions[key], AutoSize = true, Anchor = AnchorStyles.Left }, 1, row);
            editors.Add(key, editor);
        }

        private static ComboBox list(string[] items)
        {
            var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox.Items.AddRange(items);
            return comboBox;
        }

        private TextBox integer(int min, int max)
        {
            var textBox = new TextBox();
            integerRanges.Add(textBox, (min, max));
            return textBox;
        }

        public override void getReady()
        {
            foreach (var editor in editors)
            {
                string value = CfgCache.GetParameter(editor.Key);
                switch (editor.Value)
                {
                    case CheckBox checkBox:
                        checkBox.Checked = value.toBooleanForce();
                        break;
                    case ComboBox comboBox:
                        // IndexOf gives -1 for a stored value missing from the list, which leaves
                        // no selection; check then refuses it on OK until the user picks one.
                        comboBox.SelectedIndex = comboBox.Items.IndexOf(value);
                        break;
                    case IConfigElement element:
                        element.Value = value;
                        break;
                    default:
                        // Integer text boxes land here and show the stored text as it is.
                        editor.Value.Text = value;
                        break;
                }
                // Clears marks left over from an earlier refused OK.
                errorProvider.SetError(editor.Value, "");
            }
        }

        /// <summary>
        /// Writes only when every editor holds a valid value; the invalid ones are marked.
        /// </summary>
        protected override bool confirm()
        {
            bool valid = true;
            foreach (var editor in editors.Values)
            {
                string error = check(editor);
                errorProvider.SetError(editor, error);
                // The &= keeps the loop going after a failure, so every invalid editor gets its
                // own mark, not just the first.
                valid &= error == "";
            }
            if (!valid)
                return false;
            foreach (var editor in editors)
            {
                // Check boxes are stored as "true" or "false"; combo boxes fall to the default arm
                // and store the selected item's text.
                string value = editor.Value switch
                {
                    CheckBox checkBox => checkBox.Checked ? "true" : "false",
                    IConfigElement element => element.Value,
                    _ => editor.Value.Text.Trim()
                };
                CfgCache.SetParameter(editor.Key, value);
            }
            log.Info("Application settings saved");
            return true;
        }

        private string check(Control editor)
        {
            if (editor is ComboBox comboBox && comboBox.SelectedIndex < 0)
                return "Vyberte hodnotu ze seznamu";
            // int.TryParse allows surrounding spaces, so " 7 " passes for the range 0 to 100, and
            // confirm stores the trimmed "7". Text such as "abc" or "-1" gets the message.
            if (integerRanges.TryGetValue(editor, out var range)
                && !(int.TryParse(editor.Text, out int number) && number >= range.Min && number <= range.Max))
                return $"Zadejte celé číslo od {range.Min} do {range.Max}";
            return "";
        }
    }
}
