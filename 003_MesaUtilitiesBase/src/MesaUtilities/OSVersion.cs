/*
 * Lists operating system versions, each with a Description attribute that gives its display name.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum OSVersion
    {
        [Description("Unknown")]
        Unknown = -1,
        /// <summary>
        /// The values do not follow release order: Windows8 is 5 while Windows7 is 15, so comparing
        /// the numbers does not tell which release came first.
        /// </summary>
        [Description("Windows 2000")]
        Windows2000 = 0,
        [Description("Windows XP")]
        WindowsXP = 1,
        [Description("Windows XP 64-bit")]
        WindowsXP_64 = 2,
        [Description("Windows 2003")]
        Windows2003 = 3,
        /// <summary>
        /// WindowsVista (4) and Vista (10) share the same description text, so the text alone
        /// cannot tell them apart.
        /// </summary>
        [Description("Windows Vista")]
        WindowsVista = 4,
        [Description("Windows 8")]
        Windows8 = 5,
        [Description("Windows Server 2012")]
        Windows2012 = 6,
        [Description("Windows 8.1")]
        Windows8_1 = 7,
        [Description("Windows Server 2012 R2")]
        Windows2012R2 = 8,
        [Description("Windows 2003 64-bit")]
        Windows2003_64 = 9,
        [Description("Windows Vista")]
        Vista = 10,
        [Description("Windows Vista 64-bit")]
        Vista_64 = 11,
        [Description("Windows 2008")]
        Windows2008 = 12,
        [Description("Windows 2008 64-bit")]
        Windows2008_64 = 13,
        [Description("Windows 7")]
        Windows7 = 14,
        [Description("Windows 7 64-bit")]
        Windows7_64 = 15,
        [Description("Windows 2008 R2 64-bit")]
        Windows2008R2_64 = 16
    }
}
