/*
 * Puts one RowPriceList into a two-column form and moves values between the row and three editors.
 * getReady copies the row's date, price and enabled flag into the picker, numeric box and check
 * box. confirm checks the date against the other prices, copies the values back and saves. The row
 * passed in is edited in place, and the same object is what getData returns.
 */
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using JalriVex.UI.Nastaveni;
using log4net;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace JalriVex.UI.Prompt
{
    /// <summary>
    /// Edits one price: valid-from date, price and enabled. OK refuses a date that another price of
    /// the same commodity already has, otherwise saves the row and asks the prompt to close.
    /// </summary>
    public class PriceDetailControl : PromptButtonsControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly RowPriceList rowPriceList;

        private readonly Label labelValidFrom = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly DateTimePicker dateTimePickerValidFrom = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = Settings.DisplayDateFormatShort };
        private readonly Label labelPrice = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly TextBoxNumeric textBoxPrice = new TextBoxNumeric { DecimalPlaces = 2 * Settings.NumericInternalScale };
        private readonly CheckBox checkBoxEnabled = new CheckBox { AutoSize = true };

        internal PriceDetailControl(RowPriceList rowPriceList)
        {
            this.rowPriceList = rowPriceList;

            var table = new TableLayoutPanel { ColumnCount = 2, RowCount = 3, Padding = new Padding(10) };
            table.Controls.Add(labelValidFrom, 0, 0);
            table.Controls.Add(dateTimePickerValidFrom, 1, 0);
            table.Controls.Add(labelPrice, 0, 1);
            table.Controls.Add(textBoxPrice, 1, 1);
            table.Controls.Add(checkBoxEnabled, 1, 2);
            addContent(table);
        }

        /// <summary>
        /// The base constructor already calls this override; it works because C# runs this class's
        /// field initializers before the base constructor, so the labels exist even though
        /// rowPriceList is not assigned yet.
        /// </summary>
        internal override void translations()
        {
            base.translations();
            labelValidFrom.Text = RowPriceList.PropertiesDescription["VALIDFROM"];
            labelPrice.Text = RowPriceList.PropertiesDescription["PRICE"];
            checkBoxEnabled.Text = RowPriceList.PropertiesDescription["ENABLED"];
        }

        public override void getReady()
        {
            dateTimePickerValidFrom.Value = rowPriceList.getValidFromDate();
            textBoxPrice.Value = rowPriceList.Price;
            checkBoxEnabled.Checked = rowPriceList.Enabled;
        }

        protected override bool confirm()
        {
            // Date drops the time of day, so a picker value at 14:30 is checked and saved as
            // midnight of the same day.
            DateTime validFrom = dateTimePickerValidFrom.Value.Date;
            // The unique key allows one price per commodity and day.
            if (!rowPriceList.checkValidFrom(validFrom))
            {
                string message = $"Cena platná od {validFrom.ToString(Settings.DisplayDateFormatShort)} už existuje.";
                log.Warn(message);
                MessageBox.Show(this, message, ParentForm?.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Assignment comes only after the date check passes, so a refused date leaves the row
            // untouched.
            rowPriceList.ValidFrom = validFrom;
            rowPriceList.Price = textBoxPrice.Value;
            rowPriceList.Enabled = checkBoxEnabled.Checked;
            // The save result becomes confirm's result, so a failed InsertOrUpdate keeps the
            // prompt open.
            return rowPriceList.InsertOrUpdate();
        }

        internal RowPriceList getData()
        {
            return rowPriceList;
        }
    }
}
