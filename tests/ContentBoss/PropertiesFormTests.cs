/*
 * Checks that PropertiesForm shows the document's CB properties. The test fills a
 * TimeEntryTestAddIn's dictionary, installs it as the static AddInGlobals.ThisAddIn, then reads
 * each labelled value from a new form.
 */
using Xunit;
using ZenreZo;
using ZenreZo.Forms;

namespace Tests.ContentBoss
{
    [Collection("TimeEntry add-in globals")]
    public class PropertiesFormTests
    {
        [Fact]
        public void TheDocumentsCBProperties_AreShown()
        {
            var addIn = new TimeEntryTestAddIn();
            addIn.Properties["CBName"] = "Intake Form";
            addIn.Properties["CBObjectId"] = "c241741b-240c-4b40-9fae-c47c82536fc9";
            addIn.Properties["CBLinkedName"] = "Acme v. Roadrunner";
            addIn.Properties["CBServer"] = "http://127.0.0.1:8731/CBServer";
            addIn.Properties["CBVersion"] = "3";
            AddInGlobals.ThisAddIn = addIn;

            using (var form = new PropertiesForm())
            {
                Assert.Equal("Intake Form", form.GetShownValue("Name"));
                Assert.Equal("c241741b-240c-4b40-9fae-c47c82536fc9", form.GetShownValue("Object id"));
                Assert.Equal("Acme v. Roadrunner", form.GetShownValue("Linked object"));
                Assert.Equal("http://127.0.0.1:8731/CBServer", form.GetShownValue("Server"));
                Assert.Equal("3", form.GetShownValue("Version"));
                // No Category property was set, and the add-in answers a missing name with an
                // empty string, so the form shows that.
                Assert.Equal("", form.GetShownValue("Category"));
            }
        }
    }
}
