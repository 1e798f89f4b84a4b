/*
 * Tests BillingHelper's trust bank transfers and products against the shared store. The transfer
 * test saves a trust-to-operating transfer, matches it to an outside transaction id, and reads it
 * back with its accounts and check. It then expects a zero amount to be refused. The product test
 * saves a product, puts it in use, changes it and lists it by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CBServer;
using Domain;
using MesaUtilities;
using Xunit;

namespace Tests.Domain.Billing
{
    public partial class BillingHelperTests
    {
        [Fact]
        public void TrustBankTransfer_IsSavedWithItsCheck_AndReadsBackWithItsAccountsAndPlaidMatch()
        {
            lock (_store.SyncRoot)
            {
                // The four accounts have types 1, 2 and 3, and the accounts list read back below
                // includes the type 2 account but leaves out the type 3 one.
                _store.Accounts.Add(new StoredAccount { Id = 601, Name = "Trust Bank", AccountTypeId = 1 });
                _store.Accounts.Add(new StoredAccount { Id = 602, Name = "Operating", AccountTypeId = 1 });
                _store.Accounts.Add(new StoredAccount { Id = 603, Name = "Client Trust Liability", AccountTypeId = 2 });
                _store.Accounts.Add(new StoredAccount { Id = 604, Name = "Fee Income", AccountTypeId = 3 });
            }
            var helper = NewHelper();
            var model = new TrustBankTransferSaveModel
            {
                AccountId = 602, TrustBankAccountId = 601, OperatingAccountId = 602, LiabilityAccountId = 603, Operation = "TrustToOperating",
                Amount = 250m, TransferDate = new DateTime(2024, 6, 3), ReferenceNumber = "T-100", PaymentType = "Check", CheckMemo = "fees earned"
            };

            var id = Guid.Parse(helper.SaveTrustBankTransfer(model).ID);
            // No transaction is matched until the match is saved.
            Assert.Equal("", helper.GetTrustBankTransfer(id).PlaidTransactionId);
            Assert.True(helper.SavePlaidTransactionMatch("plaid-42", id, 72));
            var read = helper.GetTrustBankTransfer(id);

            Assert.Equal(250m, read.Amount);
            // The transfer reads back from trust 601 to operating 602, with 603 as liability, all
            // as strings.
            Assert.Equal(("601", "602", "603"), (read.FromAccountId, read.ToAccountId, read.LiabilityAccountId));
            Assert.Equal(new DateTime(2024, 6, 3).ToShortDateString(), read.TransferDate);
            Assert.Equal(("T-100", "fees earned", "plaid-42"), (read.ReferenceNumber, read.CheckMemo, read.PlaidTransactionId));
            // The saved check carries the 250 in field 6102.
            Assert.Equal("250", _store.GetObject(read.CheckId.Value).Values[6102]);
            Assert.Contains(read.AccountsList, a => a.Key == "603" && a.Value == "Client Trust Liability");
            Assert.DoesNotContain(read.AccountsList, a => a.Key == "604");
            model.Amount = 0m;
            Assert.Throws<ValidationException>(() => helper.SaveTrustBankTransfer(model));
        }

        [Fact]
        public void Product_IsSavedAndListed_AndABillingCodeInUseKeepsItsType()
        {
            lock (_store.SyncRoot)
            {
                _store.ObjectTypes[31] = new ObjectTypeDefinition { ObjectType = 31, Name = "Product" };
                _store.Accounts.Add(new StoredAccount { Id = 701, Name = "Research Income", AccountTypeId = 3 });
            }
            _store.SetServerSetting("AccountingEnabled", "true");
            var helper = NewHelper();
            var product = new ProductModel { Name = "Legal research", ProductType = 1, Price = 150m, IncomeAccount = new CBKeyValuePair("701", "Research Income") };

            product.ObjectId = Guid.Parse(helper.SaveProduct(product, true).ID);
            // An entry naming the product in 3231 puts it in use before it is changed.
            Put(32, "research entry", new Dictionary<int, string> { { 3231, product.ObjectId.ToString() } });
            product.ProductType = 2;
            product.Price = 175m;
            helper.SaveProduct(product, true);

            // After the second save the product is still listed as type 1 but with price 175, so
            // the price change was kept and the type change was not.
            var listed = Assert.Single(helper.GetProducts(productType: 1), p => p.ObjectId == product.ObjectId);
            Assert.Equal(("Legal research", 175m), (listed.Name, listed.Price));
            Assert.Equal(("701", "Research Income"), (listed.IncomeAccount.Key, listed.IncomeAccount.Value));
            Assert.DoesNotContain(helper.GetProducts(productType: 2), p => p.ObjectId == product.ObjectId);
        }
    }
}
