// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of trust bank transfers (object type 72) with the accounts they pick from and their Plaid transaction matches,
// of billing products (object type 31: the list, the accounting flag, a billing code in use) and of the search of objects by
// field values (JobListHelper.FindDuplicate). Every answer is computed from the store and the request.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        // trust bank transfers (72), as BillingHelper.GetTrustBankTransfer reads them; a trust transaction's transfer (35:3572)
        private const int TransferAmount = 7201, TransferFromAccount = 7202, TransferToAccount = 7203, TransferDate = 7204, TransferTrustBank = 7205,
            TransferCheck = 7261, TransactionTransfer = 3572;
        // products (31): income and expense accounts, expense type (ProductExpenseTypes' descriptions) and LEDES code
        private const int ProductIncomeAccount = 3104, ProductExpenseAccount = 3105, ProductExpenseType = 3107, ProductLedesCode = 3108;

        #region Trust bank transfers

        /// <summary>
        /// Get_GetAccountsAsCBKeyValuePairs: [accountIds] -> [CBKeyValuePair{Key: account id, Value: its name}[]] by name: an id of 0 or
        /// more names that account, a negative id -n every account of account type n (AccountTypes: -1 current assets, -2 current
        /// liabilities). The other form, [account category, status filter], asks for categories the stand-in does not keep -> ErrorCode 1002.
        /// </summary>
        [WireMethod("Get_GetAccountsAsCBKeyValuePairs")]
        private JToken[] GetGetAccountsAsCBKeyValuePairs(RequestContext ctx)
        {
            if (!(ctx.Arg(0) is JArray ids))
                throw new CBServerException(ErrorCodes.BadParameter, "Get_GetAccountsAsCBKeyValuePairs: account categories are not kept; ask by account ids.");
            var wanted = Ints(ids);
            List<StoredAccount> accounts;
            lock (_store.SyncRoot)
                accounts = _store.Accounts.Where(a => wanted.Contains(a.Id) || (a.AccountTypeId > 0 && wanted.Contains(-a.AccountTypeId)))
                    .OrderBy(a => a.Name, StringComparer.OrdinalIgnoreCase).ToList();
            return Reply(new JArray(accounts.Select(a => (JToken)AccountPair(a.Id, a.Name))));
        }

        /// <summary>
        /// Set_SaveTrustBankTransfer: [TrustBankTransferSaveModel, checkRequiredFields, onlyValidate, writeCheck] -> [CBObjectData] of the new
        /// transfer (object type 72): the money goes to AccountId from the trust bank account (from the operating account when it goes to the
        /// trust bank); the trust transactions named are linked to it (3572). A zero amount is refused, and with checkRequiredFields an amount
        /// over the balance of the account it leaves (its trust transactions and transfers). With writeCheck a transfer paid by "Check" gets
        /// its check (object type 61); a Plaid transaction id is recorded as the transfer's match. onlyValidate saves nothing.
        /// </summary>
        [WireMethod("Set_SaveTrustBankTransfer")]
        private JToken[] SetSaveTrustBankTransfer(RequestContext ctx)
        {
            var m = ctx.Arg(0) as JObject ?? throw new CBServerException(ErrorCodes.BadParameter, "Set_SaveTrustBankTransfer: the transfer is missing.");
            var amount = (decimal?)m["Amount"] ?? 0m;
            var trustBank = (int?)m["TrustBankAccountId"] ?? 0;
            var to = (int?)m["AccountId"] ?? 0;
            var from = to == trustBank ? (int?)m["OperatingAccountId"] ?? 0 : trustBank;
            if (amount == 0m) throw CBServerException.Validation(new[] { "The amount of the transfer is required." });
            var balance = TransferAccountBalance(from);
            if (ctx.Bool(1) && amount > balance)
                throw CBServerException.Validation(new[] { $"The transfer of {Money(amount)} is more than the balance of {Money(balance)} of the account." });
            if (ctx.Bool(2)) return Reply(ObjectData(Guid.Empty, null, 72));

            var date = Wire.IsoDate(ParseDate((string)m["TransferDate"]) ?? DateTime.Today);
            var reference = (string)m["ReferenceNumber"];
            var toBePrinted = ((bool?)m["ToBePrinted"] ?? false).ToString();
            var reversalOf = Guid.TryParse((string)m["ReversalOf"] ?? "", out var r) && r != Guid.Empty ? r.ToString() : null;
            var transfer = _store.Put(72, null, new Dictionary<int, string>
            {
                { TransferAmount, Money(amount) }, { TransferFromAccount, TransferAccountText(from) }, { TransferToAccount, TransferAccountText(to) },
                { TransferDate, date }, { TransferTrustBank, TransferAccountText(trustBank) }, { 7206, (string)m["Operation"] },
                { 7207, TransferAccountText((int?)m["LiabilityAccountId"] ?? 0) }, { 7208, TransferAccountText((int?)m["OperatingAccountId"] ?? 0) },
                { 7209, reference }, { 7210, (string)m["PaymentType"] }, { ChkToBePrinted, toBePrinted }, { Description, (string)m["CheckMemo"] },
                { 7212, reversalOf }, { CBStore.NameItemType, string.IsNullOrEmpty(reference) ? (string)m["Operation"] : reference }
            });
            foreach (var transaction in Guids(m["TransactionIds"]).Select(_store.GetObject).Where(o => o != null && o.ObjectType == 35))
                _store.Put(35, transaction.Id, new Dictionary<int, string> { { TransactionTransfer, transfer.Id.ToString() } });
            if (ctx.Bool(3) && string.Equals((string)m["PaymentType"], "Check", StringComparison.OrdinalIgnoreCase))
            {
                var check = _store.Put(61, null, new Dictionary<int, string>
                {
                    { ChkDate, date }, { ChkAmount, Money(amount) }, { ChkNumber, reference }, { ChkBankAccount, TransferAccountText(from) }, { ChkToBePrinted, toBePrinted },
                    { Description, (string)m["CheckMemo"] }, { ChkTrustTransfer, transfer.Id.ToString() }, { CBStore.NameItemType, reference }
                });
                _store.Put(72, transfer.Id, new Dictionary<int, string> { { TransferCheck, check.Id.ToString() } });
            }
            var plaidId = (string)m["PlaidTransactionId"];
            if (!string.IsNullOrEmpty(plaidId))
                _store.SetPlaidMatch(new StoredPlaidMatch { PlaidTransactionId = plaidId, MatchedAccountId = trustBank, ObjectId = transfer.Id, ObjectType = 72, ObjectName = transfer.Name });
            return Reply(ObjectData(transfer.Id, transfer.Name, 72));
        }

        /// <summary>What an account holds: its trust transactions' credits less debits (35:3521), plus the transfers to it, less those from it.</summary>
        private decimal TransferAccountBalance(int accountId)
        {
            var key = accountId.ToString(CultureInfo.InvariantCulture);
            return _store.Find(35, 3521, key).Sum(o => _store.Amount(o, TransactionCredit) - _store.Amount(o, TransactionDebit))
                + _store.GetObjects(72).Sum(o => ((Value(o, TransferToAccount) == key ? 1 : 0) - (Value(o, TransferFromAccount) == key ? 1 : 0)) * _store.Amount(o, TransferAmount));
        }

        private static string TransferAccountText(int accountId) => accountId > 0 ? accountId.ToString(CultureInfo.InvariantCulture) : null;

        private static JObject AccountPair(int accountId, string name) =>
            Wire.Dto("CBKeyValuePair", "MesaUtilities", ("Key", accountId.ToString(CultureInfo.InvariantCulture)), ("Value", name));

        /// <summary>Plaid_GetTransactionIdForObject: [objectId] -> [the Plaid transaction id matched to the object, or null].</summary>
        [WireMethod("Plaid_GetTransactionIdForObject")]
        private JToken[] PlaidGetTransactionIdForObject(RequestContext ctx)
        {
            var objectId = ctx.Guid(0);
            return Reply(objectId.HasValue ? _store.GetPlaidTransactionId(objectId.Value) : null);
        }

        /// <summary>
        /// Plaid_AcceptTransactionMatches (Set): [PlaidMatchModel[], onlyValidate] -> [bool]: each object of each match is matched to the
        /// match's Plaid transaction (a former match of the object is replaced). false, and nothing recorded, when a match has no
        /// transaction id or names no object or one not in the store; onlyValidate records nothing.
        /// </summary>
        [WireMethod("Plaid_AcceptTransactionMatches")]
        private JToken[] PlaidAcceptTransactionMatches(RequestContext ctx)
        {
            var matches = (ctx.Arg(0) as JArray ?? new JArray()).OfType<JObject>().ToList();
            var records = matches.SelectMany(m => (m["CBObjects"] as JArray ?? new JArray()).OfType<JObject>().Select(o => new StoredPlaidMatch
            {
                PlaidTransactionId = (string)m["PlaidTransactionId"], MatchedAccountId = (int?)m["MatchedAccountId"] ?? 0,
                ObjectId = Guid.TryParse((string)o["GuidId"] ?? "", out var g) ? g : Guid.Empty, ObjectType = (int?)o["Type"] ?? 0, ObjectName = (string)o["Name"]
            })).ToList();
            if (matches.Count == 0 || matches.Any(m => string.IsNullOrEmpty((string)m["PlaidTransactionId"]) || !((m["CBObjects"] as JArray)?.Count > 0))
                || records.Any(x => _store.GetObject(x.ObjectId) == null))
                return Reply(false);
            if (!ctx.Bool(1)) records.ForEach(_store.SetPlaidMatch);
            return Reply(true);
        }

        #endregion

        #region Billing products

        /// <summary>
        /// Get_GetBillingProducts: [category, productType, expenseType, getIsInUse, DataTableRequestModel (optional)] -> [ProductModel[], total]:
        /// the products (object type 31) of that category (item 2), product type and expense type (-1: any), by name; the request model's
        /// start and length page them (the total counts them all). ProductModel has no member for getIsInUse: it adds nothing.
        /// </summary>
        [WireMethod("Get_GetBillingProducts")]
        private JToken[] GetGetBillingProducts(RequestContext ctx)
        {
            var category = ctx.Int(0) ?? -1;
            var productType = ctx.Int(1) ?? -1;
            var expenseType = ctx.Int(2) ?? -1;
            var page = ctx.Arg(4) as JObject;
            var products = _store.GetObjects(31)
                .Where(p => (category == -1 || Value(p, ClassItem) == category.ToString(CultureInfo.InvariantCulture))
                            && (productType == -1 || ProductTypeNumber(p) == productType) && (expenseType == -1 || ProductExpenseTypeNumber(p) == expenseType))
                .OrderBy(p => p.Name ?? "", StringComparer.OrdinalIgnoreCase).ToList();
            var length = (int?)page?["length"] ?? 0;
            var shown = products.Skip((int?)page?["start"] ?? 0).Take(length > 0 ? length : int.MaxValue);
            return Reply(new JArray(shown.Select(p => (JToken)ProductDto(p))), products.Count);
        }

        /// <summary>A product as ProductModel (ProductType 2 for "Expense", else 1; ExpenseType 2 "Soft Cost", 1 "Hard Cost"; accounts by id and name).</summary>
        private JObject ProductDto(StoredObject product) =>
            Wire.Dto("ProductModel", "MesaUtilities", ("ObjectId", product.Id), ("Name", product.Name), ("Description", Value(product, Description)),
                ("Price", _store.Amount(product, ProductPrice)), ("IsTaxable", ParseBool(Value(product, ProductIsTaxable), false)),
                ("ProductType", ProductTypeNumber(product)), ("ExpenseType", ProductExpenseTypeNumber(product)),
                ("Category", int.TryParse(Value(product, ClassItem), out var c) ? c : (int?)null), ("LEDESCode", Value(product, ProductLedesCode)),
                ("IncomeAccount", ProductAccountPair(product, ProductIncomeAccount)), ("ExpenseAccount", ProductAccountPair(product, ProductExpenseAccount)));

        private static int ProductTypeNumber(StoredObject product) => Value(product, ProductType) == "Expense" ? 2 : 1;

        private static int? ProductExpenseTypeNumber(StoredObject product) =>
            Value(product, ProductExpenseType) == "Soft Cost" ? 2 : Value(product, ProductExpenseType) == "Hard Cost" ? 1 : (int?)null;

        private JObject ProductAccountPair(StoredObject product, int itemType)
        {
            if (!int.TryParse(Value(product, itemType), out var id)) return null;
            return AccountPair(id, _store.GetAccount(id)?.Name);
        }

        /// <summary>Get_GetAccountingEnabled: [] -> [bool] from server setting AccountingEnabled (default false).</summary>
        [WireMethod("Get_GetAccountingEnabled")]
        private JToken[] GetGetAccountingEnabled(RequestContext ctx)
        {
            return Reply(ParseBool(_store.GetServerSetting("AccountingEnabled"), false));
        }

        /// <summary>Get_BillingCodeInUse: [productId] -> [bool] whether a billing entry (object type 32) names the product (3231).</summary>
        [WireMethod("Get_BillingCodeInUse")]
        private JToken[] GetBillingCodeInUse(RequestContext ctx)
        {
            var productId = ctx.RequiredGuid(0);
            return Reply(_store.Find(32, EntryProduct, productId.ToString()).Count > 0);
        }

        #endregion

        #region Objects by field values

        /// <summary>
        /// Get_GetObjectsByFieldsAndValues: [searchedObjectType, [{Key: "itemType" or "objectType:itemType", Value}], searchType (1 AND,
        /// 2 OR), objectType] -> [resultsId, rowCount]: the objects of the searched type whose fields hold the values (whole value, any
        /// case), all of them (AND) or any; for another objectType their parents of that type instead (an email address, 7, leads to its
        /// contact, 4), each once, by name.
        /// </summary>
        [WireMethod("Get_GetObjectsByFieldsAndValues")]
        private JToken[] GetGetObjectsByFieldsAndValues(RequestContext ctx)
        {
            var searchedType = ctx.RequiredInt(0);
            var searches = (ctx.Arg(1) as JArray ?? new JArray()).OfType<JObject>()
                .Select(kv => (Item: CBStore.ItemTypeOf((string)kv["Key"]), Value: (string)kv["Value"] ?? "")).ToList();
            var all = (ctx.Int(2) ?? 2) == 1;
            var objectType = ctx.Int(3) ?? searchedType;

            var found = _store.GetObjects(searchedType).Where(o => searches.Count > 0 && (all
                ? searches.All(s => string.Equals(Value(o, s.Item), s.Value, StringComparison.OrdinalIgnoreCase))
                : searches.Any(s => string.Equals(Value(o, s.Item), s.Value, StringComparison.OrdinalIgnoreCase))));
            var results = (objectType == searchedType ? found : found.Select(o => o.ParentId.HasValue ? _store.GetObject(o.ParentId.Value) : null))
                .Where(o => o != null && o.ObjectType == objectType).GroupBy(o => o.Id).Select(g => g.First())
                .OrderBy(o => o.Name ?? "", StringComparer.OrdinalIgnoreCase).ThenBy(o => o.Id).Select(o => o.Id).ToList();
            return Reply(_store.NewResultSet(results), results.Count);
        }

        #endregion
    }
}
