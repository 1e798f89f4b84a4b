/*
 * Models a fee receipt split by originator group: each FeeReceiptGroupSection pairs an
 * OriginatorGroup with FeeReceiptPaymentAllocationLine items, sums their amounts on demand, and
 * can merge lines that share a timekeeper. A line's percentage depends on its own groupTotal,
 * which is set separately from its amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MesaUtilities
{

    [DataContract]
    public class OriginatorGroup
    {

        /// <summary>
        /// Sets only the id and the name set; originatorsDisplayString stays null until assigned.
        /// </summary>
        public OriginatorGroup(Guid Id, HashSet<string> orgNames)
        {
            this.groupId = Id;
            this.originatorsNames = orgNames;
        }
        [DataMember] public Guid groupId { get; set; }
        [DataMember] public HashSet<string> originatorsNames { get; set; }

        [DataMember]
        public string originatorsDisplayString { get; set; }
    }


    public class FeeReceiptGroupSection
    {
        public List<FeeReceiptPaymentAllocationLine> allocationLines { get; set; }
        public OriginatorGroup originatorGroup { get; set; }

        /// <summary>
        /// Recomputed on every read from the current lines, e.g. amounts 100 and 25 give 125; a
        /// null list gives 0.
        /// </summary>
        public decimal total
        {
            get
            {
                decimal val = new decimal();
                if (allocationLines != null)
                {
                    val = allocationLines.Sum(a => a.amount);
                }

                return val;
            }
        }

        public decimal percentOfTotalFees { get; set; }

        /// <summary>
        /// Replaces allocationLines with one line per distinct timeKeeper, summing amounts and
        /// keeping the first line's grpId: (A,100),(B,50),(A,25) becomes (A,125),(B,50), in order
        /// of first appearance. Expects allocationLines to be set, and the new lines start with
        /// groupTotal 0, so their percentOfOriginatingFee is empty until groupTotal is assigned
        /// again.
        /// </summary>
        public void groupAllocationLines()
        {
            this.allocationLines = allocationLines.GroupBy(l => l.timeKeeper)
                                                  .Select(cl => new FeeReceiptPaymentAllocationLine (cl.Key, cl.Sum(c => c.amount), cl.First().grpId))
                                                  .ToList();
        }
        
    }

    [DataContract]
    public class FeeReceiptPaymentAllocationLine
    {
        public FeeReceiptPaymentAllocationLine(string timeKeeper,decimal amount,Guid grpId)
        {
            this.timeKeeper = timeKeeper;
            this.amount = amount;
            this.grpId = grpId;
        }
        [DataMember] public string timeKeeper { get; set; }
        [DataMember] public decimal amount { get; set; }
        [DataMember] public Guid grpId { get; set; }
        /// <summary>
        /// Has no DataMember, so data-contract serialization leaves it out. It returns amount
        /// divided by groupTotal as a percent, e.g. 250 of 1000 gives "25.00%", and an empty string
        /// when groupTotal is 0 or negative.
        /// </summary>
        public string percentOfOriginatingFee
        {
            get
            {
                string pct = string.Empty;
                if (groupTotal > 0m)
                {
                    pct =( this.amount / this.groupTotal).ToString("0.00%");
                }
                return pct;
            }
        }
        [DataMember]
        public decimal groupTotal { get; set; }
    }

    
}
