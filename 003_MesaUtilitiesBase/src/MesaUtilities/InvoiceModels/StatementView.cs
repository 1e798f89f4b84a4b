/*
 * Delivery choices start at 1: Download 1, ViewOnline 2, Both 3, and zero has no name.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum StatementView
    {
        [Description("Download")]
        Download = 1,
        [Description("View Online")]
        ViewOnline,
        [Description("Both")]
        Both
    }
}
