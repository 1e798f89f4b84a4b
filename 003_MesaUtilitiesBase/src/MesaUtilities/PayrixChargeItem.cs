/*
 * Models one line item of a Payrix transaction, with each property mapped to its lowercase JSON
 * key through Newtonsoft attributes.
 */
using Newtonsoft.Json;

namespace MesaUtilities
{
    /// <summary>
    /// A line item of a Payrix transaction: price and total in cents
    /// </summary>
    public class PayrixChargeItem
    {
        [JsonProperty("item")]
        public string Item { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("quantity")]
        public int Quantity { get; set; }
        /// <summary>
        /// Price and Total are ints, so they cannot hold a fraction of a cent, while Discount is a
        /// decimal.
        /// </summary>
        [JsonProperty("price")]
        public int Price { get; set; }
        [JsonProperty("um")]
        public string UnitOfMeasure { get; set; }
        [JsonProperty("commodityCode")]
        public string CommodityCode { get; set; }
        [JsonProperty("total")]
        public int Total { get; set; }
        [JsonProperty("discount")]
        public decimal Discount { get; set; }
        [JsonProperty("productCode")]
        public string ProductCode { get; set; }

        /// <summary>
        /// Each argument is copied unchanged, and Total is not derived from Quantity and Price. A
        /// caller that wants Total to equal Quantity × Price computes it before the call, for
        /// example 2 × 1500 = 3000.
        /// </summary>
        public PayrixChargeItem(string item, string description, int quantity, int price, string unitOfMeasure, string commodityCode, int total, decimal discount, string productCode)
        {
            Item = item;
            Description = description;
            Quantity = quantity;
            Price = price;
            UnitOfMeasure = unitOfMeasure;
            CommodityCode = commodityCode;
            Total = total;
            Discount = discount;
            ProductCode = productCode;
        }
    }
}
