/*
 * Tests that reversing a saved payment undoes it on the bill and writes a mirrored reversal
 * payment, with the two linked both ways.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CBServer;
using MesaUtilities;
using Xunit;

namespace Tests.Domain.Billing
{
    public partial class BillingHelperTests
    {
        [Fact]
        public void ReversedPayment_PutsWhatItAppliedBackOnTheBill_AndReversesItsUnallocatedPart()
        {
            lock (_store.SyncRoot)
            {
                // The payment type's definition is added only if it is not already present.
                if (!_store.ObjectTypes.ContainsKey(48)) _store.ObjectTypes[48] = new ObjectTypeDefinition { ObjectType = 48, Name = "Payment" };
            }
            var matter = Put(1001, "Reversal matter", new Dictionary<int, string>());
            var bill = Put(30, "INV-40", new Dictionary<int, string> { { 3002, "2024-05-01" }, { 1000151, matter.ToString() }, { 3052, "0" }, { 3053, "400" }, { 3054, "400" } });
            var helper = NewHelper();
            var client = _fixture.LoggedInClient();
            var payment = new PaymentCredit { Amount = 500m, PaymentCreditType = "Check", BillableObjectId = matter, DateReceived = new DateTime(2024, 5, 10) };
            payment.Distributions.Add(new PaymentCreditDistribution { InvoiceId = bill, Amount = 300m });
            // The 500 is split: 300 applied to the bill and 200 left unallocated.
            payment.PaymentsUnallocated.Add(new PaymentUnallocated { Amount = 200m });
            string error = "";
            var paymentId = helper.SavePaymentCredit(payment, ref error);

            var reversalId = helper.MakeReversePayment(client.GetPayment(paymentId), 0, false);

            // After the reversal the bill reads its starting 400 in 3053 and 0 in 3052.
            Assert.Equal(400m, _store.Amount(_store.GetObject(bill), 3053));
            Assert.Equal(0m, _store.Amount(_store.GetObject(bill), 3052));
            PaymentCredit original = client.GetPayment(paymentId), reversal = client.GetPayment(reversalId);
            Assert.Equal(reversalId, original.ReversalId);
            Assert.Equal(paymentId, reversal.ReversalOf);
            Assert.Equal(-500m, reversal.Amount);
            var undone = Assert.Single(reversal.Distributions);
            // Each part is mirrored, -300 back from the bill and -200 unallocated, summing to the
            // -500 total.
            Assert.Equal((bill, -300m), (undone.InvoiceId, undone.Amount));
            Assert.Equal(-200m, Assert.Single(reversal.PaymentsUnallocated).Balance);
            // The original still shows its 300 as a manual allocation.
            Assert.Equal(300m, Assert.Single(Assert.Single(original.Distributions, d => d.IsManuallyAllocated).Allocations).Amount);
        }
    }
}
