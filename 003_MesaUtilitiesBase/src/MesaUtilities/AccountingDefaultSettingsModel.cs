/*
 * Holds accounting settings for one object, together with its default-account slots, its account
 * list and an optional nested GlobalSettings model. Clone builds an independent copy: it clones
 * each DefaultAccountSettingsModel and AccountCategoryModel entry and clones GlobalSettings
 * recursively. MirrorValues, by contrast, copies only four settings and shares the
 * default-settings list. GetAccountListForCategory reads Accounts to return the accounts in one
 * category, sorted by name. DefaultAccountSettingsModel pairs a setting with an optional
 * CBKeyValuePair account and has its own Clone, and a subclass adds one extra string field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class AccountingSettingsModel
    {
        public bool IncludeAccounting { get; set; }
        public Guid? ObjectId { get; set; }
        public int ObjectType { get; set; }        
        public bool UseDefaultSettings { get; set; }
        public List<DefaultAccountSettingsModel> DefaultAccountSettings { get; set; }
        public List<AccountCategoryModel> Accounts { get; set; }
        public bool PageAccountingTables { get; set; }
        public bool IsBillingCodesStyle { get; set; }
        public bool IsCashBasis { get; set; }
        public string FirmNameForTrustChecks { get; set; }
        public AccountingSettingsModel GlobalSettings { get; set; }
        public int? AccountSettingsChangedChoice { get; set; }
        public string AccountSettingsChangedDate { get; set; }
        public int AccountingPeriodEndsMonth { get; set; }
        public int AccountingPeriodEndsDay { get; set; }
        public string ClosingDate { get; set; }
        public string OpeningDate { get; set; }
        public bool JournalEntriesIgnoreCommencementDate { get; set; }
        public bool ShowCurrencySymbolOnAccountingReports { get; set; }
        public string JournalEntryAutoNumber { get; set; }

        public int TorlaroAccountNumberMinDigits { get; set; }

        public bool Is1099Vendor { get; set; }
        public string Vendor1099Form { get; set; }
        public string VendorBoxValue { get; set; }
        public string VendorTaxID { get; set; }
        public string YTD1099Amount { get; set; }

        public string ExpenseAccountIds { get; set; }
        public bool AllSelected { get; set; }
        public bool TrackCategories { get; set; }

        /// <summary>
        /// Defaults: accounting off, default settings on, paging on, billing-codes style and cash
        /// basis on, a fiscal year ending on month 12 day 31, and empty (non-null) lists.
        /// </summary>
        public AccountingSettingsModel()
        {
            IncludeAccounting = false;
            ObjectId = null;
            UseDefaultSettings = true;
            PageAccountingTables = true;
            DefaultAccountSettings = null;
            IsBillingCodesStyle = true;
            IsCashBasis = true;
            DefaultAccountSettings = new List<DefaultAccountSettingsModel>();
            Accounts = new List<AccountCategoryModel>();
            GlobalSettings = null;
            AccountSettingsChangedChoice = null;
            AccountingPeriodEndsMonth = 12;
            AccountingPeriodEndsDay = 31;
            Is1099Vendor = false;
        }
        /// <summary>
        /// Both foreach loops throw if DefaultAccountSettings or Accounts has been set to null, so
        /// those lists must be non-null before cloning.
        /// </summary>
        public AccountingSettingsModel Clone()
        {
            AccountingSettingsModel settingsModel = new AccountingSettingsModel();

            settingsModel.IncludeAccounting = this.IncludeAccounting;
            settingsModel.ObjectId = this.ObjectId;
            settingsModel.ObjectType = this.ObjectType;
            settingsModel.UseDefaultSettings = this.UseDefaultSettings;

            settingsModel.DefaultAccountSettings = new List<DefaultAccountSettingsModel>();
            foreach (DefaultAccountSettingsModel model in this.DefaultAccountSettings)
            {
                settingsModel.DefaultAccountSettings.Add(model.Clone());
            }

            settingsModel.Accounts = new List<AccountCategoryModel>();
            foreach (AccountCategoryModel model in this.Accounts)
            {
                settingsModel.Accounts.Add(model.Clone());
            }

            settingsModel.PageAccountingTables = this.PageAccountingTables;
            settingsModel.IsBillingCodesStyle = this.IsBillingCodesStyle;
            settingsModel.IsCashBasis = this.IsCashBasis;

            settingsModel.FirmNameForTrustChecks = this.FirmNameForTrustChecks;

            // If the source has no GlobalSettings, the copy gets a fresh default model instead of
            // null, so a clone always has non-null GlobalSettings.
            settingsModel.GlobalSettings = new AccountingSettingsModel();
            if (this.GlobalSettings != null)
            {
                settingsModel.GlobalSettings = this.GlobalSettings.Clone();
            }
            settingsModel.AccountSettingsChangedChoice = this.AccountSettingsChangedChoice;
            settingsModel.AccountSettingsChangedDate = this.AccountSettingsChangedDate;
            settingsModel.AccountingPeriodEndsMonth = this.AccountingPeriodEndsMonth;
            settingsModel.AccountingPeriodEndsDay = this.AccountingPeriodEndsDay;
            settingsModel.ClosingDate = this.ClosingDate;
            settingsModel.OpeningDate = this.OpeningDate;
            settingsModel.JournalEntriesIgnoreCommencementDate = this.JournalEntriesIgnoreCommencementDate;
            settingsModel.ShowCurrencySymbolOnAccountingReports = this.ShowCurrencySymbolOnAccountingReports;
            settingsModel.JournalEntryAutoNumber = this.JournalEntryAutoNumber;
            settingsModel.TorlaroAccountNumberMinDigits = this.TorlaroAccountNumberMinDigits;
            settingsModel.Is1099Vendor = this.Is1099Vendor;
            settingsModel.Vendor1099Form = this.Vendor1099Form;
            settingsModel.VendorBoxValue = this.VendorBoxValue;
            settingsModel.VendorTaxID = this.VendorTaxID;
            settingsModel.YTD1099Amount = this.YTD1099Amount;
            settingsModel.ExpenseAccountIds = this.ExpenseAccountIds;
            settingsModel.AllSelected = this.AllSelected;
            settingsModel.TrackCategories = this.TrackCategories;
            return settingsModel;
        }

        /// <summary>
        /// Copies only these four settings. The DefaultAccountSettings list is assigned by
        /// reference, so adding to or removing from it through either model affects both, unlike
        /// Clone, which builds a new list.
        /// </summary>
        public void MirrorValues(AccountingSettingsModel model)
        {
            this.IsBillingCodesStyle=model.IsBillingCodesStyle;
            this.PageAccountingTables=model.PageAccountingTables;
            this.DefaultAccountSettings = model.DefaultAccountSettings;
            this.IsCashBasis=model.IsCashBasis;
        }

        /// <summary>
        /// Keeps accounts whose AccountCategories collection contains the enum's integer value,
        /// then sorts them by AccountName. It returns a new list on each call, and the result is
        /// empty if nothing matches.
        /// </summary>
        public List<AccountCategoryModel> GetAccountListForCategory(AccountCategories accountCategory)
        {
            return Accounts.Where(x=>x.AccountCategories.Contains((int)accountCategory)).OrderBy(x => x.AccountName).ToList();
        }
    }

    public class DefaultAccountSettingsModel
    {
        public int SettingId { get; set; }
        public string SettingName { get; set; }
        public string FriendlyName { get; set; }
        public CBKeyValuePair Account { get; set; }
        public string SettingType { get; set; }
        public AccountCategories AccountCategory { get; set; }
        public string Tooltip { get; set; }

        public DefaultAccountSettingsModel()
        {
            Account = null;
        }

        /// <summary>
        /// SettingType and Tooltip default to empty strings, and Account starts null until an
        /// account is assigned.
        /// </summary>
        public DefaultAccountSettingsModel(int id, string name, string friendlyName, string settingType = "", string tooltip = "")
        {
            SettingId = id;
            SettingName = name;
            FriendlyName = friendlyName;
            Account = null;
            SettingType = settingType;
            Tooltip = tooltip;
        }

        /// <summary>
        /// The copy always has a non-null Account: when the source has none, the copy gets an empty
        /// CBKeyValuePair with default Key and Value. Otherwise Key and Value are copied into a new
        /// pair, so later edits to the source pair do not reach the copy.
        /// </summary>
        public DefaultAccountSettingsModel Clone()
        {
            DefaultAccountSettingsModel newModel = new DefaultAccountSettingsModel();

            newModel.SettingId = this.SettingId;
            newModel.SettingName = this.SettingName;
            newModel.FriendlyName = this.FriendlyName;

            newModel.Account = new CBKeyValuePair();
            if (this.Account != null)
            {
                newModel.Account.Key = this.Account.Key;
                newModel.Account.Value = this.Account.Value;
            }
            newModel.SettingType = this.SettingType;
            newModel.AccountCategory = this.AccountCategory;
            newModel.Tooltip = this.Tooltip;

            return newModel;
        }
    }

    /// <summary>
    /// Adds only the ObjectsToShowOn string to the base setting. Its parameterless constructor
    /// leaves Account null, just as the base one does.
    /// </summary>
    public class UnitTestDefaultAccountSettingsModel : DefaultAccountSettingsModel
    {
        public string ObjectsToShowOn { get; set; }

        public UnitTestDefaultAccountSettingsModel() : base() { }
    }
}
