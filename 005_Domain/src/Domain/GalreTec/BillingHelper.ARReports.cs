/*
 * Builds check wording and currency names, report rows for accounts-receivable aging, and the
 * fields of invoice and statement models. Amount strings become English words plus cents. AR
 * report rows are fetched page by page, each page alongside its view-by objects and optional
 * invoice, payment and credit detail objects. Those rows are then folded into one row per id with
 * aging buckets. Statement models get grid columns from _settings, matter fields loaded with
 * invoice lookup suffixes removed and then added back, and bill-to details. Server settings come
 * through _requestManager and invoice settings through _settings and Settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Mesa;
using MesaUtilities;
using InvoiceModels = MesaUtilities.InvoiceModels;
using Models;

namespace Domain.GalreTec
{
    public partial class BillingHelper: IBillingHelper
    {
        #region Number To Words

        /// <summary>
        /// Writes an amount as check wording: the whole part in English words with a capital first
        /// letter, then " and NN/100" for the cents. For example, "1234.5" gives "One thousand two
        /// hundred thirty four and 50/100" in a culture that uses '.' and ','. The whole part is
        /// read as an Int32, so only group names up to billion are ever reached.
        /// </summary>
        public string OutputCurrencySentence(string rawnumber)
        {
            // Null or empty input returns the zero wording before any parsing.
            if (String.IsNullOrEmpty(rawnumber))
            {
                return "Zero and 00/100";
            }

            //check if parameter has decimal
            string currencyFormat = "N";
            if (rawnumber.Contains('.'))
            {
                // A dot means the caller gave cents, so the format keeps at most two fraction
                // digits: "5.1" uses N1 and "5.129" uses N2, which rounds to two places. Without a
                // dot, the plain N format uses the culture's default digit count.
                currencyFormat = "N" + Math.Min(rawnumber.Split('.')[1].Length, 2);
            }
            
            // The reformatted string uses the current culture's separators, and the next lines
            // strip and split on them.
            rawnumber = NorleNiaBase.ParseDecimal(rawnumber).ToString(currencyFormat);
            var sysNumberFormat = CultureInfo.CurrentCulture.NumberFormat;
            // Group separators must be removed before Convert.ToInt32, which rejects "1,234". What
            // remains is digits, an optional sign and a decimal separator.
            rawnumber = rawnumber.Replace(sysNumberFormat.CurrencyGroupSeparator, string.Empty).Replace(sysNumberFormat.CurrencySymbol, "").Trim();
            var num = 0;

            string[] numParts = new string[2];
            // Splitting on the decimal separator gives the whole and fraction parts. An N0 string
            // has no separator, so it yields one part and goes to the else branch.
            numParts = rawnumber.Split(new string[] { sysNumberFormat.CurrencyDecimalSeparator }, StringSplitOptions.RemoveEmptyEntries);
            string decimalToWord;
            string moneynummerical;

            if (numParts.Length > 1)
            {
                // Convert.ToInt32 throws OverflowException for a whole part beyond the Int32
                // range.
                num = Convert.ToInt32(numParts[0]);
                moneynummerical = "";
                decimalToWord = numParts[1];
                // A one-digit fraction such as "5" from N1 means fifty cents, so it is padded to
                // "50".
                if (decimalToWord.Length == 1)
                    decimalToWord += "0";
            }
            else
            {
                decimalToWord = "00";
                // With no fraction part, the whole string is the integer and the cents read 00.
                num = Convert.ToInt32(rawnumber);
                moneynummerical = "";
            }
            // The index is a value from 0 to 19. Entry 0 is empty, so a zero ones digit adds no
            // word after a tens word.
            string[] units = new string[] {"", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven",
            "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen"};

            string[] tens = new string[] { "", "ten", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

            // Indexed by the number of three-digit groups already consumed; group 0 has no suffix.
            string[] thousandsGroups = { "", " thousand", " million", " billion", " trillion", " quadrillion", " quintillion" };

            bool isNegative = false;
            // The sign is taken off here and put back as a "negative" prefix once the words are
            // built.
            if (num < 0)
            {
                isNegative = true;
                num *= -1;
            }

            // Zero keeps its cents: "0.25" gives "Zero and 25/100".
            if (num == 0)
            {
                return "Zero and " + decimalToWord + "/100";
                
            }

            string singlenum = num.ToString();

            int thousCount;
            int hundreds;
            int tensPlace;
            int units1;
            int thousndex = 0;
            // Reads the digit string three digits at a time from the right and prepends words, so
            // the result reads left to right. When the leftmost group has one or two digits, the
            // method returns from inside the loop. When it has three digits, the loop ends because
            // singlenum becomes empty.
            while (singlenum.Length > 0)
            {
                // Takes the last three digits, or the whole string once fewer than three remain.
                var digitset = int.Parse(singlenum.Length < 3 ? singlenum : singlenum.Substring(singlenum.Length - 3, 3));
                units1 = digitset % 100;
                hundreds = digitset / 100;
                tensPlace = units1 / 10;
                // thousCount holds the group's ones digit. Group 234 gives hundreds 2, units1 34,
                // tensPlace 3 and thousCount 4.
                thousCount = digitset % 10;

                if (thousndex > 0)
                {
                    // The scale word is added only for a nonzero group, so 1000000 reads "one
                    // million" with no "thousand" for its empty middle group. Trim drops the
                    // leading space when nothing has been built yet.
                    if (hundreds + tensPlace + thousCount > 0)
                    {
                        moneynummerical = thousandsGroups[thousndex] + " " + moneynummerical;
                        moneynummerical = moneynummerical.Trim();
                    }
                    
                }
                if (units1 > 0)
                {
                    // Values under 20 have their own word. Values of 20 and above are a tens word
                    // plus the ones word, so 34 gives "thirty four".
                    if (units1 < 20)
                    {
                        moneynummerical = units[units1] + " " + moneynummerical;
                    }
                    else
                    {

                        moneynummerical = tens[tensPlace] + " " + units[thousCount] + " " + moneynummerical;
                    }
                    // Fewer than three digits can only be the leftmost group, so the sentence is
                    // finished here with the sign prefix, the capital first letter and the cents.
                    if (singlenum.Length < 3)
                    {
                        if (isNegative)
                        {
                            moneynummerical = "negative " + moneynummerical;
                        }
                        // First() needs a non-empty string, which holds because a word was just
                        // prepended.
                        moneynummerical = moneynummerical.First().ToString().ToUpper() + string.Join("", moneynummerical.Skip(1));
                        return moneynummerical + " and " + decimalToWord + "/100";
                    }
                }

                if (hundreds > 0)
                {
                    // A hundreds digit adds "<digit> hundred", and then this group is dropped. A
                    // full leftmost group leaves singlenum empty.
                    moneynummerical = units[hundreds] + " hundred " + moneynummerical;
                    singlenum = singlenum.Length - 3 > 0 ? singlenum.Substring(0, singlenum.Length - 3) : "";
                    thousndex++;
                }
                else if(singlenum.Length > 3)
                {
                    // A group with no hundreds digit is still dropped while digits remain to its
                    // left. In 1034, the group 034 adds "thirty four" and the loop moves on to
                    // "1", giving "one thousand thirty four".
                    singlenum = singlenum.Substring(0, singlenum.Length - 3);
                    thousndex++;
                }
            }

            // Reached when the leftmost group had three digits, so the sign and capital letter are
            // applied after the loop instead.
            if (isNegative)
            {
                moneynummerical = "negative " + moneynummerical;
            }
            moneynummerical = moneynummerical.First().ToString().ToUpper() + string.Join("", moneynummerical.Skip(1));
            return moneynummerical + " and " + decimalToWord + "/100";
        }

        /// <summary>
        /// Maps the Currency_DefaultCurrencyType server setting, compared in upper case, to the
        /// currency word for checks. The four EUR_ codes give "Euro", GBP gives "Pounds" and any
        /// other value gives "Dollars".
        /// </summary>
        public string GetCurrencyNameForChecks()
        {
            string currType = _requestManager.GetServerSetting("Currency_DefaultCurrencyType");
            switch (currType.ToUpper())
            {
                case ("EUR_DE"):
                case ("EUR_NL"):
                case ("EUR_IE"):
                case ("EUR_FR"):
                    return "Euro";
                case ("GBP"):
                    return "Pounds";
                default:
                    return "Dollars";
            }
        }

        public string GetCurrencySymbol()
        {
            // The symbol comes from the current culture's region, not from the server currency
            // setting above, so the two are independent.
            return new RegionInfo(System.Globalization.CultureInfo.CurrentCulture.LCID).CurrencySymbol;
        }

        /// <summary>
        /// Appends a sort column to gridSettings.Columns for each non-empty BillEntrySortFirst,
        /// BillEntrySortSecond and BillEntrySortThird setting. It then splits all columns into
        /// item-type columns and field-id columns. The columns are added to the caller's settings
        /// object, so they remain there after the call, and calling again on the same object
        /// appends them again.
        /// </summary>
        private void GetAdditionalFields(CbGridSettings gridSettings
            , out List<GridColumn> additionalFields
            , out List<GridColumn> moreFieldIds)
        {
            additionalFields = new List<GridColumn>();
            moreFieldIds = new List<GridColumn>();
            // An empty setting adds no sort column.
            string sortingItemType = _requestManager.GetServerSetting("BillEntrySortFirst");
            if (sortingItemType != "")
            {
                GridColumn column = new GridColumn();
                column.ItemType = NorleNiaBase.ParseInteger(sortingItemType, 0);
                column.GridFieldName = "FirstSort";
                gridSettings.Columns.Add(column);
            }
            sortingItemType = _requestManager.GetServerSetting("BillEntrySortSecond");
            if (sortingItemType != "")
            {
                GridColumn column = new GridColumn();
                column.ItemType = NorleNiaBase.ParseInteger(sortingItemType, 0);
                column.GridFieldName = "SecondSort";
                gridSettings.Columns.Add(column);
            }
            sortingItemType = _requestManager.GetServerSetting("BillEntrySortThird");
            if (sortingItemType != "")
            {
                GridColumn column = new GridColumn();
                column.ItemType = NorleNiaBase.ParseInteger(sortingItemType, 0);
                column.GridFieldName = "ThirdSort";
                gridSettings.Columns.Add(column);
            }
            if (gridSettings != null && !NorleNiaBase.CollectionIsNullOrEmpty(gridSettings.Columns))
            {
                foreach (GridColumn column in gridSettings.Columns)
                {
                    // ItemType takes precedence when both are present. Columns with neither a
                    // positive ItemType nor a FieldId go into neither list.
                    if (column.ItemType > 0)
                        additionalFields.Add(column);
                    else if (!String.IsNullOrEmpty(column.FieldId))
                        moreFieldIds.Add(column);
                }
            }
        }
        #endregion


        /// <summary>
        /// Returns the first account flagged IsDefault among the billable's trust accounts. When
        /// none is flagged or none exist, it returns a new empty TrustAccount, so callers never get
        /// null here.
        /// </summary>
        public TrustAccount GetDefaultTrustAccount(Guid billableId)
        {
            var trustAccounts = _requestManager.GetTrustAccounts(billableId, -1, true, null);
            TrustAccount defaultTrust = null;
            // get the default trust. if there is no default, return an empty account
            if (!NorleNiaBase.CollectionIsNullOrEmpty(trustAccounts))
                defaultTrust = trustAccounts.FirstOrDefault(x => x.IsDefault);
            if (defaultTrust != null)
                return defaultTrust;
            return new TrustAccount();
        }

        #region AR Reports Helpers

        /// <summary>
        /// Walks the invoice/payment result set page by page and merges every page into one
        /// dictionary keyed by row id, so rows with the same id across pages combine. pageSize must
        /// be positive, or the loop never ends. With viewByRowCount 250, startIndex 1 and pageSize
        /// 100, pages are fetched at 1, 101 and 201, and the loop stops at 301.
        /// </summary>
        public List<ARColumns> GetARReportRows(string invoicePaymentResultSetId, string viewByResultSetId, int viewByRowCount, int startIndex, int pageSize, int paymentClientType, int viewByObjectType, string viewMode, bool showDetails, string endDate, List<ARReportsConfig.ConfigValue> listOfTags, ARReportGridSettings gridSettings)
        {
            Dictionary<Guid, ARColumns> rows = new Dictionary<Guid, ARColumns>();

            while (startIndex <= viewByRowCount)
            {
                List<ARReportData> reportData = this.GetARReportData(invoicePaymentResultSetId, viewByResultSetId, viewByRowCount, startIndex, pageSize, paymentClientType, viewByObjectType, viewMode, endDate, gridSettings, showDetails);
                // The same dictionary is passed in and returned, so totals and aging buckets
                // accumulate across pages.
                rows = this.ProcessARReportRows(reportData, showDetails, listOfTags, viewMode, rows, gridSettings.IsClientGridMatterDetailMode);
                startIndex += pageSize;
            }
            return rows.Values.ToList();
        }

        /// <summary>
        /// Fetches one page of AR rows and the view-by object list in parallel. If detail columns
        /// are shown, it then fetches invoice, payment and credit detail fields for that page. Each
        /// page row becomes an ARReportData with a name, a type and grid column values. The view-by
        /// list is requested in full, from StartIndex 1 with PageSize viewByRowCount, on every
        /// page.
        /// </summary>
        private List<ARReportData> GetARReportData(string invoicePaymentResultSetId, string viewByResultSetId, int viewByRowCount, int startIndex, int pageSize, int paymentClientType, int viewByObjectType, string viewMode, string endDate, ARReportGridSettings gridSettings, bool showDetails)
        {
            if(string.IsNullOrEmpty(viewMode))
            {
                //DNSS-3142
                viewMode = "Matter";
            }
            List<ARReportData> reportData = new List<ARReportData>();
            ARReportPartialData dataPageRows = null;
            ObjectListResult list = null;
            List<string> fieldIds_InvoicePayment = new List<string>();
            ObjectListResult fromPaymentInvoice = null;
            // The page request starts at once and runs while the view-by request is built below.
            Task tRows = Task.Factory.StartNew(() =>
            {
                 dataPageRows = _requestManager.GetARReportData(invoicePaymentResultSetId, startIndex, pageSize, paymentClientType, viewMode, endDate);
            });
            // The view-by request asks for every column's field: item types go in Fields and field
            // ids go in FieldIds.
            ObjectListRequest request = new ObjectListRequest
            {
                ResultsId = NorleNiaBase.ParseGuid(viewByResultSetId),
                StartIndex = 1,
                PageSize = viewByRowCount,
                ObjectType = viewByObjectType,
                IncludeFieldInformation = true,
                Fields = new List<int>(),
                FieldIds = new List<string>()
            };
            if(!NorleNiaBase.CollectionIsNullOrEmpty(gridSettings.Columns))
            {
                for (int i = 0; i < gridSettings.Columns.Count; i++)
                {
                    GridColumn column = gridSettings.Columns[i];
                    if (column.ItemType > 0)
                    {
                        request.Fields.Add(column.ItemType);
                    }
                    else if (!String.IsNullOrEmpty(column.FieldId))
                    {
                        request.FieldIds.Add(column.FieldId);
                    }
                    // if the details are being shown, add the new fields (if valid)
                    if (showDetails)
                    {
                        // Detail field ids are collected without duplicates and only when
                        // IsValidFieldId accepts them. They are requested later against the
                        // invoice/payment objects, not the view-by objects.
                        if(!fieldIds_InvoicePayment.Any(x => x == gridSettings.Columns[i].PaymentDetailFieldId) && NorleNiaBase.IsValidFieldId(gridSettings.Columns[i].PaymentDetailFieldId))
                        {
                            fieldIds_InvoicePayment.Add(gridSettings.Columns[i].PaymentDetailFieldId);
                        }
                        if (!fieldIds_InvoicePayment.Any(x => x == gridSettings.Columns[i].CreditDetailFieldId) && NorleNiaBase.IsValidFieldId(gridSettings.Columns[i].CreditDetailFieldId))
                        {
                            fieldIds_InvoicePayment.Add(gridSettings.Columns[i].CreditDetailFieldId);
                        }
                        if (!fieldIds_InvoicePayment.Any(x => x == gridSettings.Columns[i].InvoiceDetailFieldId) && NorleNiaBase.IsValidFieldId(gridSettings.Columns[i].InvoiceDetailFieldId))
                        {
                            fieldIds_InvoicePayment.Add(gridSettings.Columns[i].InvoiceDetailFieldId);
                        }
                    }
                }
            }
            
            // Started only after the request's field lists are complete, since the task reads
            // them.
            Task tBillablesObjects = Task.Factory.StartNew(() =>
            {
                list = _requestManager.ObjectListRequest(request);
            });
            // Both tasks must finish before dataPageRows and list are read. WaitAll rethrows a
            // failure from either task as an AggregateException.
            Task.WaitAll(tRows, tBillablesObjects);
            if (dataPageRows != null && dataPageRows.Rows != null)
            {
                if (!NorleNiaBase.CollectionIsNullOrEmpty(fieldIds_InvoicePayment))
                {
                    // This detail request needs the page's InvoicePaymentIds, so it runs only
                    // after the page has arrived.
                    List<Guid> invoicePayments = dataPageRows.Rows.Select(x => x.InvoicePaymentId).ToList();
                    ObjectListRequest requestPI = new ObjectListRequest
                    {
                        ObjectIds = invoicePayments,
                        FieldIds = fieldIds_InvoicePayment
                    };
                    fromPaymentInvoice = _requestManager.ObjectListRequest(requestPI);
                }
                foreach (ARReportPartialRow dataPageRow in dataPageRows.Rows)
                {
                    var parsedRow = new ARReportData();
                    parsedRow.InitFromARReportPartialRow(dataPageRow);
                    BasicObject data = null;
                    if (list != null && !NorleNiaBase.CollectionIsNullOrEmpty(list.Objects))
                    {
                        // Matches the page row to its view-by object by UniqueId. A row with no
                        // match keeps only what InitFromARReportPartialRow set.
                        data = list.Objects.Where(x => x.ObjectId == dataPageRow.UniqueId).FirstOrDefault();
                    }

                    // In GroupByInvoice mode the view-by object is ignored. The row gets a fixed
                    // UniqueType, the timekeeper as its name, and a caption joining the matter,
                    // attorney, trust and retainer.
                    if (viewMode.Equals("GroupByInvoice"))
                    {
                        parsedRow.UniqueType = 12345;
                        parsedRow.Name = dataPageRow.Timekeeper;
                        parsedRow.MatterAttourney = dataPageRow.Matter + $" | Responsible Attourney: {dataPageRow.Attourney}" + $" | Trust: {NorleNiaBase.CurrencyDisplay(dataPageRow.Trust)}" + $" | Retainer: {NorleNiaBase.CurrencyDisplay(dataPageRow.Retainer)}";
                    }
                    else if (data != null)
                    {
                        BasicObject invoiceObj = null;
                        BasicObject paymentObj = null;
                        BasicObject creditObj = null;
                        if (fromPaymentInvoice != null && !NorleNiaBase.CollectionIsNullOrEmpty(fromPaymentInvoice.Objects))
                        {
                            // All three lookups use the same InvoicePaymentId and differ only by
                            // ObjectType. Each one is null unless the detail result holds an
                            // object of that type for this row.
                            invoiceObj = fromPaymentInvoice.Objects.Where(x => x.ObjectType == (int)ObjectType.Invoice && x.ObjectId == dataPageRow.InvoicePaymentId).FirstOrDefault();
                            paymentObj = fromPaymentInvoice.Objects.Where(x => x.ObjectType == (int)ObjectType.Payment && x.ObjectId == dataPageRow.InvoicePaymentId).FirstOrDefault();
                            creditObj = fromPaymentInvoice.Objects.Where(x => x.ObjectType == (int)ObjectType.CreditAllocation && x.ObjectId == dataPageRow.InvoicePaymentId).FirstOrDefault();
                        }
                        parsedRow.AdditionalFields = ParseAdditionalFields(data, gridSettings.Columns, invoiceObj, paymentObj, creditObj);
                        parsedRow.Name = data.Name;
                        parsedRow.UniqueType = data.ObjectType;
                    }
                    // Every page row is added, whether or not it was enriched.
                    reportData.Add(parsedRow);

                }
            }
            return reportData;
        }

        /// <summary>
        /// Builds one value per grid column for a row, with the column label in DataValue. Field-id
        /// columns read from the view-by object. Detail columns read from the invoice, payment and
        /// credit objects and add zero to three entries, all sharing the key from
        /// FormatARReportDetailColumnDataField. Any other column reads by ItemType and uses the
        /// ItemType text as its FieldId.
        /// </summary>
        public List<BasicField> ParseAdditionalFields(BasicObject data, List<GridColumn> additionalFields, BasicObject invoiceObj, BasicObject paymentObj, BasicObject creditObj)
        {
            List<BasicField> additionalFieldsData = new List<BasicField>();
            if (!NorleNiaBase.CollectionIsNullOrEmpty(additionalFields))
            {
                for (int i = 0; i < additionalFields.Count; i++)
                {
                    var column = additionalFields[i];
                    if (!string.IsNullOrEmpty(column.FieldId))
                    {
                        additionalFieldsData.Add(new BasicField { DataValue = column.Label, DisplayValue = data.GetDisplayValue(column.FieldId), FieldId = column.FieldId });
                    }
                    else if (column.HasDetailFieldId)
                    {
                        // The combined key is the same for all three sources, so a column's values
                        // group under one id whichever object supplied them.
                        string fieldIdToUse = FormatARReportDetailColumnDataField(column.InvoiceDetailFieldId, column.PaymentDetailFieldId, column.CreditDetailFieldId);

                        // A source is used only when it exists and carries the field, so a missing
                        // field adds no entry at all.
                        if (!string.IsNullOrEmpty(column.InvoiceDetailFieldId) && invoiceObj != null && invoiceObj.Fields.Any(x => x.FieldId == column.InvoiceDetailFieldId))
                        {
                            additionalFieldsData.Add(new BasicField
                            {
                                DataValue = column.Label,
                                DisplayValue = invoiceObj.GetDisplayValue(column.InvoiceDetailFieldId),
                                FieldId = fieldIdToUse,
                            });
                        }
                        if (!string.IsNullOrEmpty(column.PaymentDetailFieldId) && paymentObj != null && paymentObj.Fields.Any(x => x.FieldId == column.PaymentDetailFieldId))
                        {
                            additionalFieldsData.Add(new BasicField
                            {
                                DataValue = column.Label,
                                DisplayValue = paymentObj.GetDisplayValue(column.PaymentDetailFieldId),
                                FieldId = fieldIdToUse,
                            });
                        }
                        if (!String.IsNullOrEmpty(column.CreditDetailFieldId) && creditObj != null && creditObj.Fields.Any(x => x.FieldId == column.CreditDetailFieldId))
                        {
                            additionalFieldsData.Add(new BasicField
                            {
                                DataValue = column.Label,
                                DisplayValue = creditObj.GetDisplayValue(column.CreditDetailFieldId),
                                FieldId = fieldIdToUse,
                            });
                        }
                    }
                    else
                    {
                        // Reached for columns with neither a FieldId nor detail field ids.
                        additionalFieldsData.Add(new BasicField { DataValue = column.Label, DisplayValue = data.GetDisplayValue(column.ItemType), ItemType = column.ItemType, FieldId = column.ItemType.ToString() });
                    }
                }
            }
            return additionalFieldsData;
        }

        /// <summary>
        /// Builds one key from the three detail field ids. Colons become dashes, and the parts are
        /// joined with underscores, with an empty part leaving an empty slot. For example, ("a:1",
        /// null, "c:2") gives "a-1__c-2".
        /// </summary>
        public string FormatARReportDetailColumnDataField(string invoiceDetailFieldId, string paymentDetailFieldId, string creditDetailFieldId)
        {
            string invoiceField = string.IsNullOrEmpty(invoiceDetailFieldId) ? string.Empty : invoiceDetailFieldId.Replace(":", "-");
            string paymentField = string.IsNullOrEmpty(paymentDetailFieldId) ? string.Empty : paymentDetailFieldId.Replace(":", "-");
            string creditField = string.IsNullOrEmpty(creditDetailFieldId) ? string.Empty : creditDetailFieldId.Replace(":", "-");
            return $"{invoiceField}_{paymentField}_{creditField}";
        }

        /// <summary>
        /// Folds report rows into the dictionary by GetRowId. A new id creates an ARColumns with
        /// one aging bucket per tag, each starting at 0, while an existing id adds the row's fee,
        /// expense and bill totals. Then the row's balance goes into each bucket whose range holds
        /// its DaysDiff, inclusive at both ends. With buckets 0–30 and 31–60, an invoice balance of
        /// 100 at DaysDiff 45 adds 100 to 31–60, and a payment balance of 40 at DaysDiff 10
        /// subtracts 40 from 0–30.
        /// </summary>
        private Dictionary<Guid, ARColumns> ProcessARReportRows(List<ARReportData> reportData, bool showDetails, List<ARReportsConfig.ConfigValue> listOfTags, string viewMode, Dictionary<Guid, ARColumns> rows, bool isClientGridMatterDetailMode)
        {
            foreach (ARReportData data in reportData)
            {
                if (data != null)
                {
                    ARColumns rowToUpdate;
                    if (!rows.TryGetValue(data.GetRowId(showDetails, viewMode, isClientGridMatterDetailMode), out rowToUpdate))
                    {
                        List<ARReportAdditionalColumn> additionalFields = new List<ARReportAdditionalColumn>();
                        foreach (ARReportsConfig.ConfigValue tag in listOfTags)
                        {
                            // A tag with no MaxValue is made open-ended with Int32.MaxValue.
                            additionalFields.Add(new ARReportAdditionalColumn() { Label = tag.Label, Value = 0, MinTime = tag.MinValue, MaxTime = tag.MaxValue ?? Int32.MaxValue });
                        }
                        rowToUpdate = new ARColumns(data, additionalFields);
                        rows.Add(data.GetRowId(showDetails, viewMode, isClientGridMatterDetailMode), rowToUpdate);
                    }
                    else
                    {
                        rowToUpdate.FeeTotal += data.FeeTotal;
                        rowToUpdate.ExpenseTotal += data.ExpenseTotal;
                        // combine all totals here, then subtract from the group as a whole (for group by invoice view)
                        rowToUpdate.BillTotal += data.BillTotal;
                    }
                    foreach (var tag in rowToUpdate.AdditionalFields)
                    {
                        // Each bucket is checked on its own, so overlapping tag ranges all receive
                        // the same balance.
                        if (data.DaysDiff >= tag.MinTime && data.DaysDiff <= tag.MaxTime)
                        {
                            // A payment's balance is subtracted; every other row adds its balance.
                            if (!data.IsPayment)
                            {
                                tag.Value += data.Balance;
                            }
                            else
                            {
                                tag.Value -= data.Balance;
                            }
                        }
                    }
                }
            }
            return rows;
        }

        #endregion

        /// <summary>
        /// Fills an invoice or statement model with the case label, the grid columns for the
        /// statement type, the matter's name and additional fields, and the bill-to contact and
        /// address. Grid columns are replaced only when settings exist for the given type;
        /// otherwise the model keeps the columns it had.
        /// </summary>
        public void GetFieldsForStatement(ref InvoiceModels.InvoiceModel model, InvoiceModels.StatementType statementType)
        {
            model.CaseLabel = _settings.MainSettings.InvoiceSettings.CaseLabel;
            // grid settings
            if (statementType == InvoiceModels.StatementType.TransactionHistory && _settings.TransactioHistoryGridSettings != null)
            {
                model.InvoiceGridSettings.Columns = _settings.TransactioHistoryGridSettings.Columns;
            }
            else if (statementType == InvoiceModels.StatementType.OpenItems && _settings.OpenItemsGridSettings != null)
            {
                model.InvoiceGridSettings.Columns = _settings.OpenItemsGridSettings.Columns;
            }
            else if (statementType == InvoiceModels.StatementType.StatementOfAccount && _settings.StatementOfAccountGridSettings != null)
            {
                model.InvoiceGridSettings.Columns = _settings.StatementOfAccountGridSettings.Columns;
            }
            else if (statementType == InvoiceModels.StatementType.Invoice && _settings.InvoiceGridSettings != null)
            {
                model.InvoiceGridSettings.Columns = _settings.InvoiceGridSettings.Columns;
            }
            //additional fields
            List<string> additionalFieldList = GetAdditionalMatterFieldsForInvoices();
            ObjectListResult objecListResult;
            // The matter is loaded with lookup suffixes removed from the field ids, and
            // AddMatterLookupToAdditionalFields puts them back on the returned fields.
            var request = new ObjectListRequest
            {
                ObjectIds = new List<Guid> {model.Case},
                ObjectType = (int) ObjectType.Matter,
                FieldIds = additionalFieldList
            };

            objecListResult = _requestManager.ObjectListRequest(request);
            if (objecListResult != null && !NorleNiaBase.CollectionIsNullOrEmpty(objecListResult.Objects))
            {
                // Only the first returned object is used, since the request names a single matter
                // id.
                var obj = objecListResult.Objects[0];
                model.Casename = obj.Name;
                model.AdditionalFields = obj.Fields;
                // Must run after AdditionalFields is set, because it rewrites those field ids and
                // reads the case alternate display from them.
                AddMatterLookupToAdditionalFields(ref model);
            }
            // Bill-to fields are copied whether or not the matter request returned anything.
            model.BillToInfo = GetBillToFieldsSettings(model.Case, true);
            model.CompanyName = model.BillToInfo.BillToCompanyName;
            model.CustomerName = model.BillToInfo.BillToContactName;
            model.CustomerAddress1 = model.BillToInfo.Address1;
            model.CustomerAddress2 = model.BillToInfo.Address2;
            model.City = model.BillToInfo.City;
            model.State = model.BillToInfo.State;
            model.Zipcode = model.BillToInfo.Zip;
            model.Phone = model.BillToInfo.BillToPhoneNumber;
        }

        /// <summary>
        /// Turns configured additional field ids that end in the invoice lookup suffix into
        /// matter-side ids by cutting off the suffix and the one separator character before it.
        /// With suffix EXT, "X,EXT" becomes "X". Ids without the suffix are left out. Nothing is
        /// returned when no additional fields are set or the invoice billable field id is not
        /// positive.
        /// </summary>
        private List<string> GetAdditionalMatterFieldsForInvoices()
        {
            var fieldIds = new List<string>();

            // Add the additional field Ids
            string additionalFields = Settings.MainSettings.InvoiceSettings.AdditionalFieldIds;
            if (!string.IsNullOrEmpty(additionalFields))
            {
                int invoiceField = Settings.MainSettings.InvoiceSettings.InvoiceBillableObjectFieldId;
                if (invoiceField > 0)
                {
                    string lookupExtension = NorleNiaBase.GetFieldId((int)ObjectType.Invoice, invoiceField);
                    // We can't add these fields to the matter load (since they will cause matter obj to get invoice obj), but we need to add a reference to them
                    foreach (var addField in additionalFields.Split(';'))
                    {
                        if (addField.EndsWith(lookupExtension))
                        {
                            // Removing lookupExtension.Length + 1 characters from the end also
                            // drops the comma that AddMatterLookupToAdditionalFields adds back.
                            fieldIds.Add(addField.Remove(addField.Length - (lookupExtension.Length + 1), (lookupExtension.Length + 1)));
                        }
                    }

                    // Find and remove the lookup for the case alternate display field
                    string caseAltDispFieldId = Settings.MainSettings.InvoiceSettings.CaseAlternateDisplayFieldId;
                    // The case alternate display field is added only when it ends with the suffix;
                    // a plain matter field id is not added here.
                    if (caseAltDispFieldId.EndsWith(lookupExtension))
                    {
                        fieldIds.Add(caseAltDispFieldId.Remove(caseAltDispFieldId.Length - (lookupExtension.Length + 1),
                            (lookupExtension.Length + 1)));
                    }
                }
            }

            return fieldIds;
        }

        /// <summary>
        /// Reverses GetAdditionalMatterFieldsForInvoices on the loaded fields. Each field id gets
        /// "," plus the invoice lookup suffix unless it already ends with it, so "X" becomes
        /// "X,EXT" and matches the configured form again. The field objects are changed in place.
        /// </summary>
        private void AddMatterLookupToAdditionalFields(ref InvoiceModels.InvoiceModel model)
        {
            if (model != null && !NorleNiaBase.CollectionIsNullOrEmpty(model.AdditionalFields) && Settings.MainSettings.InvoiceSettings.InvoiceBillableObjectFieldId > 0)
            {
                string lookupExtension = "," + NorleNiaBase.GetFieldId((int)ObjectType.Invoice, Settings.MainSettings.InvoiceSettings.InvoiceBillableObjectFieldId);
                foreach (var field in model.AdditionalFields)
                {
                    if (!field.FieldId.EndsWith(lookupExtension))
                    {
                        field.FieldId += lookupExtension;
                    }
                    //Get the Case Alternate Display Field
                    if (NorleNiaBase.StringsAreEqual(field.FieldId, Settings.MainSettings.InvoiceSettings.CaseAlternateDisplayFieldId))
                    {
                        // The comparison runs after the suffix is added, because the configured
                        // case alternate display id includes it. If several fields match, the last
                        // one is kept.
                        model.CaseAlternateDisplay = field.DisplayValue;
                    }
                }
            }
        }
    }
}
