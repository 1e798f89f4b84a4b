/*
 * Tests BillingForm's time entry against the server from ServerFixture, with a TimeEntryTestAddIn
 * set as AddInGlobals.ThisAddIn. The constructor logs the shared client in and fills the add-in's
 * properties with the linked matter, its type and a start-edit time 90 minutes back, from which
 * the form proposes its hours. Saving either creates a product line item under the matter or
 * returns the server's validation message and creates nothing.
 */
using System;
using Domain;
using MesaUtilities;
using Tests.Domain;
using Xunit;
using ZenreZo;
using ZenreZo.Forms;

namespace Tests.ContentBoss
{
    /// <summary>
    /// Tests in one xunit collection never run at the same time, which matters here because the
    /// constructor rewrites the static client and add-in globals.
    /// </summary>
    [Collection("TimeEntry add-in globals")]
    public class BillingFormTests : IClassFixture<ServerFixture>
    {
        // Seeded matter "Acme v. Roadrunner" (stubs/CBServer/data.json)
        private static readonly Guid MatterId = new Guid("d8ef690a-5a9d-47b9-b2d6-600cb410bd79");
        private readonly ServerFixture _fixture;

        public BillingFormTests(ServerFixture fixture)
        {
            _fixture = fixture;
            CBRestRequestManager client = WordRequestManager.Instance;
            client.ServerAddress = fixture.Server.BaseAddress + "CBServer";
            Guid userId;
            client.Login("demo", "demo", "WordAddIn", "CB Word Add-in", out userId);

            var addIn = new TimeEntryTestAddIn();
            addIn.Properties["CBLinkedId"] = MatterId.ToString();
            addIn.Properties["CBLinkedType"] = "1001";
            // The stored name differs from the server's matter name, so the asserted name can only
            // come from the server.
            addIn.Properties["CBLinkedName"] = "Name the document was saved with";
            addIn.Properties["CBStartEditDateTime"] = DateTime.Now.AddMinutes(-90).ToIsoString();
            AddInGlobals.ThisAddIn = addIn;
        }

        [Fact]
        public void TheTimeEntry_IsSavedForTheDocumentsMatter()
        {
            using (var form = new BillingForm())
            {
                Assert.Equal("Acme v. Roadrunner", form.MatterName);
                // 90 minutes proposes 1.5 hours; the range allows for the time the setup takes.
                Assert.InRange(form.Hours, 1.49m, 1.52m);

                form.Hours = 1.25m;
                form.Description = "Drafted the complaint";
                Assert.True(form.SaveTimeEntry(), form.Message);

                // The entry is read back from the store: a product line item whose parent and
                // linked object are the matter and whose date is today.
                var entry = _fixture.Server.Store.GetObject(form.SavedEntryId);
                Assert.Equal(ProductLineItemFields.ObjectType, entry.ObjectType);
                Assert.Equal(MatterId, entry.ParentId);
                Assert.Equal("1.25", entry.Values[ProductLineItemFields.Quantity]);
                Assert.Equal(DateTime.Today.ToIsoString(), entry.Values[ProductLineItemFields.EntryDate]);
                Assert.Equal("Drafted the complaint", entry.Values[ProductLineItemFields.Description]);
                Assert.Equal(MatterId.ToString(), entry.Values[ProductLineItemFields.BillableEventLinkedObject]);
            }
        }

        [Fact]
        public void AnEmptyDescription_ShowsTheServersValidationMessage()
        {
            int entriesBefore = _fixture.Server.Store.GetObjects(ProductLineItemFields.ObjectType).Count;
            using (var form = new BillingForm())
            {
                // The server refuses a blank description with a message naming the field, and no
                // entry is added to the store.
                form.Description = " ";

                Assert.False(form.SaveTimeEntry());

                Assert.Contains("Description (32:1211) is required.", form.Message);
                Assert.Equal(entriesBefore, _fixture.Server.Store.GetObjects(ProductLineItemFields.ObjectType).Count);
            }
        }
    }
}
