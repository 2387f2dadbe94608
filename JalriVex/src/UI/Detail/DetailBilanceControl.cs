using JalriVex.Cfg;
using JalriVex.Database.Procedures;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using log4net;
using System;
using System.Data;
using System.Reflection;

namespace JalriVex.UI.Detail
{
    /// <summary>
    /// Energy balance of one process: duration and consumption per phase, each commodity also in
    /// money at the price valid at the process start, as the PROCESSES view prices it.
    /// </summary>
    public partial class DetailBilanceControl : BaseControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DetailBilanceControl()
        {
            InitializeComponent();
        }

        internal override void translations()
        {
            browseTableProcessValues.WasFormatted = false;
        }

        internal void fillData(int folderId)
        {
            try
            {
                var table = SelectProcessValues.GetDataTable(folderId);
                var process = new ViewProcesses().getRowByFolderId(folderId);
                if (process != null)
                {
                    addMoneyColumn(table, "ELEKTRO_CONS", FnGetPrice.getPrice(Commodity.Elektricity, process.StartDate));
                    addMoneyColumn(table, "HEAT_CONS", FnGetPrice.getPrice(Commodity.Heat, process.StartDate));
                    addMoneyColumn(table, "WATER_CONS", FnGetPrice.getPrice(Commodity.Water, process.StartDate));
                }
                browseTableProcessValues.fill(table);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                eMessage(ex.Message);
            }
        }

        /// <summary>
        /// Adds column_MONEY right after the column: its values times the price.
        /// </summary>
        private static void addMoneyColumn(DataTable table, string column, double price)
        {
            if (!table.Columns.Contains(column))
                return;
            var money = table.Columns.Add(column + "_MONEY", typeof(decimal));
            money.SetOrdinal(table.Columns.IndexOf(column) + 1);
            foreach (DataRow row in table.Rows)
            {
                if (row[column] != DBNull.Value)
                    row[money] = Math.Round(Convert.ToDecimal(row[column]) * (decimal)price, Settings.NumericDisplayScale);
            }
        }
    }
}
