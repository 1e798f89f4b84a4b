/*
 * Holds one row of a budget-versus-actual report for an account that can have nested child
 * accounts, with per-period values and whole-account totals. TotalParentChildAmount walks the
 * child tree one level at a time and passes a single shared totals list into GetChildAmount for
 * each level. The first call creates one total per entry of this row's GLActualVsBudgetValues,
 * adding this row's values and its direct children's values at the same index. It then appends a
 * grand total built from the account totals. Later calls add deeper descendants into the same
 * per-index totals and into that last grand-total entry. Each period's BudgetInterval decides
 * whether its monthly, quarterly or yearly strings are read, and every string goes through
 * NorleNiaBase.ParseDecimal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MesaUtilities
{
    /// <summary>
    /// One report row; ChildLines nests rows of the same type, so one account's subtree can go many
    /// levels deep.
    /// </summary>
    [DataContract]
    public class BudgetWithSubAccountsLineItem
    {
        [DataMember]
        public int AccountId { get; set; }
        [DataMember]
        public string AccountName { get; set; }
        [DataMember]
        public int ParentAccountId { get; set; }
        [DataMember]
        public string ParentAccountName { get; set; }
        [DataMember]
        public bool IsParent { get; set; }
        [DataMember]
        public bool IsRowEmpty { get; set; }
        [DataMember]
        public bool IsRowBudgetEmpty { get; set; }
        [DataMember]
        public List<BudgetWithSubAccountsLineItem> ChildLines { get; set; }
        [DataMember]
        public int AccountSubtypeId { get; set; }
        [DataMember]
        public string AccountSubtypeName { get; set; }
        [DataMember]
        public bool IsIncome { get; set; }
        [DataMember]
        public string TotalsName { get; set; }
        [DataMember]
        public List<GLBudgetDetails> GLBudgetDetails { get; set; }
        [DataMember]
        public List<GLActualVsBudgetValues> GLActualVsBudgetValues { get; set; }
        [DataMember]
        public List<GLBudgetParentChildTotals> GLBudgetParentChildTotals { get; set; }
        [DataMember]
        public List<GLBudgetPrefillData> GLBudgetPrefillData { get; set; }
        [DataMember]
        public List<GLActualVsBudgetTotals> GLActualVsBudgetTotals { get; set; }
        [DataMember]
        public List<GLActualVsBudgetTotals> GLActualVsBudgetAccountTotals { get; set; }
        [DataMember]
        public string PreFillAmount { get; set; }
        [DataMember]
        public decimal AccountAmount { get; set; }
        /// <summary>
        /// Gives AccountAmount only while GLActualVsBudgetValues is non-null and 0 otherwise; the
        /// constructor sets that list, so the 0 appears only once it has been set to null.
        /// </summary>
        public decimal Amount
        {
            get
            {
                if(GLActualVsBudgetValues != null)
                {
                    return AccountAmount;
                }
                return 0;
            }
        }
        public string AmountString
        {
            get
            {
                return Amount.ToString("C");
            }
        }
        [DataMember]
        public bool IsUncategorized { get; set; }

        /// <summary>
        /// Builds a new totals list on each read; nothing is cached in GLBudgetParentChildTotals.
        /// </summary>
        public List<GLBudgetParentChildTotals> TotalParentChildAmount
        {
            get
            {
                decimal totalAmount = 0;
                int level = 0;
                List<BudgetWithSubAccountsLineItem> nextLevelChildren = null;
                List<GLBudgetParentChildTotals> totals = new List<GLBudgetParentChildTotals>();
                decimal childAmount = 0;
                // The first call creates the per-period entries and the trailing grand total; the
                // later calls find those entries by index and add to them.
                GetChildAmount(ChildLines, out nextLevelChildren, out childAmount, totals);
                totalAmount += childAmount;
                // Handles one level of descendants per pass and stops at 20 passes, so descendants
                // up to 21 levels below this row are included and any deeper ones are left out.
                while (nextLevelChildren != null && nextLevelChildren.Count() > 0 && level < 20)
                {
                    level++;
                    List<BudgetWithSubAccountsLineItem> cls = new List<BudgetWithSubAccountsLineItem>(nextLevelChildren);
                    GetChildAmount(cls, out nextLevelChildren, out childAmount, totals, false);
                    totalAmount += childAmount;
                }
                return totals;
            }
        }
        /// <summary>
        /// Adds the values of one level of rows into totals and hands back the next level down
        /// through nextLevelChildren, which is null when no row at this level has children.
        /// </summary>
        public void GetChildAmount(List<BudgetWithSubAccountsLineItem> childLines, out List<BudgetWithSubAccountsLineItem> nextLevelChildren, out decimal childAmount, List<GLBudgetParentChildTotals> totals, bool isFirst = true)
        {
            nextLevelChildren = null;
            childAmount = 0;
            int i = 0;
            int accountId = 0;
            int childAccountId = 0;
            List<int> addedIds = new List<int>();
            GLBudgetParentChildTotals grandTotal = new GLBudgetParentChildTotals();
            List<GLActualVsBudgetTotals> grandAccountTotals = new List<GLActualVsBudgetTotals>();
            Interval intvl = Interval.Monthly;
            // A null or empty level adds nothing and leaves nextLevelChildren null, which ends the
            // loop in TotalParentChildAmount.
            if (childLines != null && childLines.Count > 0)
            {
                // Collects the children of every row at this level into one flat list, losing
                // which parent each one came from, because later levels only add into the
                // per-period totals.
                if (childLines.Where(x => x.ChildLines != null && x.ChildLines.Count() > 0).Any())
                {
                    nextLevelChildren = new List<BudgetWithSubAccountsLineItem>();
                    foreach (var bl in childLines.Where(x => x.ChildLines != null && x.ChildLines.Count() > 0))
                    {
                        nextLevelChildren.AddRange(bl.ChildLines);
                    }
                }
                // Periods are matched by position: index i of this row's GLActualVsBudgetValues is
                // paired with index i of each child's list and with totals[i].
                if (GLActualVsBudgetValues != null)
                {
                    foreach (var av in GLActualVsBudgetValues)
                    {
                        GLBudgetParentChildTotals total = null;
                        // On the first call each period gets a new total; on later calls the
                        // existing entry at i is updated in place, and the entry after the
                        // per-period ones is taken as the grand total.
                        if (isFirst || totals.Count() < i)
                        {
                            total = new GLBudgetParentChildTotals();
                        }
                        else
                        {
                            total = totals[i];
                            if (totals.Count() > GLActualVsBudgetValues.Count()) grandTotal = totals.Last();
                        }
                        intvl = av.BudgetInterval;
                        accountId = av.AccountId;
                        // Only the first call adds this row's own values; deeper calls add
                        // descendants only, so this row is counted once.
                        if (isFirst)
                        {
                            if (intvl == Interval.Monthly)
                            {
                                total.ActualTotal += NorleNiaBase.ParseDecimal(av.MonthlyActual, 0);
                                total.BudgetTotal += NorleNiaBase.ParseDecimal(av.MonthlyBudget, 0);
                                total.OverBudgetTotal += NorleNiaBase.ParseDecimal(av.MonthlyOverBudget, 0);
                            }
                            else if (intvl == Interval.Quaterly)
                            {
                                total.ActualTotal += NorleNiaBase.ParseDecimal(av.QuarterlyActual, 0);
                                total.BudgetTotal += NorleNiaBase.ParseDecimal(av.QuarterlyBudget, 0);
                                total.OverBudgetTotal += NorleNiaBase.ParseDecimal(av.QuarterlyOverbud, 0);
                            }
                            else if (intvl == Interval.Yearly)
                            {
                                total.ActualTotal += NorleNiaBase.ParseDecimal(av.YearlyActual, 0);
                                total.BudgetTotal += NorleNiaBase.ParseDecimal(av.YearlyBudget, 0);
                                total.OverBudgetTotal += NorleNiaBase.ParseDecimal(av.YearlyOverbud, 0);
                            }
                        }
                        // Example with a monthly period: this row has actual "100" and budget
                        // "200" and one child has "50" and "100", so the total becomes actual 150
                        // and budget 300, and PerOfBudgetTotal below is 50.
                        foreach (var cl in childLines)
                        {
                            List<GLActualVsBudgetTotals> cats;
                            // Every child row that has values must have at least as many entries
                            // as this row, or cl.GLActualVsBudgetValues[i] throws; children with
                            // no values add nothing to the per-period total.
                            if (cl.GLActualVsBudgetValues.Count() > 0)
                            {
                                // The interval comes from this row's period, not the child's, so a
                                // child's values are read under the parent's interval.
                                var cv = cl.GLActualVsBudgetValues[i];
                                childAccountId = cv.AccountId;
                                intvl = av.BudgetInterval;
                                if (intvl == Interval.Monthly)
                                {
                                    total.ActualTotal += NorleNiaBase.ParseDecimal(cv.MonthlyActual, 0);
                                    total.BudgetTotal += NorleNiaBase.ParseDecimal(cv.MonthlyBudget, 0);
                                    total.OverBudgetTotal += NorleNiaBase.ParseDecimal(cv.MonthlyOverBudget, 0);
                                }
                                else if (intvl == Interval.Quaterly)
                                {
                                    total.ActualTotal += NorleNiaBase.ParseDecimal(cv.QuarterlyActual, 0);
                                    total.BudgetTotal += NorleNiaBase.ParseDecimal(cv.QuarterlyBudget, 0);
                                    total.OverBudgetTotal += NorleNiaBase.ParseDecimal(cv.QuarterlyOverbud, 0);
                                }
                                else if (intvl == Interval.Yearly)
                                {
                                    total.ActualTotal += NorleNiaBase.ParseDecimal(cv.YearlyActual, 0);
                                    total.BudgetTotal += NorleNiaBase.ParseDecimal(cv.YearlyBudget, 0);
                                    total.OverBudgetTotal += NorleNiaBase.ParseDecimal(cv.YearlyOverbud, 0);
                                }
                            }
                            // Looks up the child's whole-account totals using the account id from
                            // its period entry.
                            cats = cl.GLActualVsBudgetAccountTotals.Where(x => x.AccountId == childAccountId).ToList();
                            // addedIds makes each child account's totals count once per call, even
                            // though this loop runs again for every period.
                            if (cats.Count() > 0 && !addedIds.Contains(childAccountId))
                            {
                                addedIds.Add(childAccountId);
                                intvl = av.BudgetInterval;
                                if (intvl == Interval.Monthly)
                                {
                                    grandTotal.ActualTotal += NorleNiaBase.ParseDecimal(cats[0].MonthlyActualTotal, 0);
                                    grandTotal.BudgetTotal += NorleNiaBase.ParseDecimal(cats[0].MonthlyBudgetTotal, 0);
                                    grandTotal.OverBudgetTotal += NorleNiaBase.ParseDecimal(cats[0].MonthlyOverBudTotal, 0);
                                }
                                else if (intvl == Interval.Quaterly)
                                {
                                    grandTotal.ActualTotal += NorleNiaBase.ParseDecimal(cats[0].QuarterlyActualTotal, 0);
                                    grandTotal.BudgetTotal += NorleNiaBase.ParseDecimal(cats[0].QuarterlyBudgetTotal, 0);
                                    grandTotal.OverBudgetTotal += NorleNiaBase.ParseDecimal(cats[0].QuarterlyOverBudTotal, 0);
                                }
                                else if (intvl == Interval.Yearly)
                                {
                                    grandTotal.ActualTotal += NorleNiaBase.ParseDecimal(cats[0].YearlyActualTotal, 0);
                                    grandTotal.BudgetTotal += NorleNiaBase.ParseDecimal(cats[0].YearlyBudgetTotal, 0);
                                    grandTotal.OverBudgetTotal += NorleNiaBase.ParseDecimal(cats[0].YearlyOverBudTotal, 0);
                                }
                            }
                        }
                        // The percentage is the actual total as a share of the budget total; a
                        // budget of zero or below gives 0 instead of dividing.
                        if (total.BudgetTotal > 0)
                        {
                            total.PerOfBudgetTotal = (total.ActualTotal / total.BudgetTotal) * 100;
                        }
                        else
                        {
                            total.PerOfBudgetTotal = 0;
                        }
                        // Only the first call appends; later calls already changed totals[i]
                        // through the shared reference.
                        if (isFirst)
                        {
                            totals.Add(total);
                        }
                        i++;
                    }
                    // The grand total is completed once, after every period has been handled,
                    // using this row's account id and the interval left over from its last period.
                    if (isFirst)
                    {
                        // add account total
                        if (GLActualVsBudgetAccountTotals != null)
                        {
                            // Without account totals that match this row's account, no grand-total
                            // entry is appended, and totals then holds only the per-period
                            // entries.
                            grandAccountTotals = GLActualVsBudgetAccountTotals.Where(x => x.AccountId == accountId).ToList();
                        }

                        if (grandAccountTotals.Count() > 0)
                        {
                            if (intvl == Interval.Monthly)
                            {
                                grandTotal.ActualTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].MonthlyActualTotal, 0);
                                grandTotal.BudgetTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].MonthlyBudgetTotal, 0);
                                grandTotal.OverBudgetTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].MonthlyOverBudTotal, 0);
                            }
                            else if (intvl == Interval.Quaterly)
                            {
                                grandTotal.ActualTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].QuarterlyActualTotal, 0);
                                grandTotal.BudgetTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].QuarterlyBudgetTotal, 0);
                                grandTotal.OverBudgetTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].QuarterlyOverBudTotal, 0);
                            }
                            else if (intvl == Interval.Yearly)
                            {
                                grandTotal.ActualTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].YearlyActualTotal, 0);
                                grandTotal.BudgetTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].YearlyBudgetTotal, 0);
                                grandTotal.OverBudgetTotal += NorleNiaBase.ParseDecimal(grandAccountTotals[0].YearlyOverBudTotal, 0);
                            }
                            if(grandTotal.BudgetTotal > 0)
                            {
                                grandTotal.PerOfBudgetTotal = (grandTotal.ActualTotal / grandTotal.BudgetTotal) * 100;
                            }                            
                            else
                            {
                                grandTotal.PerOfBudgetTotal = 0;
                            }
                            // Goes after all the per-period entries, so later calls can find it as
                            // totals.Last().
                            totals.Add(grandTotal);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets up the lists that GetChildAmount reads; GLBudgetPrefillData and
        /// GLActualVsBudgetTotals are not set here and stay null until assigned.
        /// </summary>
        public BudgetWithSubAccountsLineItem()
        {
            this.ChildLines = new List<BudgetWithSubAccountsLineItem>();
            this.GLBudgetDetails = new List<GLBudgetDetails>();
            this.GLActualVsBudgetValues = new List<GLActualVsBudgetValues>();
            this.GLBudgetParentChildTotals = new List<GLBudgetParentChildTotals>();
            this.GLActualVsBudgetAccountTotals = new List<GLActualVsBudgetTotals>();
            this.IsIncome = false;
            this.IsRowEmpty = false;
            this.IsRowBudgetEmpty = false;
            this.AccountSubtypeId = 0;
        }
    }
}
