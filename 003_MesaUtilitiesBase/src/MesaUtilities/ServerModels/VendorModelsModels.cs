using System;
using System.Collections.Generic;

namespace MesaUtilities.VendorModels
{
    public class VendorBillPaymentUnallocated
    {
    }

    public class PaymentVendorBill
    {
    }
}
