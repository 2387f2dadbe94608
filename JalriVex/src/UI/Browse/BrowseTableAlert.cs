/*
 * Colours alert rows from each row's ALARM and EVENT values. Cells in the painted columns get a
 * critical background when the alarm is in Settings.AlarmCritical, and a text colour from the
 * event. The first fill fixes the widths of the first two columns, labels the second one #, and
 * gives DATETIMECONVERTED the date format. Setting WasFormatted then keeps that layout across
 * later fills.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using JalriVex.UI.ASB;
using FennoBex;
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace JalriVex.UI.Browse
{
    internal class BrowseTableAlert : BrowseTable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These are indexes into Columns, not display positions, so columns the user drags keep
        /// their colouring.
        /// </summary>
        private List<int> columnsToPaint = new List<int>() { 1, 2, 3, 4 };//positions to paint row and text color

        public BrowseTableAlert() : base()
        {
            this.CellFormatting += BrowseTableAlert_CellFormatting;
            this.Selectable = false;
            this.HideColumns = TblAlert.HideColumns;
        }

        /// <summary>
        /// Runs for every formatted cell. If the alarm value cannot be mapped, neither colour is
        /// set; if only the event fails, the critical background set before it stays. Each failure
        /// is logged.
        /// </summary>
        private void BrowseTableAlert_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (columnsToPaint.Contains(e.ColumnIndex))
            {
                var alarmId = this.Rows[e.RowIndex].Cells["ALARM"].Value;
                var eventId = this.Rows[e.RowIndex].Cells["EVENT"].Value;
                try
                {
                    var alarm = alarmId.GetEnumn<Alarm>();
                    // Only critical alarms change the background; all other rows keep the grid's
                    // back colour.
                    if(Settings.AlarmCritical.Contains(alarm)) e.CellStyle.BackColor = Settings.CriticalAlarmBackColor.getColorOfParameter();


                    var alarmEvent = eventId.GetEnumn<AlarmEvent>();
                    e.CellStyle.ForeColor = alarmEvent.GetColor();
                }
                catch(Exception ex)
                {
                    log.Error($"Invalid value alarmId: {alarmId} or alarmEvent: {eventId}", ex);
                }
            }
        }

        public override void fill(DataTable dataTable)
        {
            base.fill(dataTable);
            // Runs once. base.fill has already done the generic layout while WasFormatted was
            // false.
            if (!this.WasFormatted)
            {
                this.WasFormatted = true;
                if (this.Columns.Count > 0)
                {
                    Utilities.InvokeIfRequired(this, new MethodInvoker(delegate
                    {
                        // Columns 0 and 1 are chosen by position, so the query's column order
                        // decides which columns get these widths. AutoSizeMode None takes them out
                        // of the grid's Fill sizing so the widths hold.
                        Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;// column sizes
                        Columns[0].Width = 100;
                        Columns[1].HeaderText = "#";
                        Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                        Columns[1].Width = 30;
                        Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        // #0 shows a whole number without grouping; for example, 12.6 is shown as
                        // 13.
                        Columns[1].DefaultCellStyle.Format = "#0";
                        
                    }));
                    // setColumnFormat does nothing when the table has no DATETIMECONVERTED column.
                    setColumnFormat("DATETIMECONVERTED", ColumnFormat.DateTime);
                }
            }
        }
    }
}
