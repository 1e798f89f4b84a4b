/*
 * Holds the data of one time or expense entry as a plain property bag, beside three types that
 * have no members (InterestHistoryData, PostInvoiceModel, TimeExpenseAdditionalInfo). Nothing here
 * validates or computes: every TimeExpense property is an auto-property. Until they are assigned,
 * Guid properties read as Guid.Empty, numbers as zero, flags as false and references as null, and
 * callers decide what those defaults mean.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities.InvoiceModels
{
    public class InterestHistoryData
    {
    }

    public class PostInvoiceModel
    {
    }

    public class TimeExpense
    {
        public Guid ID { get; set; }
        public int TimeExpenseType { get; set; }
        /// <summary>
        /// The entry date is kept as text, and nothing here parses or checks its format, so readers
        /// must convert it themselves.
        /// </summary>
        public string EntryDate { get; set; }
        public Guid User { get; set; }
        public Guid LinkedObject { get; set; }
        public Guid Invoice { get; set; }
        public Guid VendorBillGuid { get; set; }
        public Guid VendorId { get; set; }
        public bool IsVendorExpense { get; set; }
        public bool IsSplitBillingEntry { get; set; }
        public int AccountId { get; set; }
        public int CreditCardAccountId { get; set; }
        public string Payee { get; set; }
        /// <summary>
        /// SelectedProduct, SelectedSecondaryProduct and SelectedLocationProduct are references
        /// that stay null until assigned, so check them before use.
        /// </summary>
        public ProductModel SelectedProduct { get; set; }
        public ProductModel SelectedSecondaryProduct { get; set; }
        public LocationCodeModel SelectedLocationProduct { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        public bool NonBillable { get; set; }
        public bool HideFromInvoice { get; set; }
        public bool Taxable { get; set; }
        public NameGuidType Document { get; set; }
        public bool SendWithBill { get; set; }
        public decimal Rate { get; set; }
        public decimal ActualRate { get; set; }
        public bool IsFlatRate { get; set; }
        public decimal Quantity { get; set; }
        public decimal CreditQuantity { get; set; }
        public decimal RawQuantity { get; set; }
        public decimal ActualQuantity { get; set; }
        public bool ActualQuantityChanged { get; set; }
        public string StaffCategory { get; set; }
        public Guid Client { get; set; }
        public Guid Company { get; set; }
        public Guid BillableEventLinkedObject { get; set; }
        public bool StartTimer { get; set; }
        public BillingRateTypes RateType { get; set; }
        public Guid SourceRateTableId { get; set; }
        public string PlaidTransactionId { get; set; }
        public bool HasTimekeeperChanged { get; set; }
    }

    public class TimeExpenseAdditionalInfo
    {
    }
}
