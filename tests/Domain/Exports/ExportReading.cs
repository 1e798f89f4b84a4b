using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ClosedXML.Excel;
using Domain;

namespace Tests.Domain.Exports
{
    /// <summary>
    /// Reads back what an export wrote: the first sheet of an .xlsx, or the rows of a CSV / Chrome River text
    /// </summary>
    public static class ExportReading
    {
        public static CBRestRequestManager Client(ServerFixture fixture)
        {
            // the exports format amounts and dates in the current culture
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            return fixture.LoggedInClient();
        }

        /// <summary>
        /// ToArray copies the whole buffer whatever the stream's position, so a stream the export
        /// left at its end can still be read.
        /// </summary>
        public static IXLWorksheet Sheet(MemoryStream stream) => new XLWorkbook(new MemoryStream(stream.ToArray())).Worksheet(1);

        /// <summary>The first row that holds the text in the given column, from the given row on</summary>
        public static IXLRow Row(this IXLWorksheet sheet, string text, int column = 1, int from = 1) =>
            sheet.RowsUsed().First(r => r.RowNumber() >= from && r.Cell(column).GetString() == text);

        public static double Number(this IXLRow row, int column) => row.Cell(column).GetDouble();

        /// <summary>The rows of a sheet or a text file, each cell as shown</summary>
        public static List<string[]> Rows(MemoryStream stream, string fileExt, char separator = ',')
        {
            if (fileExt == "xlsx")
            {
                var sheet = Sheet(stream);
                // Every row gets the width of the last used column, with empty cells as "", so all
                // arrays have equal length.
                var last = sheet.LastColumnUsed().ColumnNumber();
                // Starting at row 1 keeps list index = sheet row - 1, even when the top rows are
                // empty.
                return sheet.Rows(1, sheet.LastRowUsed().RowNumber())
                    .Select(r => Enumerable.Range(1, last).Select(c => r.Cell(c).GetFormattedString()).ToArray()).ToList();
            }
            var rows = new List<string[]>();
            // Each physical line is one row. A quoted value may hold the separator, but not a line
            // break.
            using (var reader = new StreamReader(new MemoryStream(stream.ToArray()), Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var cells = new List<string>();
                    var cell = new StringBuilder();
                    bool quoted = false;
                    for (int i = 0; i < line.Length; i++)
                    {
                        char c = line[i];
                        // Inside quotes, a doubled quote stands for one quote character.
                        if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
                        else if (c == '"') quoted = !quoted;
                        else if (c == separator && !quoted) { cells.Add(cell.ToString()); cell.Clear(); }
                        else cell.Append(c);
                    }
                    // The last cell is added after the loop, so "a,b," gives three cells and an
                    // empty line gives one empty cell.
                    cells.Add(cell.ToString());
                    rows.Add(cells.ToArray());
                }
            }
            return rows;
        }
    }
}
