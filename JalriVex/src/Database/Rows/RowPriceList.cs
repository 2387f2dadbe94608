/*
 * Holds one price-list entry (commodity, start date, unit price, enabled flag) and routes its
 * persistence through DB.Instance.PriceList. Price is rounded in both its setter and its getter to
 * twice Settings.NumericInternalScale, so the stored value and the value read back share one
 * precision. InsertOrUpdate, Delete and checkValidFrom all identify the entry by the RowId
 * inherited from RoBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

using log4net;

using JalriVex.Common;

namespace JalriVex.Database.Rows
{
    public class RowPriceList : RoBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private double price;

        [Description("Komodita")]
        internal Enums.Commodity Commodity { get; set; }

        [Description("Platné od")]
        internal DateTime ValidFrom { get; set; }

        [Description("Cena za jednotku")]
        internal double Price
        {
            get
            {
                return Utilities.getRounded(price, 2 * Cfg.Settings.NumericInternalScale);
            }
            set
            {
                price = Utilities.getRounded(value, 2 * Cfg.Settings.NumericInternalScale);
            }
        }

        [Description("Zahrnout v kalkulacích")]
        internal bool Enabled { get; set; }

        /// <summary>
        /// Column name (the property name in upper case) : caption. The properties are internal, so
        /// RoBase.GetPropertiesDescription, which reads public ones, does not see them.
        /// </summary>
        internal static Dictionary<string, string> PropertiesDescription { get; } = typeof(RowPriceList)
            .GetProperties(BindingFlags.Instance | BindingFlags.NonPublic)
            .Where(p => p.IsDefined(typeof(DescriptionAttribute)))
            .ToDictionary(p => p.Name.ToUpper(), p => p.GetCustomAttribute<DescriptionAttribute>().Description);

        /// <summary>
        /// Defaults: an Unknown commodity, today's date, a zero price set through the rounding
        /// setter, and an enabled row.
        /// </summary>
        internal RowPriceList()
        {
            Commodity = Enums.Commodity.Unknown;
            ValidFrom = DateTime.Today;
            Price = 0.0;
            Enabled = true;
        }

        internal RowPriceList(Enums.Commodity commodity) : this()
        {
            Commodity = commodity;
        }

        internal DateTime getValidFromDate()
        {
            return ValidFrom;
        }

        internal bool InsertOrUpdate()
        {
            return DB.Instance.PriceList.InsertOrUpdateRow(this);
        }

        internal void Delete()
        {
            DB.Instance.PriceList.DeleteRow(RowId);
        }

        /// <summary>
        /// True only when the table reports no match for this RowId, this commodity as an int, and
        /// the given date, so it can be checked before saving a new ValidFrom.
        /// </summary>
        internal bool checkValidFrom(DateTime dateValue)
        {
            return DB.Instance.PriceList.GetCount(RowId, (int)Commodity, dateValue) == 0;
        }
    }
}
