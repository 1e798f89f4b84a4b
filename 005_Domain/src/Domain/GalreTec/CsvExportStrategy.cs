/*
 * Exports the worksheet as comma-delimited UTF-8 text, served as text/csv with a .csv extension,
 * reports that a title is printed, and passes cell values through unchanged.
 */
using Syncfusion.XlsIO;
using System.IO;


namespace Domain.GalreTec
{
    public class CsvExportStrategy : IExportStrategy
    {
        public bool DoesPrintTitle { get { return true; } }

        public void ConcludeWorkbook(ref MemoryStream memoryStream, ref ExcelEngine excelEngine,
            ref IWorkbook workbook, ref IWorksheet worksheet)
        {            
            // Saving must come before Close and Dispose, which leave the workbook and engine
            // unusable.
            worksheet.SaveAs(memoryStream, ",", System.Text.Encoding.UTF8);            
            workbook.Close();
            excelEngine.Dispose();
        }

        public void PrepareDownloadDetails(out string contentType, out string fileExt)
        {
            contentType = "text/csv";
            fileExt = "csv";
        }

        public string ProcessFinalValue(string cellValue)
        {
            return cellValue;
        }

    }
}
