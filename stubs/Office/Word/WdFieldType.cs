// Stand-in for Microsoft Word (not rebuilt): the WdFieldType enumeration of Microsoft.Office.Interop.Word,
// with only the values the add-in uses. Field codes other than MERGEFIELD read from a file come in as wdFieldEmpty.
namespace Microsoft.Office.Interop.Word
{
    public enum WdFieldType
    {
        wdFieldEmpty = -1,
        wdFieldMergeField = 59,
    }
}
