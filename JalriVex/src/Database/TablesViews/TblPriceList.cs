/*
 * Stores dated prices per commodity in the PRICELIST table and reads them back as RowPriceList
 * objects. Saving goes through InsertOrUpdateRow. It first uses getRowId to make sure a row exists
 * for the commodity and day, inserting a bare key row if needed. It then fills the remaining
 * columns with an update by ROWID. A lookup for a date picks the row with the latest VALIDFROM not
 * after that date, so a price stays in effect until a later-dated row for the same commodity
 * appears.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Data;
using JalriVex.Cfg;
using JalriVex.Database.Rows;
using JalriVex.Enums;
using FennoBex;
using log4net;

namespace JalriVex.Database.TablesViews
{
    internal class TblPriceList : TbBase<RowPriceList>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal TblPriceList() : base("PRICELIST")
        {
            // Table definition handed to check. The unique constraint on (COMMODITYID, VALIDFROM)
            // allows one price per commodity per start date, which lets getRowId find a single
            // ROWID. PRICE keeps twice the configured internal scale of decimal places.
            check(string.Format(MsSql.CREATE_TABLE_PATTERN, TableName, 
                "[COMMODITYID] INTEGER, [VALIDFROM] DATETIME, " +
                $"[PRICE] DECIMAL({Settings.NumericInternalPrecision},{2 * Settings.NumericInternalScale}), " +
                $"[ENABLED] BIT, CONSTRAINT {TableName}_UQ UNIQUE (COMMODITYID,VALIDFROM)"));
        }

        internal override RowPriceList getRow(DbDataReader dataReader)
        {
            RowPriceList row = new RowPriceList();

            // Any read or conversion error is logged, and the partly filled row is still returned,
            // so callers get defaults instead of an exception.
            try
            {
                fillBaseRow(dataReader, row);
                // Each column falls back to a default on NULL: Unknown commodity, the minimum SQL
                // date, price 0 and disabled.
                row.Commodity = dataReader["COMMODITYID"].Equals(DBNull.Value) ? Commodity.Unknown : CommonUtilities.GetEnumn<Commodity>(dataReader["COMMODITYID"]);
                row.ValidFrom = dataReader["VALIDFROM"].Equals(DBNull.Value) ? Settings.MsSqlDateTimeMinValue : (DateTime)dataReader["VALIDFROM"];
                row.Price = dataReader["PRICE"].Equals(DBNull.Value) ? 0.0: Convert.ToDouble(dataReader["PRICE"]);
                row.Enabled = !dataReader["ENABLED"].Equals(DBNull.Value) && Convert.ToBoolean(dataReader["ENABLED"]);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return row;
        }
        
        /// <summary>
        /// Counts other rows (different ROWID) with the same commodity and start day. A non-zero
        /// result means storing rowId with these values would clash with the unique constraint.
        /// Only the date part of date is compared.
        /// </summary>
        internal int GetCount(long rowId, int commodity, DateTime date) =>
            Convert.ToInt32(MsSql.execScalar(
                $"select count(*) from {TableName} " +
                "where COMMODITYID=@COMMODITYID and VALIDFROM=@VALIDFROM and ROWID<>@ROWID",
                new Dictionary<string, object>()
                {
                    {"@COMMODITYID", commodity},
                    {"@VALIDFROM", date.Date},
                    {"@ROWID", rowId}
                }));

        /// <summary>
        /// Returns the ROWID for the commodity and start day, or 0 when none exists. With
        /// insertIfNeeded, a missing row is inserted with only its key columns and then looked up
        /// again. The repeat lookup is a recursive call without insertion, so the recursion stops
        /// after one level. The default validFrom is DateTime's default value, used by its date
        /// part.
        /// </summary>
        internal long getRowId(Commodity commodity, DateTime validFrom = new DateTime(), bool insertIfNeeded = false)
        {
            object val = MsSql.execScalar(
                            $"select ROWID from {TableName} " +
                            "where COMMODITYID=@COMMODITY and VALIDFROM=@VALIDFROM",
                            new Dictionary<string, object>()
                            {
                                {"@COMMODITY", (int)commodity},
                                {"@VALIDFROM", validFrom.Date}
                            }
            );

            if(insertIfNeeded && val == null)
            {
                MsSql.execNonQuery(
                    $"insert into {TableName} (COMMODITYID, VALIDFROM) values (@COMMODITY, @VALIDFROM)",

                            new Dictionary<string, object>()
                            {
                                {"@COMMODITY", (int)commodity},
                                {"@VALIDFROM", validFrom.Date}
                            }
                );
                val = getRowId(commodity, validFrom);
            }

            return val == null ? 0 : Convert.ToInt64(val);
        }

        /// <summary>
        /// Saves row. When RowId is 0, it first obtains or creates the ROWID for the row's
        /// commodity and day, then overwrites all columns. Returns true only if exactly one row was
        /// updated, and false without an update when no ROWID could be obtained. Example: a new
        /// Water price dated 1 March gets a key row inserted, its ROWID is stored in row.RowId, and
        /// then PRICE and ENABLED are set.
        /// </summary>
        internal bool InsertOrUpdateRow(RowPriceList row)
        {
            bool result = false;
            if (row.RowId == 0)
            {
                row.RowId = getRowId(row.Commodity, row.ValidFrom.Date, true);
            }
            if (row.RowId > 0)
            {
                result =  MsSql.execNonQuery(
                            $"update {TableName} set COMMODITYID=@COMMODITYID," +
                                                   "VALIDFROM=@VALIDFROM," +
                                                   "PRICE=@PRICE," +
                                                   "ENABLED=@ENABLED " +
                                                   "where ROWID=@ROWID",

                            new Dictionary<string, object>()
                            {
                                {"@ROWID", row.RowId},
                                {"@COMMODITYID", (int)row.Commodity},
                                {"@VALIDFROM", row.ValidFrom.Date},
                                {"@PRICE", row.Price},
                                {"@ENABLED", row.Enabled}
                            }
                   ) == 1;
            }
            return result;
        }
        
        internal static DataTable getPriceTable(Commodity commodity)
        {
            // All price rows of one commodity ordered by ROWID. The commodity number is written
            // into the SQL text.
            return MsSql.getDataTable($"select * from PRICELIST where COMMODITYID={(int)commodity} order by ROWID");
        }

        /// <summary>
        /// Finds the price in effect on date. The subquery picks the latest VALIDFROM on or before
        /// that day, and the outer query fetches that row. Example: with rows dated 1 Jan and 1
        /// Jun, 15 Mar returns the 1 Jan row. Returns null when no row starts on or before date.
        /// ENABLED is not part of the condition.
        /// </summary>
        internal static RowPriceList getRow(Commodity commodity, DateTime date)
        {
            RowPriceList result = null;
            MsSql.execDataReader(
                $"select * from PRICELIST where COMMODITYID=@COMMODITYID and VALIDFROM=(select max(VALIDFROM) from PRICELIST where COMMODITYID=@COMMODITYID and VALIDFROM <= @VALIDFROM)",
                (reader) => { result = DB.Instance.PriceList.getRow(reader); },
                new Dictionary<string, object>() { { "@COMMODITYID", (int)commodity }, { "@VALIDFROM", date.Date } }
            );
            return result;
        }
        internal static void fillSamplePrices()
        {
            // Each sample price starts at the minimum SQL date, so the date lookup finds it for
            // any later date unless a newer row for the commodity exists.
            new RowPriceList()
            {
                Commodity = Commodity.Heat,
                Price = Settings.HeatPrice,
                ValidFrom = Settings.MsSqlDateTimeMinValue,
                Enabled = true
            }.InsertOrUpdate();
            new RowPriceList()
            {
                Commodity = Commodity.Water,
                Price = Settings.WaterPrice,
                ValidFrom = Settings.MsSqlDateTimeMinValue,
                Enabled = true
            }.InsertOrUpdate();
            new RowPriceList()
            {
                Commodity = Commodity.Elektricity,
                Price = Settings.ElektroPrice,
                ValidFrom = Settings.MsSqlDateTimeMinValue,
                Enabled = true
            }.InsertOrUpdate();
        }
    }
}
