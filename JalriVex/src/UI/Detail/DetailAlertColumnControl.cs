using JalriVex.Common;
using System.Data;
using System.Windows.Forms;

namespace JalriVex.UI.Detail
{
    /// <summary>
    /// One column of the alarm list: a page of alarms with no scrollbar, unless more rows were
    /// merged into it.
    /// </summary>
    public partial class DetailAlertColumnControl : BaseControl
    {
        public DetailAlertColumnControl()
        {
            InitializeComponent();
        }

        internal override void translations()
        {
            browseTableAlert.WasFormatted = false;
        }

        internal void fill(DataTable dataTable)
        {
            browseTableAlert.fill(dataTable);
        }

        internal void clear()
        {
            Utilities.InvokeIfRequired(browseTableAlert, browseTableAlert.clear);
        }

        internal void enableScrollbar()
        {
            Utilities.InvokeIfRequired(browseTableAlert, () => browseTableAlert.ScrollBars = ScrollBars.Vertical);
        }
    }
}
