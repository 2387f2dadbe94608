/*
 * Shows a process list beside a header and five tabs of details for the selected process. getReady
 * fills the list with all processes once the database and graph are ready; the filtering results
 * event later swaps in the filtered results and restores the previous selection. Choosing an
 * entry, directly or through setDetailData, stores its FOLDERID in folderId and loads the header
 * and only the tab currently shown; switching tabs loads the newly shown tab for the same
 * folderId. The list's selection handler is detached while the list is rebound, so rebinding loads
 * no details.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JalriVex.Analyse;
using JalriVex.Common;
using JalriVex.Database;
using JalriVex.Database.Rows;
using JalriVex.Database.TablesViews;
using JalriVex.UI.UserControls.Graph;
using log4net;

namespace JalriVex.UI.UserControls
{
    public partial class DetailControl : BaseControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private bool ready;

        public DetailControl() : base("UI")
        {
            InitializeComponent();

            // The designer part sets Translations to null, so this must come after
            // InitializeComponent.
            graphControl1.Translations = RowProcess.PropertiesDescription;

            graphControl1.eStatusBarMessage += GraphControl1_eStatusBarMessage;
            // fillList detaches and reattaches this handler around each rebinding.
            listBoxDetails.SelectedIndexChanged += listBoxDetails_SelectedIndexChanged;

            // Handled by newResultsReady, which rebinds the list to the filtered results.
            FilteringFactory.NewResultsReady += newResultsReady;
            detailHeaderControl1.UserAttributesChange += DetailHeaderControl1_UserAttributesChange;
        }

        public event EventHandler UserAttributesChange;

        /// <summary>
        /// Relays the header control's event, keeping the header control as sender.
        /// </summary>
        private void DetailHeaderControl1_UserAttributesChange(object sender, EventArgs e)
        {
            UserAttributesChange?.Invoke(sender, e);
        }


        /// <summary>
        /// Child controls translate their own texts; the list caption is set by fillList instead,
        /// as it depends on whether the list is filtered.
        /// </summary>
        internal override void translations()
        {
            tabPageSettings.Text = translation("settings");
            tabPageAlarms.Text = translation("alarms");
            tabPageInterventions.Text = translation("interventions");
            tabPageGraph.Text = translation("graph");
            tabPageBilance.Text = translation("energyOverview");
            groupBoxDetailMain.Text = translation("processDetail");
            detailAlertControl1.translations();
            detailBilanceControl1.translations();
            detailHeaderControl1.translations();
            detailProcessControl1.translations();
            // The grids take the headers in the current language at their next fill.
            browseTableIntervenc.WasFormatted = false;
        }

        /// <summary>
        /// Passes the graph's status messages and progress values on to the base control's
        /// eMessage.
        /// </summary>
        private void GraphControl1_eStatusBarMessage(string message, int incrementProgressBar = 0,
            int initProgressBar = 0)
        {
            eMessage(message, incrementProgressBar, initProgressBar);
        }

        /// <summary>
        /// Loads once: the first call with the database and graph ready translates and fills the
        /// full list, and later calls do nothing unless force is true. When the conditions fail the
        /// previous state is returned, so a forced call while the database is not ready still
        /// returns true after an earlier success.
        /// </summary>
        public bool getReady(bool force = false)
        {
            // graphControl1.getReady is only reached when the database is ready and a load is due.
            if ((!ready || force) && DB.IsReady && graphControl1.getReady())
            {
                translations();
                fillList();
                ready = true;
            }

            return ready;
        }

        private void newResultsReady(object sender, EventArgs e)
        {
            // The results event may arrive off the UI thread, so the list is only touched through
            // InvokeIfRequired, on this control: it has a handle before its tab is first shown.
            Utilities.InvokeIfRequired(this, delegate
            {
                // Taken before getReady, which on a first load rebinds the list to all processes.
                var lastValue = listBoxDetails.SelectedValue;
                if (getReady())
                {
                    fillList(true);
                    try
                    {
                        // Reselects the same process if it is among the filtered results; if the
                        // index changes, the reattached handler reloads its details. Any exception
                        // is ignored and the new binding's default selection stays.
                        listBoxDetails.SelectedValue = lastValue;
                    }
                    catch
                    {
                        //ignored
                    }
                }
            });
        }

#pragma warning disable CS0114
        /// <summary>
        /// Hides an inherited member (hence the suppressed CS0114) and is kept out of the property
        /// grid and editor listings; holds the FOLDERID shown, 0 until a process is selected.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int folderId { get; set; }
#pragma warning restore CS0114

        /// <summary>
        ///     fill list of processes
        /// </summary>
        /// <param name="onlyFiltered"></param>
        private void fillList(bool onlyFiltered = false)
        {
            try
            {
                SuspendLayout();
                // Rebinding moves the selection; with the handler attached, each move would load
                // details.
                listBoxDetails.SelectedIndexChanged -= listBoxDetails_SelectedIndexChanged;

                // Items cannot be cleared while a DataSource is bound, so the binding is removed
                // first.
                listBoxDetails.DataSource = null;
                listBoxDetails.Items.Clear();


                if (onlyFiltered)
                {
                    listBoxDetails.DataSource = FilteringFactory.Result;
                    groupBoxDetails.Text = translation("listOfFilteredProcesses");
                }
                else
                {
                    listBoxDetails.DataSource = ViewProcesses.getSimpleList();
                    groupBoxDetails.Text = translation("listOfAllProcesses");
                }

                // FOLDERID becomes SelectedValue, which newResultsReady reads and restores and
                // setDetailData compares and sets.
                listBoxDetails.ValueMember = "FOLDERID";
                listBoxDetails.DisplayMember = "DESCRIPTION";
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }
            finally
            {
                // Also after a failed load, so later selections load their details again.
                ResumeLayout();
                listBoxDetails.SelectedIndexChanged += listBoxDetails_SelectedIndexChanged;
            }
        }

        /// <summary>
        ///     set selected index to listbox
        /// </summary>
        /// <param name="folderId"></param>
        public void setDetailData(int folderId)
        {
            // Before the control is ready, the request is dropped.
            if (getReady())
            {
                // Goes through the selection handler, which loads the header and the visible tab.
                // The list's FOLDERID values are BIGINT (long): Mono's ListBox finds no int among
                // them. A process already selected raises no selection change, so it is loaded
                // here (after a reload, again from the database).
                if (Equals(listBoxDetails.SelectedValue, (long)folderId))
                {
                    this.folderId = folderId;
                    fillData();
                }
                else
                    listBoxDetails.SelectedValue = (long)folderId;
            }
        }

        #region tabcontrol

        private void listBoxDetails_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 narrows the BIGINT value; a value beyond the int range throws and is
            // logged.
            try
            {
                // With no selection, SelectedIndex is -1 and the indexer throws. The catch then
                // leaves the current details unchanged; a selected process that fails to load is
                // logged.
                folderId = Convert.ToInt32((listBoxDetails.Items[listBoxDetails.SelectedIndex] as DataRowView)["FOLDERID"]);
                fillData();
            }
            catch (Exception exception)
            {
                if (listBoxDetails.SelectedIndex >= 0)
                    log.Error(exception);
            }
        }

        /// <summary>
        ///     fill data on tabpage
        /// </summary>
        private void fillData()
        {
            // Header first, then the visible tab through the tab handler, which ignores its null
            // arguments.
            detailHeaderControl1.fillData(folderId);
            tabControl1_SelectedIndexChanged(null, null);
        }


        /// <summary>
        /// Each branch compares with the page's current index, so reordering the pages keeps the
        /// mapping; only the shown page loads, for the current folderId. Only the graph fill is
        /// awaited, so callers such as fillData continue at that await.
        /// </summary>
        private async void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedIndex == tabControl1.TabPages.IndexOf(tabPageSettings))
            {
                detailProcessControl1.fillData(folderId);
            }

            if (tabControl1.SelectedIndex == tabControl1.TabPages.IndexOf(tabPageAlarms))
            {
                detailAlertControl1.fill(folderId);
            }

            if (tabControl1.SelectedIndex == tabControl1.TabPages.IndexOf(tabPageBilance))
            {
                detailBilanceControl1.fillData(folderId);
            }

            if (tabControl1.SelectedIndex == tabControl1.TabPages.IndexOf(tabPageInterventions))
            {
                // Interventions are read from the database again on every visit to this tab.
                browseTableIntervenc.fill(TblIntervenc.GetDataTable(folderId));
            }

            if (tabControl1.SelectedIndex == tabControl1.TabPages.IndexOf(tabPageGraph))
            {
                // Process rows, statistics and the Htrun row for the same folderId are all read
                // before the graph fill starts.
                await graphControl1.fill(
                    TblProcess.GetDataTable(folderId),
                    TblProcessStatistics.ReadStatistics(folderId),
                    DB.Instance.Htrun.getRowByFolderId(folderId)
                );
            }
        }

        #endregion

        #region draw list items

        /// <summary>
        /// Brushes shared by every DrawItem call, created once per control.
        /// </summary>
        private SolidBrush foregroundBrushSelected = new SolidBrush(Color.White);
        private SolidBrush foregroundBrush = new SolidBrush(Color.Black);
        private SolidBrush backgroundBrushSelected = new SolidBrush(Color.FromKnownColor(KnownColor.Highlight));
        private SolidBrush backgroundBrushEven = new SolidBrush(Color.White);
        private SolidBrush backgroundBrushOdd = new SolidBrush(Color.Gray);

        /// <summary>
        /// Selected rows get the highlight background and white text; others alternate by index,
        /// e.g. index 0 white, 1 gray, 2 white, with black text.
        /// </summary>
        private void listBoxDetails_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            var isItemSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            var index = e.Index;
            // An index outside the items, such as -1 for an empty list, draws only the default
            // background and focus rectangle.
            if (index >= 0 && index < listBoxDetails.Items.Count)
            {
                // The DisplayMember column of the bound row, not the row's type name.
                var text = listBoxDetails.GetItemText(listBoxDetails.Items[index]);
                var g = e.Graphics;

                //background:
                SolidBrush backgroundBrush;
                if (isItemSelected)
                    backgroundBrush = backgroundBrushSelected;
                else
                    backgroundBrush = index % 2 == 0 ? backgroundBrushEven : backgroundBrushOdd;

                g.FillRectangle(backgroundBrush, e.Bounds);

                //text:
                var textBrush = isItemSelected ? foregroundBrushSelected : foregroundBrush;
                // The text is placed at the top-left of the item rectangle from GetItemRectangle.
                g.DrawString(text, e.Font, textBrush, listBoxDetails.GetItemRectangle(index).Location);
            }

            e.DrawFocusRectangle();
        }

        #endregion
    }
}
