// Stand-in for Syncfusion.XlsIO (paid licence, not used): the workbook, worksheet and font of Syncfusion.XlsIO.
// A workbook is a ClosedXML XLWorkbook saved as .xlsx; a worksheet saved with a separator is written as CSV text.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public interface IWorkbook
    {
        IList<IWorksheet> Worksheets { get; }
        IFont CreateFont();
        void SaveAs(Stream stream);
        void Close();
    }

    public interface IWorksheet
    {
        string Name { get; set; }
        IRange Range { get; }
        IRange UsedRange { get; }
        IRange[] Rows { get; }
        void SaveAs(Stream stream, string separator);
        void SaveAs(Stream stream, string separator, Encoding encoding);
        void SetColumnWidth(int column, double width);
    }

    public interface IFont
    {
        bool Bold { get; set; }
        double Size { get; set; }
    }

    internal class Workbook : IWorkbook
    {
        private readonly XLWorkbook _book = new XLWorkbook();

        public Workbook(string[] names)
        {
            Worksheets = names.Select(n => (IWorksheet)new Worksheet(_book.Worksheets.Add(n))).ToList();
        }

        public IList<IWorksheet> Worksheets { get; }

        public IFont CreateFont() => new Font(null);

        public void SaveAs(Stream stream) => _book.SaveAs(stream);

        public void Close() => _book.Dispose();
    }

    internal class Worksheet : IWorksheet
    {
        private readonly IXLWorksheet _sheet;

        public Worksheet(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        // an .xlsx sheet name holds at most 31 characters: the callers name sheets after their reports, so a longer name keeps its first 31
        public string Name { get => _sheet.Name; set => _sheet.Name = value.Length > 31 ? value.Substring(0, 31) : value; }

        // cells are addressed through the indexers, from the sheet's first cell
        public IRange Range => new Range(_sheet.Range(1, 1, 1, 1));

        public IRange UsedRange => new Range(Used);

        private IXLRange Used => _sheet.RangeUsed() ?? _sheet.Range(1, 1, 1, 1);

        public IRange[] Rows
        {
            get
            {
                IXLRangeAddress used = Used.RangeAddress;
                return Enumerable.Range(used.FirstAddress.RowNumber, used.LastAddress.RowNumber - used.FirstAddress.RowNumber + 1)
                    .Select(r => (IRange)new Range(_sheet.Range(r, used.FirstAddress.ColumnNumber, r, used.LastAddress.ColumnNumber)))
                    .ToArray();
            }
        }

        public void SaveAs(Stream stream, string separator) => SaveAs(stream, separator, Encoding.UTF8);

        /// <summary>Writes the used range as text: one line a row, cells as displayed, quoted where they hold the separator, a quote or a line break</summary>
        public void SaveAs(Stream stream, string separator, Encoding encoding)
        {
            IXLRangeAddress used = Used.RangeAddress;
            using (var writer = new StreamWriter(stream, encoding, 1024, true))
            {
                for (int r = used.FirstAddress.RowNumber; r <= used.LastAddress.RowNumber; r++)
                {
                    var cells = new List<string>();
                    for (int c = used.FirstAddress.ColumnNumber; c <= used.LastAddress.ColumnNumber; c++)
                    {
                        string text = _sheet.Cell(r, c).GetFormattedString();
                        bool quote = text.Contains(separator) || text.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0;
                        cells.Add(quote ? "\"" + text.Replace("\"", "\"\"") + "\"" : text);
                    }
                    writer.Write(string.Join(separator, cells) + "\r\n");
                }
            }
        }

        public void SetColumnWidth(int column, double width) => _sheet.Column(column).Width = width;
    }

    /// <summary>A font made by the workbook (kept here) or the font of a range's style (kept on its cells)</summary>
    internal class Font : IFont
    {
        private readonly IXLStyle _style;
        private bool _bold;
        private double _size = 11;

        public Font(IXLStyle style)
        {
            _style = style;
        }

        public bool Bold
        {
            get => _style?.Font.Bold ?? _bold;
            set { if (_style != null) _style.Font.Bold = value; else _bold = value; }
        }

        public double Size
        {
            get => _style?.Font.FontSize ?? _size;
            set { if (_style != null) _style.Font.FontSize = value; else _size = value; }
        }
    }
}
