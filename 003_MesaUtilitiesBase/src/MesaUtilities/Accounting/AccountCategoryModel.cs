using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// Account categories; the values are the category ids the server keeps for each account
    /// </summary>
    public enum AccountCategories
    {
    }

    /// <summary>
    /// An account with the categories it can be picked for
    /// </summary>
    public class AccountCategoryModel
    {
        public AccountCategoryModel()
        {
            AccountCategories = new List<int>();
        }

        public string AccountName { get; set; }
        public List<int> AccountCategories { get; set; }

        public AccountCategoryModel Clone()
        {
            return new AccountCategoryModel()
            {
                AccountName = this.AccountName,
                AccountCategories = new List<int>(this.AccountCategories)
            };
        }
    }

    /// <summary>
    /// A segment of segmented account numbers
    /// </summary>
    public class SegmentInformation
    {
    }

    /// <summary>
    /// The values a segment of account numbers can take
    /// </summary>
    public class SegmentValues
    {
    }
}
