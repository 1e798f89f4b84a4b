/*
 * Enumerates filter operators numbered from 0 in declaration order, most in positive and negated
 * pairs; inserting a member renumbers every later one.
 */
namespace Models.ExagoReportModels
{
    public enum ExagoFilterOperatorTypes
    {
        EqualTo,
        NotEqualTo,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        StartsWith,
        NotStartsWith,
        EndsWith,
        NotEndsWith,
        Contains,
        NotContains,
        Between,
        NotBetween,
        OneOf,
        NotOneOf
    }
}
