using System;
using Domain.GalreTec;
using MesaUtilities;
using Xunit;

namespace Tests.Domain.Ledes
{
    /// <summary>
    /// The stand-in started from its data file alone: a job runs on the records it holds (nothing seeded by the test)
    /// </summary>
    public class DataFileTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;

        public DataFileTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Ledes1998B_OfTheDataFilesInvoice_WithItsEBillSettingFirmAndTimekeeper()
        {
            var invoice = Guid.Parse("c0000000-0000-4000-8000-000000000010");

            EBillResult result = EbillProcessor.GenerateEBill(_fixture.LoggedInClient(), 1, invoice);

            Assert.True(result.IsValid);
            var lines = result.FileData.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, lines.Length);
            Assert.Equal("20240331|1001|C-0042|M-0001|1050.00|20240301|20240331|For services rendered|1|F|2.50|0.00|750.00|20240304|L110||A101|DU|Review documents"
                + "|24-6753122|300.00|Demo User|PT|[]", lines[2]);
        }
    }
}
