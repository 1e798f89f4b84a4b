/*
 * Declares the accounting data shapes passed around the program: ledger transactions, products and
 * tax items, vendor bills with their payments and refunds, and budget containers. The types hold
 * values only and compute nothing, so every rule about what a field holds is kept by the code that
 * fills and reads them. Some nest one another, such as a vendor bill payment holding distribution
 * and unallocated lists, and VendorBillPayment exposes a nested Variable enum that maps its
 * properties to numeric item types.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class AccountModelLite
    {
    }

    /// <summary>
    /// Active is 0, so a default AccountStatusFilter value, such as an unset field or
    /// default(AccountStatusFilter), is Active.
    /// </summary>
    public enum AccountStatusFilter
    {
        Active = 0
    }

    public class AccountSubtypeModel
    {
    }

    public class AccountSummaryInfo
    {
    }

    /// <summary>
    /// One ledger line. The amount sits in CreditAmount or DebitAmount, both nullable, so a total
    /// over these lines has to treat null as no amount. The nullable ids (matter, invoice, contact,
    /// check, payment, bank and liability account) may each be absent, while TrustAccountId,
    /// PostedInvoice and DepositId are non-nullable and always hold some value.
    /// </summary>
    public class AccountTransaction
    {
        public Guid TransactionId { get; set; }
        public DateTime PostedDate { get; set; }
        public decimal? CreditAmount { get; set; }
        public decimal? DebitAmount { get; set; }
        public string MethodType { get; set; }
        public string TransactionType { get; set; }
        public string Description { get; set; }
        public string PayTo { get; set; }
        public Guid? MatterId { get; set; }
        public string MatterName { get; set; }
        public Guid? InvoiceId { get; set; }
        public string InvoiceName { get; set; }
        public Guid? ContactId { get; set; }
        public string ContactName { get; set; }
        public Guid? TrustCheckGuid { get; set; }
        public string TrustCheckName { get; set; }
        public bool TrustCheckToBePrinted { get; set; }
        public Guid? PaymentId { get; set; }
        public Guid? RelatedTransactionId { get; set; }
        public string RelatedTransactionName { get; set; }
        public bool Voided { get; set; }
        public Guid? ReversalOf { get; set; }
        public int TrustAccountId { get; set; }
        public string TrustAccountName { get; set; }
        public bool IsRetainerTrustAccount { get; set; }
        public Guid PostedInvoice { get; set; }
        public Guid DepositId { get; set; }
        public int? BankAccountId { get; set; }
        public string BankAccountName { get; set; }
        public int? LiabilityAccountId { get; set; }
        public string LiabilityAccountName { get; set; }
        public string PlaidTransactionId { get; set; }
        public DateTime? PayrixDateFunded { get; set; }
    }

    public class AccountTypeModel
    {
        public int AccountTypeId { get; set; }
    }

    public class AccountingHomeFilter
    {
    }

    public class AccountingHomeModel
    {
    }

    public class AccountsPayableResult
    {
    }

    public class AccountsReceivableResult
    {
    }

    public class CheckInformation
    {
    }

    public class ExpensesResult
    {
    }

    /// <summary>
    /// Both lists start empty rather than null, so callers can add headers and sections right after
    /// construction; assigning null through the setters removes that guarantee.
    /// </summary>
    public class GLBudget
    {
        public List<GLActualVsBudgetHeader> GLActualVsBudgetHeaders { get; set; } = new List<GLActualVsBudgetHeader>();
        public List<GLBudgetSection> GLBudgetSections { get; set; } = new List<GLBudgetSection>();
    }

    public class GLBudgetHeader
    {
    }

    public class LocationCodeModel
    {
        public Guid LocationId { get; set; }
    }

    public class MemorizedModel
    {
    }

    public class NetIncomeFilter
    {
    }

    public class NetIncomeResult
    {
    }

    public class PaymentHistoryByVendorBill
    {
    }

    /// <summary>
    /// A product that can be sold or billed. ProductType is a plain int, while ExpenseType and
    /// Category are nullable ints, so only the last two can be left unset.
    /// </summary>
    public class ProductModel
    {
        public Guid ObjectId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ProductType { get; set; }
        public int? ExpenseType { get; set; }
        public int? Category { get; set; }
        public decimal Price { get; set; }
        public bool IsTaxable { get; set; }
        public string LEDESCode { get; set; }
        public CBKeyValuePair IncomeAccount { get; set; }
        public CBKeyValuePair ExpenseAccount { get; set; }
    }

    /// <summary>
    /// The type is recursive: each entry in TaxGroupMembers is itself a TaxItemModel and may carry
    /// its own members. The list is not initialized and is null until assigned.
    /// </summary>
    public class TaxItemModel
    {
        public Guid ObjectId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal Rate { get; set; }
        public int Type { get; set; }
        public int TaxAccount { get; set; }
        public Guid TaxAgency { get; set; }
        public string TaxJurisdiction { get; set; }
        public List<TaxItemModel> TaxGroupMembers { get; set; }
    }

    public class VendorBillModel
    {
        public string BillNumber { get; set; }
        /// <summary>
        /// IssueDate is a string here, not a DateTime as on the payment types, so this class
        /// neither parses nor validates it.
        /// </summary>
        public string IssueDate { get; set; }
        public Guid VendorId { get; set; }
        public string VendorName { get; set; }
        public Guid TaxItem { get; set; }
        public List<BasicField> AdditionalFields { get; set; }
        public InvoiceModels.LineItemConfig LineItemConfig { get; set; }
        /// <summary>
        /// AdditionalFields and LineItems are not initialized, so they are null until set.
        /// TotalLineItemCount is a separate stored count and is not derived from LineItems.Count.
        /// </summary>
        public List<InvoiceModels.LineItemModel> LineItems { get; set; }
        public int TotalLineItemCount { get; set; }
        public CbGridSettings VendorBillGridSettings { get; set; }
    }

    /// <summary>
    /// A payment or credit against vendor bills. Distributions and VendorBillPaymentsUnallocated
    /// start as empty lists, while PaymentsUnallocatedDeletedIds and ToBeDeleted start null, so
    /// code reading the last two must check for null before iterating.
    /// </summary>
    public class VendorBillPayment
    {
        public Guid Id { get; set; }
        public Guid VendorId { get; set; }
        public int AccountId { get; set; }
        public DateTime DateReceived { get; set; }
        public decimal Amount { get; set; }
        public decimal TotalPrepaidAmount { get; set; }
        public string VendorBillPaymentType { get; set; }
        public string ReferenceNumber { get; set; }
        public string Notes { get; set; }
        public Guid CheckId { get; set; }
        public bool HasBankAccount { get; set; }
        public bool ToBePrinted { get; set; }
        public bool IsCredit { get; set; }
        public bool IsCashBasis { get; set; }
        public Guid ReversalId { get; set; }
        public Guid ReversalOf { get; set; }
        public string PlaidTransactionId { get; set; }
        public List<VendorModels.VendorBillPaymentDistribution> Distributions { get; set; } = new List<VendorModels.VendorBillPaymentDistribution>();
        public List<VendorModels.VendorBillPaymentUnallocated> VendorBillPaymentsUnallocated { get; set; } = new List<VendorModels.VendorBillPaymentUnallocated>();
        public List<int> PaymentsUnallocatedDeletedIds { get; set; }
        public List<Guid> ToBeDeleted { get; set; }

        /// <summary>
        /// Item types of the vendor bill payment (object type 57) and vendor bill credit (74) fields
        /// </summary>
        public enum Variable
        {
            /// <summary>
            /// The payment members use values in the 5700s and VendorBillCreditType uses 7403, in
            /// line with the object types 57 and 74 named above. Casting a member to int gives its
            /// item type number, so (int)Variable.Amount is 5701.
            /// </summary>
            Amount = 5701,
            DateReceived = 5702,
            VendorBillPaymentType = 5703,
            ReferenceNumber = 5704,
            AccountId = 5705,
            ReversalId = 5706,
            ReversalOf = 5707,
            VendorId = 5708,
            /// <summary>
            /// CheckId jumps to 5761 instead of following 5708, so the numbers are not a contiguous
            /// range and cannot be walked by counting up.
            /// </summary>
            CheckId = 5761,
            /// <summary>
            /// Notes and ToBePrinted reuse constants from GenericFields and RefundFields instead of
            /// numbers of their own, so they resolve to whatever item types those members define.
            /// </summary>
            Notes = GenericFields.Description,
            ToBePrinted = RefundFields.ToBePrinted,
            VendorBillCreditType = 7403
        }
    }

    /// <summary>
    /// A refund from a vendor. Distributions and Payments start as empty lists, while ToBeDeleted
    /// starts null.
    /// </summary>
    public class VendorBillRefund
    {
        public Guid RefundId { get; set; }
        public Guid VendorId { get; set; }
        public DateTime RefundDate { get; set; }
        public decimal RefundAmount { get; set; }
        public int AccountId { get; set; }
        public string RefundType { get; set; }
        public string ReferenceNumber { get; set; }
        public string Notes { get; set; }
        public Guid CheckId { get; set; }
        public bool ToBePrinted { get; set; }
        public List<RefundDistribution> Distributions { get; set; } = new List<RefundDistribution>();
        public List<RefundPayment> Payments { get; set; } = new List<RefundPayment>();
        public List<Guid> ToBeDeleted { get; set; }
    }

    public class VendorViewModel
    {
    }
}
