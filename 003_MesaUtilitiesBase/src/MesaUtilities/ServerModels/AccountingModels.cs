using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class AccountModelLite
    {
    }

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

    public class AccountTransaction
    {
    }

    public class AccountTypeModel
    {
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

    public class ProductModel
    {
    }

    public class TaxItemModel
    {
        public string Name { get; set; }
        public decimal Rate { get; set; }
        public int Type { get; set; }
        public string TaxJurisdiction { get; set; }
    }

    public class VendorBillModel
    {
    }

    public class VendorBillPayment
    {
    }

    public class VendorBillRefund
    {
    }

    public class VendorViewModel
    {
    }
}
