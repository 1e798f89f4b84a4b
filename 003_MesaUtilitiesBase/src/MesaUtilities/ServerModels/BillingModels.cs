/*
 * Declares billing data shapes: invoices, payments and credits with their distributions and
 * allocations, payment tracking, trust transfers, commission summaries, e-bill settings and file
 * transfer records. The types hold values only. Totals such as an invoice balance or a commission
 * share are stored as given and not derived here, so the code that fills them keeps them
 * consistent. Invoice exposes a nested Variable enum mapping to item types, and EBillSetting
 * implements EntityFramework.IEntityObject.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class APCenterAtAGlanceModel
    {
    }

    public class APCenterFilter
    {
    }

    public class ApplyTrustModel
    {
    }

    public class AutoIncrementSettings
    {
    }

    public class BillGenerationSettings
    {
    }

    public class BillableEventModel
    {
    }

    public class BillableEventsRequest
    {
    }

    public class BillingCodeAndFriendsSettingsModel
    {
    }

    public class BillingGroupModel
    {
        public string GroupName { get; set; }
    }

    public class BillingNames
    {
    }

    public class BillingSettingsList
    {
    }

    public class BillingSplitModel
    {
    }

    public class BillingSystemSettings
    {
    }

    public class BurdenDetail
    {
    }

    public class BurdenDetailNamed
    {
        public decimal BurdenPercent { get; set; }
    }

    public class BurdenVersion
    {
    }

    /// <summary>
    /// WordSessionId is nullable, so a file record can exist without a session id.
    /// </summary>
    public class CBFileInfo
    {
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public Guid? WordSessionId { get; set; }
    }

    public class ClientPortalSettings
    {
    }

    public class ClientPortalSettingsView
    {
    }

    public class ClientPortalShareObjectModel
    {
    }

    public class ClientPortalUser
    {
    }

    public class ConsolidatedBillModel
    {
    }

    /// <summary>
    /// Implements EntityFramework.IEntityObject; id is lower-case as declared. Format is an
    /// EBillFormats value, and Settings is not initialized, so it is null until assigned.
    /// </summary>
    public class EBillSetting : EntityFramework.IEntityObject
    {
        public int id { get; set; }
        public EBillFormats Format { get; set; }
        public string Extension { get; set; }
        public List<EbillSettingsValue> Settings { get; set; }
    }

    public class EbillSystemSettings
    {
    }

    public class FeeArrangement
    {
    }

    public class GeneralPaymentObjectSettings
    {
    }

    public class ImportSettingsModel
    {
    }

    public class IncorrectPaymentDistributionsFilter
    {
    }

    /// <summary>
    /// TotalAmount, PaymentsAmount and Balance are three separate stored values. Nothing here ties
    /// them together, so TotalAmount 500 and PaymentsAmount 200 give a Balance of 300 only if the
    /// filling code sets it. MatterId is nullable, so an invoice may have no matter.
    /// </summary>
    public class Invoice
    {
        public Guid InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime IssueDate { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal PaymentsAmount { get; set; }
        public decimal Balance { get; set; }
        public bool IsPosted { get; set; }
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Item types of the invoice (object type 30) fields
        /// </summary>
        public enum Variable
        {
            /// <summary>
            /// TaxAmount takes the value of InvoiceFields.Tax, so casting it to int yields that
            /// item type number.
            /// </summary>
            TaxAmount = InvoiceFields.Tax
        }
    }

    public class InvoiceEntryAggregate
    {
    }

    public class Matter
    {
    }

    /// <summary>
    /// numberofUncompressedBytes is an int while BytesRead is a long, so only the latter can hold
    /// counts above int.MaxValue. FileContents_Bytes is a plain array, and nothing here checks its
    /// length against either count.
    /// </summary>
    public class MesaFile
    {
        public Guid MesaObjId { get; set; }
        public int numberofUncompressedBytes { get; set; }
        public byte[] FileContents_Bytes { get; set; }
        public long BytesRead { get; set; }
        public bool SaveOnServer { get; set; }
        public bool IsPrivate { get; set; }
    }

    public class NavBarSettingsModel
    {
    }

    public class PaymentBillingEntry
    {
    }

    /// <summary>
    /// A received payment or credit. Distributions and PaymentsUnallocated start as empty lists,
    /// but Invoices starts null. The convenience fee and its tax each have their own account id, so
    /// they can post to different accounts. TrustAccountId and TrustBankTransferId are nullable.
    /// </summary>
    public class PaymentCredit
    {
        public Guid Id { get; set; }
        public decimal Amount { get; set; }
        public int AccountId { get; set; }
        public string PaymentCreditType { get; set; }
        public PaymentTypeCategories PaymentCreditTypeCategory { get; set; }
        public decimal ConvenienceFee { get; set; }
        public int ConvenienceFeeAccountId { get; set; }
        public decimal ConvenienceFeeTax { get; set; }
        public int ConvenienceFeeTaxAccountId { get; set; }
        public decimal RefundedAmount { get; set; }
        public Guid DepositId { get; set; }
        public Guid? TrustBankTransferId { get; set; }
        public Guid ReversalId { get; set; }
        public Guid ReversalOf { get; set; }
        public List<PaymentCreditDistribution> Distributions { get; set; } = new List<PaymentCreditDistribution>();
        public List<PaymentUnallocated> PaymentsUnallocated { get; set; } = new List<PaymentUnallocated>();
        public DateTime DateReceived { get; set; }
        public Guid BillableObjectId { get; set; }
        public Guid ClientId { get; set; }
        public string Notes { get; set; }
        public string ReferenceNumber { get; set; }
        public int? TrustAccountId { get; set; }
        public DateTime? PayrixDateFunded { get; set; }
        public List<PaymentInvoice> Invoices { get; set; }
    }

    public class PaymentDistributionAllocation
    {
        public Guid Id { get; set; }
        public Guid PaymentDistributionId { get; set; }
        public decimal Amount { get; set; }
    }

    public class PaymentHistoryByInvoice
    {
    }

    /// <summary>
    /// The invoice fields a payment carries: its id, issue date, balance and posted flag.
    /// </summary>
    public class PaymentInvoice
    {
        public Guid Id { get; set; }
        public DateTime IssueDate { get; set; }
        public decimal AmountBalance { get; set; }
        public bool IsPosted { get; set; }
    }

    public class PaymentSettings
    {
    }

    /// <summary>
    /// TransactionId and RelatedTransactionId are strings, unlike the Guid BillableId and
    /// InvoiceId. DateFunded is non-nullable while TransactionAmount is nullable, so a record can
    /// lack an amount but always has a date, which is the DateTime default if never set.
    /// </summary>
    public class PaymentTransactionTrackingModel
    {
        public string Processor { get; set; }
        public string TransactionId { get; set; }
        public string RelatedTransactionId { get; set; }
        public DateTime DateFunded { get; set; }
        public string ToAccountType { get; set; }
        public string TransactionStatus { get; set; }
        public string PaymentType { get; set; }
        public Guid BillableId { get; set; }
        public Guid InvoiceId { get; set; }
        public decimal? TransactionAmount { get; set; }
    }

    public class PaymentTypes
    {
    }

    public class PaymentTypesFilter
    {
    }

    public class PortalEmailVerification
    {
    }

    public class PrebillApprovalInvoiceInfo
    {
    }

    public class PrebillApprovalLicense
    {
    }

    public class PrebillSnapshotHistory
    {
    }

    public class PrepaidBalance
    {
    }

    /// <summary>
    /// One user's line in a revenue and commissions summary. Production and the sole and shared
    /// origination amounts each have a matching share field. TotalShare is a stored value and is
    /// not computed here from the other shares.
    /// </summary>
    public class RevenueAndCommissionsSummaryLine
    {
        public string UserName { get; set; }
        public bool IsBillingPartner { get; set; }
        public decimal TotalProduction { get; set; }
        public decimal ProductionShare { get; set; }
        public decimal SoleOrigination { get; set; }
        public decimal SharedOrigination { get; set; }
        public decimal SoleOriginationShare { get; set; }
        public decimal SharedOriginationShare { get; set; }
        public decimal TotalShare { get; set; }
    }

    public class SettingsModel
    {
    }

    public class SplitBillSettings
    {
    }

    public class TimeSheetEntryLine
    {
    }

    public class TimeSheetFilter
    {
    }

    public class TimeSheetMonthData
    {
    }

    public class TorlaroLicense
    {
    }

    public class TriggerInfoForMatter
    {
    }

    /// <summary>
    /// Holds four separate int account ids, an Operation string, the amount and date, and
    /// TransactionIds, which is null until assigned.
    /// </summary>
    public class TrustBankTransferSaveModel
    {
        public int AccountId { get; set; }
        public int TrustBankAccountId { get; set; }
        public int LiabilityAccountId { get; set; }
        public int OperatingAccountId { get; set; }
        public string Operation { get; set; }
        public decimal Amount { get; set; }
        public DateTime TransferDate { get; set; }
        public List<Guid> TransactionIds { get; set; }
        public string ReferenceNumber { get; set; }
        public string PaymentType { get; set; }
        public string PlaidTransactionId { get; set; }
        public bool ToBePrinted { get; set; }
        public string CheckMemo { get; set; }
        public Guid ReversalOf { get; set; }
    }

    public class TrustReplenishment
    {
    }

    public class TrustTransactionFilter
    {
    }

    public class UserOrGroupWithRate
    {
    }

    public class VariableInterestRates
    {
    }

    public class VatTaxSettingsModel
    {
    }
}
