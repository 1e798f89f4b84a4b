/*
 * Lists comparison operators for filters, with -1 as invalid.
 */
namespace MesaUtilities
{
    public enum LegacyOperatorType
    {
        Invalid = -1,
        Equals = 0,
        DoesNotEqual = 1,
        GreatherThan = 2,
        LessThan = 3,
        GreatherThanOrEqual = 4,
        LessThanOrEqual = 5,
        IsEmpty = 6,
        IsNotEmpty = 7,
        /// <summary>
        /// Values from 8 onward cover date-specific and boolean-specific comparisons.
        /// </summary>
        DateRange = 8,
        DateWildcard = 9,
        BooleanEquals = 10,
        BooleanDoesNotEqual = 11,
        CustomDate = 12
    }
}
