using FennoBex;
using JalriVex.Analyse;
using JalriVex.Common;
using JalriVex.Database.TablesViews;
using JalriVex.UI.Browse;
using JalriVex.UI.Prompt;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Settings = JalriVex.Cfg.Settings;

namespace JalriVex.UI.UserControls
{
    /// <summary>
    /// The filtering tab: the filter panel (chambers, species, dimensions, phases, categories, date
    /// range) over the grid of the processes FilteringFactory selects and their summary.
    /// </summary>
    public class FilteringControl : BaseControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, FixedPanel = FixedPanel.Panel1 };
        private readonly CheckedListBox listChambers = newList(), listSpecies = newList(), listDimensions = newList(), listPhases = newList(), listCategories = newList();
        private readonly GroupBox groupChambers = new GroupBox(), groupSpecies = new GroupBox(), groupDimensions = new GroupBox(), groupPhases = new GroupBox(), groupCategories = new GroupBox(), groupDates = new GroupBox();
        private readonly CheckBox checkBoxPhasesExclude = new CheckBox { Dock = DockStyle.Bottom };
        private readonly CheckBox checkBoxDateEmpty = new CheckBox { Dock = DockStyle.Top };
        private readonly Label labelDateFrom = new Label { Dock = DockStyle.Top }, labelDateTo = new Label { Dock = DockStyle.Top };
        private readonly DateTimePicker dateTimePickerFrom = new DateTimePicker { Dock = DockStyle.Top, Format = DateTimePickerFormat.Short };
        private readonly DateTimePicker dateTimePickerTo = new DateTimePicker { Dock = DockStyle.Top, Format = DateTimePickerFormat.Short };
        private readonly Button buttonVolume = new Button { Dock = DockStyle.Bottom };

        internal readonly BrowseTableFiltering browseTableFiltering = new BrowseTableFiltering();
        internal readonly SummaryTable summaryTable = new SummaryTable();

        /// <summary>
        /// The jump to a process in the detail tab (the grid's action column).
        /// </summary>
        public event HandlerDetail OnDetail;

        /// <summary>
        /// Raised after the user changed data the other tabs show (the volume of a group).
        /// </summary>
        public event EventHandler ReloadRequested;

        private bool ready;
        private bool updating;

        public FilteringControl() : base("UI")
        {
            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 6, RowCount = 1 };
            foreach (var group in new[] { groupChambers, groupSpecies, groupDimensions, groupPhases, groupCategories, groupDates })
            {
                panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 6));
                group.Dock = DockStyle.Fill;
                panel.Controls.Add(group);
            }
            addList(groupChambers, listChambers);
            addList(groupSpecies, listSpecies);
            addList(groupDimensions, listDimensions);
            addList(groupPhases, listPhases);
            groupPhases.Controls.Add(checkBoxPhasesExclude);
            addList(groupCategories, listCategories);
            groupDates.Controls.AddRange(new Control[] { buttonVolume, checkBoxDateEmpty, dateTimePickerTo, labelDateTo, dateTimePickerFrom, labelDateFrom });
            splitContainer.Panel1.Controls.Add(panel);

            summaryTable.Dock = DockStyle.Bottom;
            summaryTable.Height = 4 * summaryTable.RowTemplate.Height + 4;
            splitContainer.Panel2.Controls.Add(browseTableFiltering);
            splitContainer.Panel2.Controls.Add(summaryTable);
            Controls.Add(splitContainer);

            listChambers.ItemCheck += (s, e) => setFilter(() => FilteringFactory.Chambers = checkedTexts(listChambers, e));
            listSpecies.ItemCheck += (s, e) => setFilter(() => FilteringFactory.Species = checkedTexts(listSpecies, e));
            listDimensions.ItemCheck += (s, e) => setFilter(() => FilteringFactory.Dimensions = checkedTexts(listDimensions, e));
            listPhases.ItemCheck += (s, e) => setFilter(() => FilteringFactory.Phases = checkedItems(listPhases, e).Cast<PhaseTypeItem>().ToArray());
            listCategories.ItemCheck += (s, e) => setFilter(() => FilteringFactory.Categories = checkedTexts(listCategories, e));
            checkBoxPhasesExclude.CheckedChanged += (s, e) => setFilter(() => FilteringFactory.PhasesExclude = checkBoxPhasesExclude.Checked);
            dateTimePickerFrom.ValueChanged += (s, e) => setFilter(() => FilteringFactory.DateOD = dateTimePickerFrom.Value.Date);
            dateTimePickerTo.ValueChanged += (s, e) => setFilter(() => FilteringFactory.DateDO = dateTimePickerTo.Value.Date);
            checkBoxDateEmpty.CheckedChanged += (s, e) => setFilter(() => FilteringFactory.DateEmpty = checkBoxDateEmpty.Checked);
            buttonVolume.Click += buttonVolume_Click;

            FilteringFactory.NewResultsReady += newResultsReady;
            browseTableFiltering.CheckBoxColumnClick += (s, e) => summaryTable.arrangeAndCalculate(browseTableFiltering);
            browseTableFiltering.ActionColumnClick += (s, e) => OnDetail?.Invoke(this, Convert.ToInt32(browseTableFiltering.CurrentRow.Cells["FOLDERID"].Value));
            browseTableFiltering.OnDataExport = exportFormat => DataExport.DoExport(
                Settings.ExportSummary ? new BrowseTable[] { browseTableFiltering, summaryTable } : new BrowseTable[] { browseTableFiltering }, exportFormat);

            translations();
        }

        internal override void translations()
        {
            // The captions of the lists are those of the grid's columns they filter.
            groupChambers.Text = translation("CHAMBER");
            groupSpecies.Text = translation("SPECIEANY");
            groupDimensions.Text = translation("DIMENSION");
            groupPhases.Text = translation("PHASESBITS");
            groupCategories.Text = translation("CATEGORY");
            groupDates.Text = translation("DATETIMESTART");
            checkBoxPhasesExclude.Text = translation("phasesExclude");
            labelDateFrom.Text = translation("dateFrom");
            labelDateTo.Text = translation("dateTo");
            checkBoxDateEmpty.Text = translation("dateEmpty");
            buttonVolume.Text = translation("KUBATURA");
            foreach (var button in Controls.Find("checkAll", true)) button.Text = translation("checkAll");
            foreach (var button in Controls.Find("checkNone", true)) button.Text = translation("checkNone");
        }

        private static CheckedListBox newList() => new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        private void addList(GroupBox group, CheckedListBox list)
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            var checkAll = new Button { Name = "checkAll", AutoSize = true };
            var checkNone = new Button { Name = "checkNone", AutoSize = true };
            checkAll.Click += (s, e) => setFilters(() => list.CheckAll(true));
            checkNone.Click += (s, e) => setFilters(() => list.CheckAll(false));
            buttons.Controls.AddRange(new Control[] { checkAll, checkNone });
            group.Controls.Add(list);
            group.Controls.Add(buttons);
        }

        /// <summary>
        /// The ticked items; ItemCheck comes before the item changes, so the changing item counts
        /// with its new state.
        /// </summary>
        private static object[] checkedItems(CheckedListBox list, ItemCheckEventArgs e = null) =>
            list.Items.Cast<object>().Where((item, i) => i == e?.Index ? e.NewValue == CheckState.Checked : list.GetItemChecked(i)).ToArray();

        private static string[] checkedTexts(CheckedListBox list, ItemCheckEventArgs e = null) =>
            checkedItems(list, e).Select(item => item.ToString()).ToArray();

        /// <summary>
        /// A FilteringFactory setter made while a select runs starts no new select, so each change
        /// is set with the factory disabled; enabling it waits for that select and selects again.
        /// </summary>
        private void setFilter(Action set)
        {
            if (updating)
                return;
            FilteringFactory.Enabled = false;
            set();
            FilteringFactory.Enabled = ready;
        }

        /// <summary>
        /// Makes several changes to the panel, then sets every filter once.
        /// </summary>
        private void setFilters(Action change)
        {
            updating = true;
            change();
            updating = false;
            setFilter(() =>
            {
                FilteringFactory.Chambers = checkedTexts(listChambers);
                FilteringFactory.Species = checkedTexts(listSpecies);
                FilteringFactory.Dimensions = checkedTexts(listDimensions);
                FilteringFactory.Phases = checkedItems(listPhases).Cast<PhaseTypeItem>().ToArray();
                FilteringFactory.Categories = checkedTexts(listCategories);
                FilteringFactory.PhasesExclude = checkBoxPhasesExclude.Checked;
                FilteringFactory.DateOD = dateTimePickerFrom.Value.Date;
                FilteringFactory.DateDO = dateTimePickerTo.Value.Date;
                FilteringFactory.DateEmpty = checkBoxDateEmpty.Checked;
            });
        }

        /// <summary>
        /// Fills the lists and the date range from the database and selects again. Items the user
        /// unticked stay unticked; new items come ticked. The grid is formatted again, so a changed
        /// CommodityValuesAsMoney shows the money or the absolute columns.
        /// </summary>
        internal void reload()
        {
            // The results come on a pool thread and go to the window's thread through this
            // control, which needs a handle for that even on a tab not shown yet.
            if (!IsHandleCreated)
                CreateHandle();
            setFilters(() =>
            {
                if (!ready)
                    checkBoxDateEmpty.Checked = true;
                fillList(listChambers, FilteringFactory.getChambers());
                fillList(listSpecies, FilteringFactory.getSpecies());
                fillList(listDimensions, FilteringFactory.getDimensions());
                fillList(listPhases, FilteringFactory.getPhases());
                fillList(listCategories, FilteringFactory.getCategories());
                dateTimePickerFrom.Value = inRange(dateTimePickerFrom, FilteringFactory.getMinDate());
                dateTimePickerTo.Value = inRange(dateTimePickerTo, FilteringFactory.getMaxDate());
                splitContainer.AdjustSplitterDistance(new ListBox[] { listChambers, listSpecies, listDimensions, listPhases, listCategories });
                translations();
                browseTableFiltering.WasFormatted = false;
                ready = true;
            });
        }

        private static void fillList(CheckedListBox list, object[] items)
        {
            string[] unticked = list.Items.Cast<object>().Where((item, i) => !list.GetItemChecked(i)).Select(item => item.ToString()).ToArray();
            list.Items.Clear();
            list.Items.AddRange(items);
            list.CheckItems(unticked, false);
        }

        /// <summary>
        /// With no process the factory gives dates near the SQL Server limits, beyond a picker's.
        /// </summary>
        private static DateTime inRange(DateTimePicker picker, DateTime date) =>
            date < picker.MinDate ? picker.MinDate : date > picker.MaxDate ? picker.MaxDate : date;

        /// <summary>
        /// Shows the processes of one overview row (HandlerSearching).
        /// </summary>
        internal void setGroupFilter(object sender, string[] chambers, string[] species, string[] dimensions)
        {
            setFilters(() =>
            {
                listChambers.CheckItems(chambers);
                listSpecies.CheckItems(species);
                listDimensions.CheckItems(dimensions);
            });
        }

        private void newResultsReady(object sender, EventArgs e)
        {
            // Raised on a pool thread.
            Utilities.InvokeIfRequired(this, delegate
            {
                browseTableFiltering.fill(FilteringFactory.Result);
                summaryTable.arrangeAndCalculate(browseTableFiltering);
            });
        }

        protected override void Dispose(bool disposing)
        {
            FilteringFactory.NewResultsReady -= newResultsReady;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the volume of every process of the ticked chambers, species and dimensions.
        /// </summary>
        private void buttonVolume_Click(object sender, EventArgs e)
        {
            string text = PromptBase.PromptString(translation("volumePrompt"), translation("KUBATURA"));
            if (text.tryToDouble(out double volume))
            {
                int count = TblProcessAttributes.updateKubatura(volume, checkedTexts(listChambers), checkedTexts(listSpecies), checkedTexts(listDimensions));
                log.Info($"Volume {volume} set for {count} processes");
                eMessage($"{translation("KUBATURA")}: {volume} ({count})");
                ReloadRequested?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
