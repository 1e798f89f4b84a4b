/*
 * Tests the accounts receivable report models. It builds a print row from report data and formats
 * its linked invoice or payment, and it chooses the row id by view mode. It also sums a print
 * section and its sub-section into the model's total row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using Models;
using Xunit;

namespace Tests.Models
{
    public class ARReportTests
    {
        [Fact]
        public void PrintRow_ShowsTheLinkedObjectWithItsKind()
        {
            var settings = new ARReportGridSettings();
            // The Client view gives two columns, UniqueId then InvoicePaymentId.
            settings.SetColumns("Client");
            var row = new ARReportPartialRow { UniqueId = Guid.NewGuid(), InvoicePaymentId = Guid.NewGuid(), InvoicePaymentType = 30, Name = "1001", Balance = 250m };
            var data = new ARReportData();
            data.InitFromARReportPartialRow(row);
            data.Name = "Acme";
            data.UniqueType = 3;

            var columns = new ARColumns(data, new List<ARReportAdditionalColumn>());
            var printRow = new ARReportPrintRow { ColValues = columns.ToStringDictionary() };

            Assert.Equal(new[] { "UniqueId", "InvoicePaymentId" }, settings.Columns.Select(c => c.DataField));
            Assert.Equal("Acme", printRow.GetDisplayValue(settings.Columns[0]));
            // The display value puts the linked object's kind before its name, giving "Invoice: "
            // and then 1001.
            Assert.Equal("Invoice: 1001", printRow.GetDisplayValue(settings.FindColumn("InvoicePaymentId")));
            // ToDictionary with the settings keeps the raw GUID for this column, unlike the
            // display value.
            Assert.Equal(row.InvoicePaymentId.ToString(), columns.ToDictionary(settings)["InvoicePaymentId"]);
        }

        [Fact]
        public void RowId_DependsOnTheViewMode()
        {
            var data = new ARReportData { UniqueId = Guid.NewGuid(), TimekeeperRowGuid = Guid.NewGuid(), MatterId = Guid.NewGuid(), InvoicePaymentId = Guid.NewGuid() };

            // With the first flag set, Timekeeper gives the timekeeper row GUID, and without it
            // UniqueId. GroupByInvoice gives the timekeeper GUID even without the flag. In Client
            // view, the third flag picks the matter id over the invoice or payment id.
            Assert.Equal(data.TimekeeperRowGuid, data.GetRowId(true, "Timekeeper", false));
            Assert.Equal(data.UniqueId, data.GetRowId(false, "Timekeeper", false));
            Assert.Equal(data.TimekeeperRowGuid, data.GetRowId(false, "GroupByInvoice", false));
            Assert.Equal(data.MatterId, data.GetRowId(true, "Client", true));
            Assert.Equal(data.InvoicePaymentId, data.GetRowId(true, "Client", false));
        }

        [Fact]
        public void PrintModel_AddsSectionAndSubSectionTotalsIntoTheTotalRow()
        {
            var keys = new List<string> { "0-30" };
            var client = new ARReportPrintSection { GroupName = "Acme" };
            client.RowsInSection.Add(new ARReportPrintRow { ColValues = { { "0-30", "100.50" } } });
            var matter = new ARReportPrintSection { GroupName = "" };
            matter.RowsInSection.Add(new ARReportPrintRow { ColValues = { { "0-30", "20" } } });
            client.SubSections.Add("M-1", matter);
            var model = new ARReportPrintModel { PrintSections = new List<ARReportPrintSection> { client } };

            // The total row adds the section and its sub-section: 100.50 + 20 = 120.50. The
            // sub-section with an empty group name is renamed None. The section's first row is
            // taken from its sub-section, not from its own rows.
            model.CalculateSubTotals(keys);

            Assert.Equal(120.50m, model.TotalRow["0-30"]);
            Assert.Equal("None", matter.GroupName);
            Assert.Same(matter.RowsInSection[0], client.GetFirstRowInSection());
        }
    }
}
