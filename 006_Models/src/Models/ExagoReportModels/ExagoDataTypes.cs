/*
 * Enumerates field data types 0 to 10; each Description equals its member name.
 */
using System;
using System.ComponentModel;
using System.Web;

namespace Models.ExagoReportModels
{
    /// <summary>
    /// The explicit numbers keep each member's integer value fixed even if members are reordered;
    /// DataFieldModel.Type uses this enum.
    /// </summary>
    public enum ExagoDataTypes
    {
        [Description("String")]
        String = 0,
        [Description("Date")]
        Date = 1,
        [Description("DateTime")]
        DateTime = 2,
        [Description("Time")]
        Time = 3,
        [Description("Integer")]
        Integer = 4,
        [Description("Decimal")]
        Decimal = 5,
        [Description("Float")]
        Float = 6,
        [Description("Bit")]
        Bit = 7,
        [Description("Guid")]
        Guid = 8,
        [Description("Image")]
        Image = 9,
        [Description("Currency")]
        Currency = 10
    }
}
