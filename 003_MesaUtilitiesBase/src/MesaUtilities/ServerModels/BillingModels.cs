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

    public class Invoice
    {
    }

    public class InvoiceEntryAggregate
    {
    }

    public class Matter
    {
    }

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

    public class PaymentCredit
    {
    }

    public class PaymentDistributionAllocation
    {
    }

    public class PaymentHistoryByInvoice
    {
    }

    public class PaymentInvoice
    {
    }

    public class PaymentSettings
    {
    }

    public class PaymentTransactionTrackingModel
    {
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

    public class TrustBankTransferSaveModel
    {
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
