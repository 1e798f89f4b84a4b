/*
 * Holds what is needed to print one check: payee, amount, date, bank details and the receipt rows
 * shown on the stub. The second constructor fills it from a CheckObjectModel. The CheckReceiptRow
 * factory methods turn bills, trust transfers, refunds and invoice line items into display rows
 * whose values are already formatted strings. When the stub has limited room, EnumerateReceiptRows
 * and GetSummaryRow cap the rows and fold the rest into one "N additional transactions" row. That
 * row's amount is the parsed total of the rows it hides.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Models
{
    public class CheckPrintModel
    {
        public Guid CheckGuid { get; set; }
        public Guid? LinkedObjectId { get; set; }
        public int? LinkedObjectType { get; set; }

        public string PaymentType { get; set; }
        public string CheckDate { get; set; }
        public string CheckNumber { get; set; }
        public Decimal Amount { get; set; }
        public string AmountString
        {
            // Uses the current culture's currency format, not the Currency or CurrencySymbol
            // properties.
            get => Amount.ToString("C");
        }

        public string AmountSentence { get; set; }

        public string Currency { get; set; }
        public string CurrencySymbol { get; set; }
        public CBKeyValuePair Payee { get; set; }

        public string PayeeDisplay
        {
            // Null when no payee is set.
            get => Payee?.Value;
        }
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public string Memo { get; set; }
        public string VoucherDescription { get; set; }

        public List<CheckReceiptRow> ReceiptRows { get; set; }
        public string Address { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public string BankAddress { get; set; }
        public string FirmAddress { get; set; }

        /// <summary>
        /// Sets the defaults. The CheckObjectModel constructor runs this first, so ReceiptRows is
        /// not null afterwards, but it then replaces Currency and CurrencySymbol with whatever the
        /// source holds.
        /// </summary>
        public CheckPrintModel()
        {
            LinkedObjectId = null;
            LinkedObjectType = null;

            ReceiptRows = new List<CheckReceiptRow>();
            Currency = "Dollars";
            CurrencySymbol = "$";
        }

        public CheckPrintModel(CheckObjectModel checkObjModel): this()
        {
            AccountId = checkObjModel.AccountId;
            Amount = checkObjModel.Amount;
            CheckGuid = checkObjModel.CheckGuid;
            LinkedObjectId = checkObjModel.LinkedObjectId;
            LinkedObjectType = checkObjModel.LinkedObjectType;
            CheckNumber = checkObjModel.CheckNumber;
            Memo = checkObjModel.Memo;
            // VoucherDescription is filled from the same Memo value as Memo itself.
            VoucherDescription = checkObjModel.Memo;
            PaymentType = checkObjModel.PaymentType;
            Payee = checkObjModel.Payee;
            Address = checkObjModel.Address;
            Currency = checkObjModel.Currency;
            CurrencySymbol = checkObjModel.CurrencySymbol;
            RoutingNumber = checkObjModel.RoutingNumber;
            AccountNumber = checkObjModel.AccountNumber;

            // CheckDate stays null when the parse returns DateTime.MinValue; otherwise it becomes
            // the current culture's short date string.
            DateTime checkDate = NorleNiaBase.ParseDate(checkObjModel.CheckDate);
            if (checkDate != DateTime.MinValue)
            {
                CheckDate = checkDate.ToShortDateString();
            }
        }

        /// <summary>
        /// When ReceiptRows has more than maxRows entries and maxRows is positive, yields the first
        /// maxRows - 1 rows and then one summary row. For example, with 10 rows and maxRows 5, rows
        /// 0 to 3 are yielded, then a row reading "6 additional transactions" with the total of
        /// rows 4 to 9. Nothing is yielded when ReceiptRows is null or empty. As an iterator, it
        /// runs only while the result is enumerated.
        /// </summary>
        public IEnumerable<CheckReceiptRow> EnumerateReceiptRows(int maxRows)
        {
            if (!ReceiptRows.CollectionIsNullOrEmpty())
            {
                int rowsToShow = ReceiptRows.Count;
                if (rowsToShow > maxRows)
                {
                    // Leaves one slot free for the summary row.
                    rowsToShow = maxRows - 1;
                }

                for (int cnt = 0; cnt < rowsToShow; cnt++)
                {
                    yield return ReceiptRows[cnt];
                }

                int diff = ReceiptRows.Count - rowsToShow;
                if (diff > 0)
                {
                    // Row amounts are strings, so each one is parsed back with ParseDecimal, with
                    // 0M as the second argument, before summing; the total is formatted with N2
                    // again.
                    decimal remainingTotal = ReceiptRows.Skip(rowsToShow).Sum(r => NorleNiaBase.ParseDecimal(r.Amount, 0M));
                    string transactionString = "transactions";
                    // Uses the singular wording when exactly one row is folded in.
                    if (diff == 1)
                    {
                        transactionString = "transaction";
                    }

                    var additionalRow = new CheckReceiptRow() { Description = $"{diff:N0} additional {transactionString}", Amount = remainingTotal.ToString("N2") };
                    yield return additionalRow;
                }
            }
        }


        /// <summary>
        /// Unlike EnumerateReceiptRows, hides only the rows after the first maxRows. With 7 rows
        /// and maxRows 5 it returns "2 additional transactions" covering rows 5 and 6. Returns null
        /// when maxRows is zero or less, when ReceiptRows is null, or when there are no more than
        /// maxRows rows.
        /// </summary>
        public CheckReceiptRow GetSummaryRow(int maxRows)
        {
            if (maxRows > 0 && (ReceiptRows != null && ReceiptRows.Count > maxRows))
            {
                int diff = ReceiptRows.Count - maxRows;
                decimal remainingTotal = ReceiptRows.Skip(maxRows).Sum(x => NorleNiaBase.ParseDecimal(x.Amount, 0M));
                string transactionString = "transactions";
                if (diff == 1)
                {
                    transactionString = "transaction";
                }

                return new CheckReceiptRow() { Description = $"{diff:N0} additional {transactionString}", Amount = remainingTotal.ToString("N2") };
            }

            return null;
        }
    }

    /// <summary>
    /// A display row for a check stub; every field is a preformatted string.
    /// </summary>
    public class CheckReceiptRow
    {
        public CheckReceiptRow()
        {
        }

        public string Date { get; set; }
        public string Type { get; set; }
        public string RefNumber { get; set; }
        public string Description { get; set; }
        public string OriginalAmount { get; set; }
        public string BalanceDue { get; set; }
        public string Amount { get; set; }

        /// <summary>
        /// Date uses the culture's short date pattern "d". OriginalAmount and BalanceDue use F2,
        /// which has no group separators, while Amount uses N2, so in an en-US culture 1234.5
        /// becomes "1234.50" and "1,234.50" respectively.
        /// </summary>
        public static CheckReceiptRow GetReceiptRow(VendorBillForCheck bill)
        {
            var receiptRow = new CheckReceiptRow()
            {
                Date = bill.IssueDate.ToString("d"),
                Type = bill.Type,
                RefNumber = bill.BillNumber,
                Description = bill.Description,
                OriginalAmount = bill.OriginalAmount.ToString("F2"),
                BalanceDue = bill.BalanceDue.ToString("F2"),
                Amount = bill.Payment.ToString("N2"),
            };

            return receiptRow;
        }

        public static CheckReceiptRow GetReceiptRow(TransactionForTrustBankTransfer transfer)
        {
            var receiptRow = new CheckReceiptRow()
            {
                Type = "Trust Bank Transfer",
                RefNumber = transfer.Reference,
                Description = transfer.BillableName,
                Amount = transfer.Amount.ToString("N2"),
            };

            // Date stays null when the transfer date parses to DateTime.MinValue.
            var date = NorleNiaBase.ParseDate(transfer.Date);
            if (date != DateTime.MinValue)
            {
                receiptRow.Date = date.ToString("d");
            }

            return receiptRow;
        }

        public static CheckReceiptRow GetReceiptRow(Refund refund, RefundDistribution dist, string checkMemo)
        {
            var receiptRow = new CheckReceiptRow()
            {
                Type = "Refund",
                RefNumber = refund.RefundName,
                Amount = dist.Amount.ToString("N2"),
            };

            // Refund notes win; the check memo is used only when Notes is null or empty.
            if (string.IsNullOrEmpty(refund.Notes))
            {
                receiptRow.Description = checkMemo;
            }
            else
            {
                receiptRow.Description = refund.Notes;
            }

            var date = NorleNiaBase.ParseDate(refund.RefundDate);
            if (date != DateTime.MinValue)
            {
                receiptRow.Date = date.ToString("d");
            }

            return receiptRow;
        }

        /// <summary>
        /// RefNumber is the account name, or the linked object name when the account name is null
        /// or empty. Type is always "Payment". Date follows the same MinValue rule as the other
        /// overloads.
        /// </summary>
        public static CheckReceiptRow GetReceiptRow(MesaUtilities.InvoiceModels.LineItemModel lineItem)
        {
            var receiptRow = new CheckReceiptRow()
            {
                Amount = lineItem.ActualTotal.ToString("N2"),
                Description = lineItem.Description,
                RefNumber = !string.IsNullOrEmpty(lineItem.AccountName) ? lineItem.AccountName : lineItem.LinkedObjectName,
                Type = "Payment",
            };

            var date = NorleNiaBase.ParseDate(lineItem.Date);
            if (date != DateTime.MinValue)
            {
                receiptRow.Date = date.ToString("d");
            }

            return receiptRow;
        }
    }
}
