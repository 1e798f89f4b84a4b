/*
 * Carries a billing rate for one product, user and billable on a date held as a string, along with
 * the rate table it came from and a rate type. Both constructors leave the rate at zero and the
 * source table at Guid.Empty, and neither sets RateType.
 */
using System;

namespace MesaUtilities.InvoiceModels {
    public class BillingRateModel {

        public Guid UserId { get; set; }
        public Guid BillableId { get; set; }
        public Guid ProductId { get; set; }

        public BillingRateTypes RateType { get; set; }
        public decimal BillingRate { get; set; }

        public Guid SourceRateTableId { get; set; }

        public string Date { get; set; }

        public BillingRateModel() {
            UserId = Guid.Empty;
            BillableId = Guid.Empty;
            ProductId = Guid.Empty;
            Date = string.Empty;
            BillingRate = decimal.Zero;
            SourceRateTableId = Guid.Empty;
        }

        public BillingRateModel( Guid productId, Guid userId, Guid billableId, string date ) {
            ProductId = productId;
            UserId = userId;
            BillableId = billableId;
            Date = date;
            BillingRate = decimal.Zero;
            SourceRateTableId = Guid.Empty;
        }

        public void SetBillingRateType( string rateSource ) {

            BillingRateTypes rateTypeOut;
            // A null or empty string, or a false result from the lookup, leaves RateType
            // unchanged. Right after construction, that is the enum's zero value.
            if( !string.IsNullOrEmpty( rateSource ) && NorleNiaBase.GetEnumValueByDescription<BillingRateTypes>( rateSource, out rateTypeOut ) ) {
                RateType = rateTypeOut;
            }
        }
    }
}
