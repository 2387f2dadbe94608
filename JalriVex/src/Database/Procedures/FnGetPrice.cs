/*
 * Creates and queries a SQL Server scalar function that looks up the price of a commodity in force
 * at a given moment. Constructing FnGetPrice runs check, which sends CREATE OR ALTER so the
 * function exists in the form defined here. getPrice then calls that function by name through a
 * parameterized select.
 */
using JalriVex.Cfg;
using JalriVex.Enums;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace JalriVex.Database.Procedures
{
    internal class FnGetPrice
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public FnGetPrice()
        {
            check();
        }
        public static readonly string FN_GET_PRICENAME = "fn_get_price";
        internal void check()
        {
            MsSql.execNonQuery(getCreateSql(), null, true);
        }

        private static string getCreateSql()
        {
            // The inner query finds the latest VALIDFROM not after @Since for the commodity, and
            // the outer query reads PRICE from that row. For example, with rows valid from day 1
            // and day 60 and @Since on day 30, the day 1 price is returned. If no row qualifies,
            // the result is NULL.
            return $@"create or alter function dbo.{FN_GET_PRICENAME} (@CommodityId as INT, @Since as DATETIME) 
                    returns DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale})
                    with execute as caller
                   AS
                    BEGIN
                        declare @res as DECIMAL({Settings.NumericInternalPrecision},{Settings.NumericInternalScale});
                        set @res = ( 
                        select PRICE 
                        from PRICELIST 
                        where COMMODITYID=@CommodityId 
                        and VALIDFROM=(
                            select max(VALIDFROM) 
                            from PRICELIST 
                            where COMMODITYID=@CommodityId 
                            and VALIDFROM <= @Since)
                            );
                        return @res;
                    END;";
        }

        internal static double getPrice(Commodity commodity, DateTime date)
        {
            object o = MsSql.execScalar($"select dbo.{FN_GET_PRICENAME}(@COMMODITYID,@VALIDFROM)",
                 new Dictionary<string, object> {
                    { "@COMMODITYID", (int)commodity },
                    { "@VALIDFROM", date },
                 });

            // A NULL from the function arrives as DBNull, so a commodity with no price on or
            // before the date reads as 0, the same as a real zero price.
            if (o == null || o == DBNull.Value)
            {
                return 0;
            }
            else
            {
                return Convert.ToDouble(o);
            }
        }
    }
}
