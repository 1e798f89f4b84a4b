/*
 * Builds the text of a fixed-width NACHA file from a list of vendor bill payment ids and returns
 * it in an EBillResult. GenerateNachaBill first calls BuildNachaModel, which loads payment and
 * vendor fields through the request manager and adds each vendor missing bank data to a shared
 * error list. The same list then collects missing firm settings, and any entry in it rejects the
 * whole file. Otherwise the file header, one batch header, one line per payment, a batch control,
 * a file control and filler lines are written in that order. Counts, the routing hash and the
 * amount total gathered in the entry loop feed both control records.
 */
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.GalreTec
{
    public class NachaProcessor
    {
        public static EBillResult GenerateNachaBill(ICBRequestManager requestManager, List<Guid> vendorBillPaymentIds)
        {
            EBillResult result = new EBillResult();
            List<string> empList = new List<string>();
            // empList is filled by BuildNachaModel with one message per vendor lacking bank data;
            // it is checked only after the firm settings are added, so vendor and firm problems
            // are reported together.
            List<NachaModel> empModelList = BuildNachaModel(requestManager, vendorBillPaymentIds, empList);
            if (!empModelList.Any())
            {
                // No payments were loaded, so the default result is returned with no file data and
                // no error.
                return result;
            }
            StringBuilder sb = new StringBuilder();
            var setting = requestManager.GetSystemSettingsForNonDefinedGroupLedes("EBilling");
            var firmId = setting.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmId")?.Value?.ToString() ?? string.Empty;
            var firmName = setting.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmName")?.Value?.ToString() ?? string.Empty;
            if (string.IsNullOrEmpty(firmId))
            {
                empList.Add("FirmID");
            }
            if (string.IsNullOrEmpty(firmName))
            {
                empList.Add("Firm Name");
            }
            if (empList.Any())
            {
                result.IsValid = false;
                // All problems are joined into a single error, e.g. "VendorA: ACH Type,DFI Account
                // Number;FirmID are missing", and no partial file is produced.
                result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, string.Join(";", empList) + " are missing", Guid.Empty, "", ""));
                return result;
            }
            AccountModel accountModel = new AccountModel();
            // Only the first payment with a non-zero AccountId picks the bank account; its routing
            // number and institution name are used for every record in the file. With no such
            // payment the default AccountModel is kept, whose empty routing number becomes blanks
            // in the header and trace numbers.
            var financeInstitution = empModelList.FirstOrDefault(x => x.AccountId!= 0);
            if (financeInstitution!=null)
            {
                accountModel = requestManager.GetAccountFullDetails(financeInstitution.AccountId);
            }
            // numberRecords counts every line written so far; it drives the entry sequence number
            // and the block count.
            int numberRecords = 0;
            decimal totalAmount = 0;
            long totalRouting = 0;
            sb.AppendLine(BuildHeader(firmId, firmName, accountModel.RoutingNumber, accountModel.FinancialInstitution));
            // After the two headers numberRecords is 2, so the first entry's sequence number
            // (numberRecords - 1) is 1.
            numberRecords++;
            // The ACH type comes from the first payment only, since the file has a single batch.
            sb.AppendLine(BuildBatchHeader(firmId, firmName, empModelList.First().AchType, accountModel.RoutingNumber));
            numberRecords++;
            foreach (var item in empModelList)
            {
                string str = "";
                str += "622";
                // BuildRoutingNumber always returns nine digits; the first eight go into their own
                // field and into the hash, and the ninth follows separately.
                string routingNumber = BuildRoutingNumber(item.DfiIdentification);
                str += routingNumber.Substring(0, 8);
                // The hash sums the eight-digit prefixes as a long; the control records keep only
                // its last 10 digits.
                totalRouting += Convert.ToInt64(routingNumber.Substring(0, 8));
                str += routingNumber.Substring(8);

                // The account number field is 17 characters wide: longer values are cut to their
                // first 17, shorter ones are left-aligned and padded with spaces.
                if (item.DfiAccountNumber.Length > 17)
                {
                    str += item.DfiAccountNumber.Substring(0,17);
                }
                else
                {
                    str += item.DfiAccountNumber;
                    str = str.PadRight(str.Length + 17 - item.DfiAccountNumber.Length,' ');
                }

                var amount = item.Amount;
                // The amount is written in cents with no separator, e.g. 1234.5 -> "1234.50" ->
                // "123450" -> "0000123450" after padding to 10.
                var amountFormat = amount.ToString("0.00").Replace(".", "");
                if (amountFormat.Length > 10)
                {
                    // Amounts with more than 10 digits keep only the last 10, dropping the
                    // high-order digits.
                    str += amountFormat.Substring(amountFormat.Length-10);
                }
                else
                {
                    str = str.PadRight(str.Length + 10 - amountFormat.Length, '0');
                    str += amountFormat;
                }
                // The total sums the full amounts, not the possibly shortened strings.
                totalAmount += item.Amount;
                // Vendor number fills 15 characters and vendor name 22, each truncated or
                // space-padded; an empty value becomes all spaces.
                if (string.IsNullOrEmpty(item.VendorNumber))
                {
                    str = str.PadRight(str.Length + 15,' ');
                }
                else
                {
                    if (item.VendorNumber.Length>15)
                    {
                        str += item.VendorNumber.Substring(0, 15);
                    }
                    else
                    {
                        str += item.VendorNumber;
                        str = str.PadRight(str.Length + 15 - item.VendorNumber.Length,' ');
                    }
                }

                if (string.IsNullOrEmpty(item.VendorName))
                {
                    str = str.PadRight(str.Length + 22, ' ');
                }
                else
                {
                    if (item.VendorName.Length>22)
                    {
                        str += item.VendorName.Substring(0, 22);
                    }
                    else
                    {
                        str += item.VendorName;
                        str = str.PadRight(str.Length + 22 - item.VendorName.Length, ' ');
                    }
                }

                str += "  0";
                // Each trace number is the bank's eight-character routing prefix plus the
                // seven-digit sequence, e.g. the third entry has numberRecords 4 and gets
                // "0000003". A null or short routing number is left-padded with spaces to 8.
                str += (accountModel.RoutingNumber ?? "").PadLeft(8).Substring(0, 8) + (numberRecords - 1).ToString().PadLeft(7, '0');
                sb.AppendLine(str);
                numberRecords++;
            }
            sb.AppendLine(BuildBatchControl(firmId, empModelList.Count.ToString(), totalRouting.ToString(), totalAmount.ToString("0.00").Replace(".", ""), accountModel.RoutingNumber));
            // The batch control just written and the file control about to be written are both
            // counted, so the count covers the whole file before filler.
            numberRecords = numberRecords + 2;
            // quotient is the number of filler lines needed to reach a multiple of ten lines, e.g.
            // 3 entries give 7 records, quotient 3 and a block count of (7 + 3) / 10 = 1; with 6
            // entries the count is 10 and quotient is 0.
            var quotient = (10 - (numberRecords % 10)) % 10;
            sb.AppendLine(BuildFileControl(((numberRecords+ quotient) / 10).ToString(), empModelList.Count.ToString(), totalRouting.ToString(), totalAmount.ToString("0.00").Replace(".", "")));
            // Filler lines of 94 nines follow the file control so the total line count is a
            // multiple of ten.
            for (var i = 0; i < quotient;i++)
            {
                string str = "";
                sb.AppendLine(str.PadRight(str.Length + 94,'9'));
            }
            result.FileData = sb.ToString();
            // The name is unique per call and has no extension.
            result.FileName = string.Format("NACHA_{0}", Guid.NewGuid());
            return result;
        }

        /// <summary>
        /// Returns the file header; the caller has already ensured firmId and firmName are
        /// non-empty, so only routingNumber and financialInstitution are null-checked here.
        /// </summary>
        private static string BuildHeader(string firmId, string firmName, string routingNumber, string financialInstitution)
        {
            string str = "101";
            // The routing field is 10 characters, right-aligned with leading spaces, e.g. a
            // nine-digit number gets one leading space; an empty value gives 10 spaces.
            if (string.IsNullOrEmpty(routingNumber))
            {
                str = str.PadRight(str.Length + 10, ' ');
            }
            else if(routingNumber.Length<10)
            {
                str = str.PadRight(str.Length + 10 - routingNumber.Length, ' ');
                str += routingNumber;
            }
            else
            {
                str += routingNumber.Substring(0, 10);
            }

            // firmId fills 10 characters, left-aligned and space-padded, or truncated to its first
            // 10.
            if (firmId.Length<10)
            {
                str += firmId;
                str = str.PadRight(str.Length + 10 - firmId.Length, ' ');
            }
            else
            {
                str += firmId.Substring(0, 10);
            }

            // Date and time are taken from local DateTime.Now in two separate calls.
            str += DateTime.Now.ToString("yyMMdd");
            str += DateTime.Now.ToString("HHmm");
            str += "1094101";

            if (string.IsNullOrEmpty(financialInstitution))
            {
                str = str.PadRight(str.Length + 23, ' ');
            }
            else if(financialInstitution.Length<23)
            {
                str += financialInstitution;
                str = str.PadRight(str.Length + 23 - financialInstitution.Length, ' ');
            }
            else
            {
                str += financialInstitution.Substring(0, 23);
            }
            // Both branches make the name field 31 characters: the name cut or padded to 23,
            // followed by 8 spaces.
            if (firmName.Length<23)
            {
                str += firmName;
                str = str.PadRight(str.Length + 31 - firmName.Length,' ');
            }
            else
            {
                str += firmName.Substring(0, 23);
                str = str.PadRight(str.Length + 8,' ');
            }
            return str;
        }

        /// <summary>
        /// Returns the batch header; achType is appended with no padding or truncation, so the line
        /// is 94 characters long only when achType is exactly three characters.
        /// </summary>
        private static string BuildBatchHeader(string firmId, string firmName, string achType, string routingNumber)
        {
            string str = "5200";
            if (firmName.Length<16)
            {
                str += firmName;
                str = str.PadRight(str.Length + 16 - firmName.Length , ' ');
            }
            else
            {
                str += firmName.Substring(0, 16);
            }
            // Twenty spaces follow the 16-character firm name.
            str = str.PadRight(str.Length + 20, ' ');

            if (firmId.Length<10)
            {
                str += firmId;
                str = str.PadRight(str.Length + 10 - firmId.Length, ' ');
            }
            else
            {
                str += firmId.Substring(0, 10);
            }
            str += achType;

            // These two pads add 16 spaces before the date.
            str = str.PadRight(str.Length + 10,' ');
            str = str.PadRight(str.Length + 6, ' ');
            str += DateTime.Now.ToString("yyMMdd");
            str = str.PadRight(str.Length + 3,' ');
            str += "1";
            // Same rule as the entry trace prefix but with spaces on the left only when the
            // routing number is shorter than 8; longer values keep their first 8 characters.
            if (string.IsNullOrEmpty(routingNumber))
            {
                str = str.PadRight(str.Length + 8, ' ');
            }
            else if(routingNumber.Length<8)
            {
                str = str.PadRight(str.Length + 8 - routingNumber.Length, ' ');
                str += routingNumber;
            }
            else
            {
                str += routingNumber.Substring(0, 8);
            }

            str += "0000001";
            return str;
        }
        /// <summary>
        /// Returns the batch control line; entryHash and credit are digit strings, cut to their
        /// last 10 and 12 characters or zero-padded on the left.
        /// </summary>
        private static string BuildBatchControl(string firmId, string entryCount, string entryHash, string credit, string routingNumber)
        {
            string str = "8200";
            // entryCount is zero-padded to six digits, e.g. "3" -> "000003".
            str = str.PadRight(str.Length + 6 - entryCount.Length,'0');
            str += entryCount;
            if (entryHash.Length>10)
            {
                str += entryHash.Substring(entryHash.Length-10);
            }
            else
            {
                str = str.PadRight(str.Length + 10 - entryHash.Length,'0');
                str += entryHash;
            }
            // Twelve zeros fill the field between the hash and the credit total.
            str = str.PadRight(str.Length + 12,'0');
            if (credit.Length>12)
            {
                str += credit.Substring(credit.Length-12);
            }
            else
            {
                str = str.PadRight(str.Length + 12 - credit.Length, '0');
                str += credit;
            }
            if (string.IsNullOrEmpty(firmId))
            {
                str = str.PadRight(str.Length + 10, ' ');
            }
            else if (firmId.Length<10)
            {
                str += firmId;
                str = str.PadRight(str.Length + 10 - firmId.Length, ' ');
            }
            else
            {
                str += firmId.Substring(0, 10);
            }
            // Twenty-five spaces separate the firm id from the routing prefix.
            str = str.PadRight(str.Length + 25,' ');

            if (string.IsNullOrEmpty(routingNumber))
            {
                str = str.PadRight(str.Length + 8, ' ');
            }
            else if(routingNumber.Length<8)
            {
                str = str.PadRight(str.Length + 8 - routingNumber.Length, ' ');
                str += routingNumber;
            }
            else
            {
                str += routingNumber.Substring(0, 8);
            }
            str += "0000001";
            return str;
        }
        /// <summary>
        /// Returns the file control line; the block count is zero-padded to 6 digits and the entry
        /// count to 8, hash and credit follow the batch control rules, and 39 spaces end the line.
        /// </summary>
        private static string BuildFileControl(string blockCount, string entryCount, string totalEntryHash, string totalCredit)
        {
            string str = "9000001";
            str = str.PadRight(str.Length + 6 - blockCount.Length, '0');
            str += blockCount;
            str = str.PadRight(str.Length + 8 - entryCount.Length, '0');
            str += entryCount;
            if (totalEntryHash.Length > 10)
            {
                str += totalEntryHash.Substring(totalEntryHash.Length - 10);
            }
            else
            {
                str = str.PadRight(str.Length + 10 - totalEntryHash.Length, '0');
                str += totalEntryHash;
            }
            str = str.PadRight(str.Length + 12, '0');
            if (totalCredit.Length > 12)
            {
                str += totalCredit.Substring(totalCredit.Length - 12);
            }
            else
            {
                str = str.PadRight(str.Length + 12 - totalCredit.Length, '0');
                str += totalCredit;
            }
            str = str.PadRight(str.Length + 39,' ');
            return str;
        }

        /// <summary>
        /// Loads payment and linked vendor data for the given ids and adds to empList each vendor
        /// missing ACH type, routing or account number; incomplete payments are still returned so
        /// the caller can report them all.
        /// </summary>
        private static List<NachaModel> BuildNachaModel(ICBRequestManager requestManager, List<Guid> vendorBillPaymentIds, List<string> empList)
        {
            List<NachaModel> result = new List<NachaModel>();
            // Field ids pair an object type with a field number; the two-pair form asks for a
            // Vendor field alongside the payment's VendorId field.
            string bpVendorId = string.Format("{0}:{1}", (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.VendorId);
            string bpAchType = string.Format("{0}:{1},{2}:{3}", (int)Mesa.ObjectType.Vendor, (int)Mesa.VendorFields.AchType, (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.VendorId);
            string bpNotes = string.Format("{0}:{1}", (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.Notes);
            string bpReferenceNumber = string.Format("{0}:{1}", (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.ReferenceNumber);
            string bpAmount = string.Format("{0}:{1}", (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.Amount);
            string bpDfiIdentification = string.Format("{0}:{1},{2}:{3}", (int)Mesa.ObjectType.Vendor, (int)Mesa.VendorFields.BankRouting, (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.VendorId);
            string bpDfiAcoountNumber = string.Format("{0}:{1},{2}:{3}", (int)Mesa.ObjectType.Vendor, (int)Mesa.VendorFields.BankAccount, (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.VendorId);
            // The vendor number uses a literal field number rather than an enum value.
            string bpVendorNumber = string.Format("{0}:{1},{2}:{3}", (int)Mesa.ObjectType.Vendor, 1000968, (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.VendorId);
            string bpVendorDbAName = string.Format("{0}:{1},{2}:{3}", (int)Mesa.ObjectType.Vendor, (int)Mesa.VendorFields.DBA, (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.VendorId);
            string bpAccountId = string.Format("{0}:{1}", (int)Mesa.ObjectType.VendorBillPayment, (int)Mesa.VendorBillPaymentFields.AccountId);

            var request = new ObjectListRequest
            {
                ObjectIds = vendorBillPaymentIds.ToList(),
                ObjectType = (int)Mesa.ObjectType.VendorBillPayment,
                FieldIds = new List<string>
                {
                    bpVendorId,
                    bpAchType,
                    bpNotes,
                    bpReferenceNumber,
                    bpAmount,
                    bpDfiIdentification,
                    bpDfiAcoountNumber,
                    bpVendorNumber,
                    bpVendorDbAName,
                    bpAccountId
                }
            };
            var results = requestManager.ObjectListRequest(request);
            // A null response or no objects leaves the list empty, which makes the caller return
            // the empty result.
            if (results != null && !results.Objects.CollectionIsNullOrEmpty())
            {
                foreach (var obj in results.Objects)
                {
                    var vendorId = obj.GetDataValue(bpVendorId).ParseGuid();
                    // The display value of the vendor id field is kept as the name fallback when
                    // the vendor has no DBA.
                    var vendorName = obj.GetDisplayValue(bpVendorId);

                    var achType = obj.GetDataValue(bpAchType);
                    var paymentNotes = obj.GetDataValue(bpNotes);
                    var referenceNumber = obj.GetDataValue(bpReferenceNumber);
                    var amount = obj.GetDataValue(bpAmount).ParseDecimal(0.0M);
                    var dfiIdentification = obj.GetDataValue(bpDfiIdentification).ParseLong(0);
                    var dfiAccountNumber = obj.GetDataValue(bpDfiAcoountNumber);
                    var vendorNumber = obj.GetDataValue(bpVendorNumber);
                    var dba = obj.GetDataValue(bpVendorDbAName);
                    var accountId = obj.GetDataValue(bpAccountId).ParseInteger(0);

                    // Null or empty strings become "" for the fields later measured with Length,
                    // so formatting does not need null checks on them.
                    var model = new NachaModel
                    {
                        VendorId = vendorId,
                        VendorName = string.IsNullOrEmpty(dba)?vendorName:dba,
                        VendorNumber = string.IsNullOrEmpty(vendorNumber)?"": vendorNumber,
                        AchType = string.IsNullOrEmpty(achType) ? "" : achType,
                        DfiAccountNumber = string.IsNullOrEmpty(dfiAccountNumber) ? "" : dfiAccountNumber,
                        DfiIdentification = dfiIdentification,
                        PaymentNotes = paymentNotes,
                        VendorBillPaymentId = obj.ObjectId,
                        Amount = amount,
                        ReferenceNumber = referenceNumber,
                        AccountId = accountId
                    };
                    result.Add(model);
                }
            }
            foreach (var item in result)
            {
                List<string> bankList = new List<string>();
                if (string.IsNullOrEmpty(item.AchType))
                {
                    bankList.Add("ACH Type");
                }
                // A routing number that parsed as 0 is treated as missing.
                if (item.DfiIdentification==0)
                {
                    bankList.Add("DFI Identification");
                }
                if (string.IsNullOrEmpty(item.DfiAccountNumber))
                {
                    bankList.Add("DFI Account Number");
                }
                if (bankList.Any())
                {
                    // One message per incomplete vendor, e.g. "VendorA: ACH Type,DFI
                    // Identification".
                    empList.Add(item.VendorName+": "+string.Join(",",bankList));
                }
            }
            return result;
        }

        /// <summary>
        /// Normalises a routing number to exactly nine digits: shorter values get leading zeros
        /// (21000021 -&gt; "021000021"), longer ones keep their last nine digits.
        /// </summary>
        private static string BuildRoutingNumber(long number)
        {
            string result = "";
            var numberString = number.ToString();
            if (numberString.Length<9)
            {
                result = result.PadRight(result.Length + 9 - numberString.Length,'0');
                result += numberString;
            }
            else if (numberString.Length==9)
            {
                result = numberString;
            }
            else
            {
                result = numberString.Substring(numberString.Length - 9);
            }
            return result;
        }

    }
}
