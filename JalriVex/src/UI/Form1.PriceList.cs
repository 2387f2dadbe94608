using JalriVex.UI.PriceList;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// The price list part: a dialog from the settings menu. A changed price reloads the grids,
    /// because their money values come from the price list.
    /// </summary>
    public partial class Form1
    {
        partial void initPriceList()
        {
            menuSettings.DropDownItems.Add(new ToolStripMenuItem("Ceník", null, (sender, e) => showPriceList()));
        }

        private void showPriceList()
        {
            using (var priceListForm = new PriceListForm())
            {
                priceListForm.eStatusBarMessage += statusBarMessage;
                priceListForm.PriceChanged += (sender, e) => reloadAll();
                priceListForm.ShowDialog(this);
            }
        }
    }
}
