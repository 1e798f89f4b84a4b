/*
 * Exports as pipe-delimited UTF-8 text, served as text/plain with a .txt extension and no title;
 * ProcessFinalValue turns each "|" in a value into "-" so no value can split into extra fields.
 */
using System.IO;
using System.Text;
using Syncfusion.XlsIO;

namespace Domain.GalreTec
{
    public class ChromeRiverExportStrategy : IExportStrategy
    {
        public bool DoesPrintTitle { get { return false; } }

        public void ConcludeWorkbook(ref MemoryStream memoryStream, ref ExcelEngine excelEngine,
            ref IWorkbook workbook, ref IWorksheet worksheet)
        {
            // Only this worksheet is written, and the save must come first because the workbook is
            // then closed and the engine disposed, leaving neither usable.
            worksheet.SaveAs(memoryStream, "|", Encoding.UTF8);
            workbook.Close();
            excelEngine.Dispose();
        }

        public void PrepareDownloadDetails(out string contentType, out string fileExt)
        {
            contentType = "text/plain";
            fileExt = "txt";
        }

        public string ProcessFinalValue(string cellValue)
        {
            // Chrome River requires no instances of the delimiter, so we need this replacement
            return cellValue.Replace("|", "-");
        }

    }
}
