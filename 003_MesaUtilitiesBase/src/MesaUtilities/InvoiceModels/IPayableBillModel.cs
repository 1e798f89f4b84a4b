using System;
using System.Collections.Generic;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// Every member is get-only, so consumers cannot assign these values through this interface.
    /// </summary>
    public interface IPayableBillModel
    {
        /// <summary>
        /// The list properties are get-only, but callers can still change the list contents.
        /// </summary>
        List<BillPaymentOption> BillPaymentOptions { get; }

        /// <summary>
        /// The InvoiceId the client related to
        /// </summary>
        Guid InvoiceId { get; }

        Guid LatestInvoiceId { get; }

        /// <summary>
        /// Determines whether to show the "Pay Online" button
        /// </summary>
        bool ShowPaymentButton { get; }

        PaymentProcessorSettings PaymentProcessor { get; }

        /// <summary>
        /// The amount to be passed to the payment processor widgets or personal page.
        /// </summary>
        decimal PaymentProcessorAmount { get; }

        string PaymentProcessorError { get; }
        string CurrentInvoiceViewName { get; }
        string Description { get; }

        /// <summary>
        /// Used to determine whether 'Expense' or 'Granular Expense' documents are shown.
        /// </summary>
        bool IsConsolidatedBill { get; }

        List<ExpenseDocument> ExpenseDocuments { get; }
    }
}
