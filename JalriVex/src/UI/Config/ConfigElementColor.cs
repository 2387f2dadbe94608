/*
 * Config row controls for colours. The base control keeps a Color, shows it on a swatch button and
 * converts it to and from text with toRGBString and toRGBcolor. The subclass puts a checkbox in
 * front of the swatch and joins its state to the base text with '|'.
 */
using JalriVex.Common;
using FennoBex;
using System.Drawing;
using System.Windows.Forms;

namespace JalriVex.UI.Config
{
    /// <summary>
    /// A colour setting "RRGGBB": a swatch that opens the colour dialog, then the caption.
    /// </summary>
    public class ConfigElementColor : UserControl, IConfigElement
    {
        private readonly Button colorButton = new Button { Dock = DockStyle.Left, Width = 90, FlatStyle = FlatStyle.Flat };
        private readonly Label captionLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0) };
        private Color color;

        public ConfigElementColor()
        {
            Size = new Size(560, 28);
            // The Fill label is added before the left-docked button because WinForms docks the
            // last-added control first. The button therefore takes its 90 pixels and the label
            // fills the rest.
            Controls.Add(captionLabel);
            Controls.Add(colorButton);
            colorButton.Click += (sender, e) =>
            {
                // The dialog opens at the current colour; cancelling leaves it unchanged.
                using (var dialog = new ColorDialog { Color = color, FullOpen = true })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        setColor(dialog.Color);
                }
            };
        }

        public string Caption
        {
            get => captionLabel.Text;
            set => captionLabel.Text = value;
        }

        public virtual string Value
        {
            get => color.toRGBString();
            set => setColor(value.toRGBcolor());
        }

        private void setColor(Color value)
        {
            color = value;
            colorButton.BackColor = value;
            // Dark colours get white text so the hex stays readable. For example, 003366 has
            // brightness (0.4 + 0) / 2 = 0.2, below 0.5, so its text is white.
            colorButton.ForeColor = value.GetBrightness() < 0.5 ? Color.White : Color.Black;
            colorButton.Text = value.toRGBString();
        }
    }

    /// <summary>
    /// A graph line setting "true|RRGGBB": shown or not, and its colour.
    /// </summary>
    public class ConfigElementCheckedColor : ConfigElementColor
    {
        private readonly CheckBox checkBox = new CheckBox { Dock = DockStyle.Left, Width = 24 };

        public ConfigElementCheckedColor()
        {
            // Added last, so it docks first and sits left of the swatch.
            Controls.Add(checkBox);
        }

        public override string Value
        {
            get => (checkBox.Checked ? "true" : "false") + "|" + base.Value;
            set
            {
                // "true|FF8000" splits into the checkbox state and "FF8000". Text without '|'
                // gives the base setter null.
                string[] parts = value.Split('|');
                checkBox.Checked = parts[0].toBooleanForce();
                base.Value = parts.Length > 1 ? parts[1] : null;
            }
        }
    }
}
