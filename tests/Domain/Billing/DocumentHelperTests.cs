/*
 * Checks that DocumentHelper lists the document objects stored under a matter. Two documents are
 * added out of name order, and the returned records are expected in name order. Each record should
 * carry its category and numeric file size from its fields, and the matter's name as the linked
 * name.
 */
using System;
using System.Linq;
using CBServer;
using Domain.GalreTec;
using MesaUtilities;
using Models;
using Xunit;

namespace Tests.Domain.Billing
{
    public class DocumentHelperTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;

        public DocumentHelperTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AttachmentRecords_ListTheObjectsDocumentsByName_WithTheirCategory()
        {
            var store = _fixture.Server.Store;
            var matter = store.Put(1001, null, new System.Collections.Generic.Dictionary<int, string> { { 1026, "Docs matter" } });
            // Zeta is stored before Alpha, so the expected Alpha-first order can only come from
            // sorting.
            foreach (var name in new[] { "Zeta.docx", "Alpha.pdf" })
            {
                var doc = store.Put(17, null, new System.Collections.Generic.Dictionary<int, string> { { 1026, name }, { 1414, "2048" }, { 1000242, "Pleadings" } });
                // The parent link is what ties each document to the matter being listed.
                doc.ParentId = matter.Id;
            }
            var helper = new DocumentHelper(_fixture.LoggedInClient(), new DocumentsPageSettings());

            var docs = helper.GetAttachmentRecords(new NameGuidType { GuidId = matter.Id, Name = "Docs matter", Type = 1001 }, -1);

            Assert.Equal(new[] { "Alpha.pdf", "Zeta.docx" }, docs.Select(d => d.Name));
            Assert.All(docs, d => Assert.Equal("Pleadings", d.Category));
            Assert.Equal(2048, docs[0].FileSize);
            Assert.Equal("Docs matter", docs[0].LinkedToName);
        }
    }
}
