/*
 * Tests that a check print model formats its date and payee, and that asking for fewer receipt
 * rows than it holds yields the first rows plus one summary row for the rest.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using MesaUtilities;
using Models;
using Xunit;

namespace Tests.Models
{
    public class CheckPrintModelTests
    {
        public CheckPrintModelTests()
        {
            // Pins the culture to en-US so the date asserts as 12/24/2020 and amounts use a period
            // as the decimal separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        [Fact]
        public void Check_TakesTheCheckAndSummarisesTheRowsThatDoNotFit()
        {
            var check = new CheckPrintModel(new CheckObjectModel
            {
                Amount = 60m,
                CheckNumber = "1042",
                CheckDate = "2020-12-24",
                Payee = new CBKeyValuePair { Key = "1", Value = "Court Reporters Inc" }
            });
            for (int i = 1; i <= 4; i++)
            {
                check.ReceiptRows.Add(CheckReceiptRow.GetReceiptRow(new Refund { RefundName = "R" + i, RefundDate = new DateTime(2020, 12, i) }, new RefundDistribution { Amount = 10m * i }, "memo"));
            }

            // Four rows of 10, 20, 30 and 40 with a limit of three should give R1, R2 and a
            // summary row with no reference number: 30 + 40 = 70.00.
            var rows = check.EnumerateReceiptRows(3).ToList();

            Assert.Equal("12/24/2020", check.CheckDate);
            Assert.Equal("Court Reporters Inc", check.PayeeDisplay);
            Assert.Equal(new[] { "R1", "R2", null }, rows.Select(r => r.RefNumber));
            Assert.Equal("2 additional transactions", rows[2].Description);
            Assert.Equal("70.00", rows[2].Amount);
            Assert.Equal("memo", rows[0].Description);
            Assert.Equal(4, check.EnumerateReceiptRows(4).Count());
        }
    }
}
