/*
 * Exports the whole workbook as an .xlsx file, reports that a title is printed, and leaves cell
 * values unchanged.
 */
using Syncfusion.XlsIO;
using System.IO;

namespace Domain.GalreTec
{
    public class ExcelExportStrategy : IExportStrategy
    {
        public bool DoesPrintTitle { get { return true; } }

        public void ConcludeWorkbook(ref MemoryStream memoryStream, ref ExcelEngine excelEngine,
            ref IWorkbook workbook, ref IWorksheet worksheet)
        {
            // Autofitting runs on the used range just before saving, so columns and rows are sized
            // to all content already written; after the save the workbook is closed and the engine
            // disposed.
            worksheet.UsedRange.AutofitColumns();
            worksheet.UsedRange.AutofitRows();
            workbook.SaveAs(memoryStream);
            workbook.Close();
            excelEngine.Dispose();
        }

        public void PrepareDownloadDetails(out string contentType, out string fileExt)
        {
            contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            fileExt = "xlsx";
        }

        public string ProcessFinalValue(string cellValue)
        {
            return cellValue;
        }
    }
}
