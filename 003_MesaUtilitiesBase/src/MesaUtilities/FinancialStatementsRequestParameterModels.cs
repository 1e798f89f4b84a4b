/*
 * Three value types that turn enum members into records holding Name, Order and Description,
 * through implicit conversions. Name comes from the member's ToString, Order from its integer
 * value, and Description from NorleNiaBase.GetEnumDescription. The two statement structs also tag
 * each section as Income or Expense. Their == and != operators compare only Name, and their hash
 * code is Order.
 */
using System.Web;

namespace MesaUtilities
{
    public struct GLBudgetingSectionNameStruct
    {
        public string Name;
        public string Description;
        public int Order;

        public GLBudgetingSectionNameStruct(string name, int order, string description = "")
        {
            this.Name = name;
            this.Description = description;
            this.Order = order;
        }

        public static implicit operator GLBudgetingSectionNameStruct(GLBudgetingSectionNames v)
        {
            // A member whose integer value is 3 becomes a record with Order 3, named after the
            // member.
            return new GLBudgetingSectionNameStruct(v.ToString(), (int)v, NorleNiaBase.GetEnumDescription(v));
        }
    }

    public struct ProfitLossSectionNames
    {
        public AccountTypes? Account;
        public string Name;
        public string Description;
        public int Order;

        public ProfitLossSectionNames(string name, int order, AccountTypes? account, string description = "")
        {
            this.Name = name;
            this.Description = description;
            this.Order = order;
            this.Account = account;
        }

        public static implicit operator ProfitLossSectionNames(ProfitLossSectionEnum v)
        {
            // Only Income and OtherIncome map to the Income account type; every other member maps
            // to Expense.
            if (v == ProfitLossSectionEnum.Income || v == ProfitLossSectionEnum.OtherIncome)
            {
                return new ProfitLossSectionNames(v.ToString(), (int)v, AccountTypes.Income, NorleNiaBase.GetEnumDescription(v));
            }
            else
            {
                return new ProfitLossSectionNames(v.ToString(), (int)v, AccountTypes.Expense, NorleNiaBase.GetEnumDescription(v));
            }

        }

        /// <summary>
        /// Two nulls are equal, one null is unequal, and otherwise only Name is compared. Equals is
        /// not overridden, so Equals and hash-based collections use the default field-by-field
        /// struct comparison rather than this operator.
        /// </summary>
        public static bool operator ==(ProfitLossSectionNames? a, ProfitLossSectionNames? b)
        {
            return ((!a.HasValue) && (!b.HasValue) || (a.HasValue && b.HasValue) && (a.Value.Name == b.Value.Name));
        }

        public static bool operator !=(ProfitLossSectionNames? a, ProfitLossSectionNames? b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Returns Order, so records built from the same enum member get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Order;
        }
    }
    public struct StatementIncomeNameStruct
    {
        public AccountTypes? Account;
        public string Name;
        public string Description;
        public int Order;

        public StatementIncomeNameStruct(string name, int order, AccountTypes? account, string description = "")
        {
            this.Name = name;
            this.Description = description;
            this.Order = order;
            this.Account = account;
        }

        public static implicit operator StatementIncomeNameStruct(StatementIncomeSectionNames v)
        {
            // Only Revenue and OtherRevenue map to Income; all other sections map to Expense.
            if (v == StatementIncomeSectionNames.Revenue || v == StatementIncomeSectionNames.OtherRevenue)
            {
                return new StatementIncomeNameStruct(v.ToString(), (int)v, AccountTypes.Income, NorleNiaBase.GetEnumDescription(v));
            }
            else
            {
                return new StatementIncomeNameStruct(v.ToString(), (int)v, AccountTypes.Expense, NorleNiaBase.GetEnumDescription(v));
            }
        }

        /// <summary>
        /// Works the same way as the ProfitLossSectionNames operator: both null are equal,
        /// otherwise Names must match.
        /// </summary>
        public static bool operator ==(StatementIncomeNameStruct? a, StatementIncomeNameStruct? b)
        {
            return ((!a.HasValue) && (!b.HasValue) || (a.HasValue && b.HasValue) && (a.Value.Name == b.Value.Name));
        }

        public static bool operator !=(StatementIncomeNameStruct? a, StatementIncomeNameStruct? b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            return this.Order;
        }

    }
}
