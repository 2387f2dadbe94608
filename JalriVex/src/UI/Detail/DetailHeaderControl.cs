/*
 * Shows one process's folder, chamber, species, dimension, dates and duration as labels, and lets
 * the user edit its volume, category, summary exclusion and note. fillData stores the folder id
 * that buttonSave_Click later writes back through ProcessAttributes.updateUserAttributes, and it
 * enables the save button, so it has to run before a save. A successful save raises
 * UserAttributesChange so listeners can refresh; a failed one is only logged.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database;
using JalriVex.Database.Rows;
using JalriVex.Database.TablesViews;
using log4net;
using System;
using System.Reflection;

namespace JalriVex.UI.Detail
{
    /// <summary>
    /// The header of one process and the editor of its user attributes (volume, category,
    /// exclusion from the summary, note).
    /// </summary>
    public partial class DetailHeaderControl : BaseControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised once the user attributes were saved.
        /// </summary>
        public event EventHandler UserAttributesChange;

        public DetailHeaderControl()
        {
            InitializeComponent();
            // The items are boxed ints from 0 through Settings.Categories inclusive, so with
            // Categories = 3 the box holds 0, 1, 2 and 3. They must stay ints: fillData selects by
            // the int Category, and buttonSave_Click casts SelectedItem back to int.
            for (int category = 0; category <= Settings.Categories; category++)
                comboBoxCategory.Items.Add(category);
        }

        internal override void translations()
        {
            labelCaptionFolder.Text = translation("SUBFOLDER");
            labelCaptionChamber.Text = translation("CHAMBER");
            labelCaptionSpecie.Text = translation("SPECIEANY");
            labelCaptionDimension.Text = translation("DIMENSION");
            labelCaptionStart.Text = translation("DATETIMESTART");
            labelCaptionEnd.Text = translation("DATETIMEEND");
            labelCaptionDuration.Text = translation("duration");
            labelCaptionVolume.Text = translation("KUBATURA");
            labelCaptionCategory.Text = translation("CATEGORY");
            labelCaptionNote.Text = translation("NOTE");
            checkBoxExclude.Text = translation("SUMMARYEXCLUDE");
            buttonSave.Text = translation("save");
        }

        internal void fillData(int folderId)
        {
            this.folderId = folderId;
            // A missing process or attributes row falls back to a new default row, so every field
            // is still filled, with default values.
            var process = new ViewProcesses().getRowByFolderId(folderId) ?? new RowProcesses();
            var attributes = DB.Instance.ProcessAttributes.getRowByFolderId(folderId) ?? new RowProcessAttributes();
            // With no folder row, the null-conditional yields null for the label text.
            labelFolder.Text = DB.Instance.Folders.getRowById(folderId)?.SubFolder;
            labelChamber.Text = process.Chamber.ToString();
            labelSpecie.Text = process.SpecieAny;
            labelDimension.Text = process.Dimension;
            labelStart.Text = process.StartDate.ToDateString();
            labelEnd.Text = process.EndDate.ToDateString();
            labelDuration.Text = process.getProcessLength().getRounded().toCultureString();
            // The volume is read from the process view but saved with the user attributes.
            textBoxVolume.Value = process.Kubatura;
            comboBoxCategory.SelectedItem = attributes.Category;
            checkBoxExclude.Checked = attributes.SummaryExclude;
            textBoxNote.Text = attributes.Note;
            buttonSave.Enabled = true;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // With no category selected, SelectedItem is null and the category is saved as 0.
            if (DB.Instance.ProcessAttributes.updateUserAttributes(folderId, textBoxNote.Text,
                    (int)(comboBoxCategory.SelectedItem ?? 0), checkBoxExclude.Checked, textBoxVolume.Value))
            {
                // Listeners are notified only when the table reports the update as done.
                UserAttributesChange?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                log.Error($"User attributes of folder {folderId} not saved");
            }
        }
    }
}
