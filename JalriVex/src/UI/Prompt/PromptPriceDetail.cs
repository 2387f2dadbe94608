/*
 * Shows one price list row in a modal detail prompt that is a quarter of the screen in size and
 * coloured by its commodity. When the prompt closes, it keeps the row read back from the control.
 */
using JalriVex.Database.Rows;
using JalriVex.Enums;
using JalriVex.UI.Nastaveni;
using System;
using System.Windows.Forms;

namespace JalriVex.UI.Prompt
{
    public class PromptPriceDetail : PromptBase
    {
        private RowPriceList rowPriceList = null;

        public override double RatioToScreen => 0.25;

        internal PromptPriceDetail(IWin32Window owner, RowPriceList rowPriceList) : base(owner)
        {
            PriceDetailControl content = new(rowPriceList);
            PromptControl = content;
            PromptForm.BackColor = content.BackColor = CommodityExt.GetColor(rowPriceList.Commodity);
            PromptForm.Text = "Záznam o ceně";
        }

        public override void closingRequest(object sender, EventArgs e)
        {
            // The row is captured on every close request, confirmed or not, so callers should
            // check Show's result before using getData.
            this.rowPriceList = ((PriceDetailControl)PromptControl).getData();
            base.closingRequest(sender, e);
        }

        internal RowPriceList getData()
        {
            return rowPriceList;
        }
    }
}
