/*
 * Checks price list lookups against rows inserted for the test: the price in force on a date is
 * the one with the latest ValidFrom not after it, and a valid-from day may not be shared by two
 * prices of one commodity. The test rows are dated 2031 and 2032 and deleted in finally blocks.
 */
using JalriVex.Database;
using JalriVex.Database.Procedures;
using JalriVex.Database.Rows;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using System;
using Xunit;

namespace JalriVex.Tests
{
    public class PriceListTests
    {
        public PriceListTests()
        {
            ProgramStart.Ensure();
            // checkTables runs before every test, so the tables are in place for the lookups.
            DB.checkTables();
        }

        [Fact]
        public void PriceInForceIsTheOneWithTheLatestValidFromNotAfterTheDate()
        {
            var first = new DateTime(2031, 1, 1);
            var second = new DateTime(2031, 1, 10);
            // The price an hour before the first row is read before the inserts and must be
            // unchanged after them.
            double before = FnGetPrice.getPrice(Commodity.Heat, first.AddHours(-1));
            var rows = new[]
            {
                new RowPriceList(Commodity.Heat) { ValidFrom = first, Price = 100 },
                new RowPriceList(Commodity.Heat) { ValidFrom = second, Price = 200 },
            };
            try
            {
                foreach (var row in rows)
                    Assert.True(row.InsertOrUpdate());
                // 9 January 23:00 is before 10 January, so the 100 row is still in force, both in
                // the table and through the function.
                Assert.Equal(100, TblPriceList.getRow(Commodity.Heat, second.AddHours(-1)).Price);
                Assert.Equal(100, FnGetPrice.getPrice(Commodity.Heat, second.AddHours(-1)));
                // A process that starts on the valid-from day already has the new price.
                Assert.Equal(200, FnGetPrice.getPrice(Commodity.Heat, second.AddHours(6)));
                Assert.Equal(before, FnGetPrice.getPrice(Commodity.Heat, first.AddHours(-1)));
            }
            finally
            {
                foreach (var row in rows)
                    row.Delete();
            }
        }

        [Fact]
        public void ValidFromDateOfAnotherPriceOfTheSameCommodityIsRefused()
        {
            var date = new DateTime(2032, 3, 1);
            var saved = new RowPriceList(Commodity.Water) { ValidFrom = date, Price = 1 };
            try
            {
                Assert.True(saved.InsertOrUpdate());
                // The saved row may keep its own day, even at 08:00; another Water row may not
                // take it; a Heat row may.
                Assert.True(saved.checkValidFrom(date.AddHours(8)));
                Assert.False(new RowPriceList(Commodity.Water).checkValidFrom(date.AddHours(8)));
                Assert.True(new RowPriceList(Commodity.Heat).checkValidFrom(date));
            }
            finally
            {
                saved.Delete();
            }
        }
    }
}
