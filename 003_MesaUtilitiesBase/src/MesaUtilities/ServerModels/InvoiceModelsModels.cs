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
    }

    public class TimeExpenseAdditionalInfo
    {
    }
}
