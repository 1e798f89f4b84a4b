/*
 * Contract for an Excel export strategy over Syncfusion XlsIO: whether a title is printed,
 * finishing the workbook, the download type, and per-cell value processing.
 */
using Syncfusion.XlsIO;
using System.IO;

namespace Domain.GalreTec
{
    public interface IExportStrategy
    {
        bool DoesPrintTitle { get; }

        void ConcludeWorkbook(ref MemoryStream memoryStream, ref ExcelEngine excelEngine, ref IWorkbook workbook, ref IWorksheet worksheet);

        void PrepareDownloadDetails(out string contentType, out string fileExt);

        string ProcessFinalValue(string cellValue);
    }
}
