/*
 * Models unposted trust funds and a display wrapper. UnpostedFundView copies an UnpostedFund field
 * by field and adds display state, and it hides raw Date, Amount and FundIndex from
 * JavaScriptSerializer output in favor of formatted strings.
 */
using System;
using System.Web.Script.Serialization;

namespace MesaUtilities
{
    public class UnpostedFund
    {
        public Guid Id { get; set; }
        public virtual DateTime Date { get; set; }
        public int ObjectType { get; set; }
        public string Type { get; set; }
        public virtual decimal Amount { get; set; }

        public Guid LinkedPaymentId { get; set; }
        public Guid LinkedRefundId { get; set; }
        public bool IsRetainerAccount { get; set; }
    }

    public class UnpostedFundView : UnpostedFund
    {
        /// <summary>
        /// Copies each base field, starts the view visible with GroupIndex -1, and fixes FundIndex,
        /// which only this constructor can set.
        /// </summary>
        public UnpostedFundView(UnpostedFund fund, int fundIndex)
        {
            this.Id = fund.Id;
            this.Date = fund.Date;
            this.ObjectType = fund.ObjectType;
            this.Type = fund.Type;
            this.Amount = fund.Amount;

            this.LinkedPaymentId = fund.LinkedPaymentId;
            this.LinkedRefundId = fund.LinkedRefundId;
            this.IsRetainerAccount = fund.IsRetainerAccount;

            this.IsHidden = false;
            this.GroupIndex = -1;

            this.FundIndex = fundIndex;
        }

        public bool IsHidden { get; set; }
        public int GroupIndex { get; set; }

        [ScriptIgnore]
        public int FundIndex { get; private set; }

        /// <summary>
        /// Date and Amount are overridden only to add ScriptIgnore; DateString and AmountString
        /// carry them in serialized output, formatted with the current culture.
        /// </summary>
        [ScriptIgnore]
        public override DateTime Date { get; set; }

        [ScriptIgnore]
        public override decimal Amount { get; set; }

        public string DateString
        {
            get
            {
                return Date.ToShortDateString();
            }
        }

        public string AmountString
        {
            get
            {
                return String.Format("{0:C}", Amount);
            }
        }
    }
}
