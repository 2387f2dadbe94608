using JalriVex.Common;
using FennoBex;
using System.ComponentModel;
using System.Windows.Forms;

namespace JalriVex.UI.Nastaveni
{
    public class TextBoxNumeric : TextBox
    {
        private double textValue;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public int DecimalPlaces { get; set; } = 9;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public double Koeficient { get; set; } = 1.0;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public double MinValue { get; set; } = double.MinValue;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public double MaxValue { get; set; } = double.MaxValue;

        public TextBoxNumeric()
        {
            KeyPress += textBox_KeyPress;
            LostFocus += TextBoxNumeric_LostFocus;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public double Value
        {
            get
            {
                return textValue / Koeficient;
            }

            set
            {
                // textValue holds the scaled value. For example, with Koeficient 1000, setting 2.5
                // stores and shows 2500, and the getter returns 2.5.
                textValue = value * Koeficient;
                Text = textValue.ToString();
            }
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control keys, '.', ',' and space pass unchecked; only digits go through the range
            // check.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)
                && (e.KeyChar != '.') && (e.KeyChar != ',') && (e.KeyChar != ' '))
            {
                e.Handled = true;
            }
            else if (char.IsDigit(e.KeyChar))
            {
                // The candidate is the current text with the typed digit in place of the selection.
                if (!takeValue(Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.KeyChar.ToString())))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Stores the text's number, rounded, when it is one within the bounds. Bounds are
        /// exclusive, so a value that reaches MinValue or MaxValue exactly is rejected.
        /// </summary>
        private bool takeValue(string text)
        {
            if (!CommonUtilities.tryToDouble(text, out double number) || number >= MaxValue || number <= MinValue)
                return false;
            textValue = Utilities.getRounded(number, DecimalPlaces);
            return true;
        }

        private void TextBoxNumeric_LostFocus(object sender, System.EventArgs e)
        {
            // The text as left, digits deleted too, is the value when it is a number within the
            // bounds; otherwise the last accepted value is shown again.
            takeValue(Text);
            Text = Utilities.toCultureString(textValue);
        }
    }
}
