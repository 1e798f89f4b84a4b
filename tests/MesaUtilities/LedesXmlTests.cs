/*
 * Serializes a small LEDES XML e-billing object graph with XmlSerializer under the LEDES 2.0
 * namespace. It reads the result back with LINQ to XML to check element values. It checks the
 * nesting from firm to client to invoice, the text of a decimal and of an enum, and that an unset
 * optional element is left out.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xunit;

namespace Tests.MesaUtilities
{
    public class LedesXmlTests
    {
        [Fact]
        public void LedesXml20_SerializesAnInvoiceOfAClient()
        {
            var ledes = new ledesxmlebilling203
            {
                firm = new firm
                {
                    lf_id = "FIRM1",
                    client = new[]
                    {
                        new client
                        {
                            cl_id = "CL1",
                            cl_name = "Acme",
                            invoice = new[]
                            {
                                new invoice
                                {
                                    inv_id = "1001",
                                    inv_date = "2020-12-31",
                                    inv_total_net_due = 315.5m,
                                    matter = new[] { new matter { lf_matter_id = "M-1", matter_final_bill = matter_final_bill.N } }
                                }
                            }
                        }
                    }
                },
                tax = new[] { new tax { tx_id = "VAT", tax_rate_percent = 0.2m, tax_rate_percentSpecified = true } }
            };

            string ns = "http://www.ledes.org/ledes20.xsd";
            var writer = new StringWriter();
            // The namespace given to the serializer becomes the default namespace, so every
            // element must be looked up with x + name rather than the bare name.
            new XmlSerializer(typeof(ledesxmlebilling203), ns).Serialize(writer, ledes);
            XNamespace x = ns;
            var doc = XDocument.Parse(writer.ToString());

            var invoice = doc.Root.Element(x + "firm").Element(x + "client").Element(x + "invoice");
            Assert.Equal("1001", (string)invoice.Element(x + "inv_id"));
            // The decimal is written in invariant form, without trailing zeros.
            Assert.Equal("315.5", (string)invoice.Element(x + "inv_total_net_due"));
            Assert.Equal("N", (string)invoice.Element(x + "matter").Element(x + "matter_final_bill"));
            Assert.Equal("0.2", (string)doc.Root.Element(x + "tax").Element(x + "tax_rate_percent"));
            // inv_due_date was never set, so the element is absent rather than empty.
            Assert.Null(invoice.Element(x + "inv_due_date"));
        }
    }
}
