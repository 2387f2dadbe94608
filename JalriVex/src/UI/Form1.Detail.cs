using JalriVex.UI.UserControls;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// The detail tab: one process with its header, recipe and phases, alarms, interventions,
    /// graph and energy balance.
    /// </summary>
    public partial class Form1
    {
        /// <summary>
        /// Created with the form, so the other parts can subscribe to it (UserAttributesChange)
        /// whatever order they join in.
        /// </summary>
        internal readonly DetailControl detailControl = new DetailControl { Dock = DockStyle.Fill };
        private readonly TabPage tabPageDetail = new TabPage("Detail");

        partial void initDetail()
        {
            // The filter results reach the control off the UI thread before its tab is shown: with
            // a handle it can pass them to the UI thread. Created before the control joins the page
            // not laid out yet: Mono fixes the anchored inner tabs' distances when the handle is
            // created, and would take them from that page's default size.
            detailControl.Handle.ToString();
            tabPageDetail.Controls.Add(detailControl);
            tabControl.TabPages.Add(tabPageDetail);
            detailControl.eStatusBarMessage += statusBarMessage;
            // The refilled list shows the same process again, loaded from the database.
            ReloadRequested += (s, e) =>
            {
                detailControl.getReady(true);
                detailControl.setDetailData(detailControl.folderId);
            };
        }

        /// <summary>
        /// Shows the process on the detail tab (a HandlerDetail, for the grids' "to detail" action).
        /// </summary>
        internal void showDetail(object sender, int folderId)
        {
            tabControl.SelectedTab = tabPageDetail;
            detailControl.setDetailData(folderId);
        }
    }
}
