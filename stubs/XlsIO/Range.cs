// Stand-in for Syncfusion.XlsIO (paid licence, not used): the cell range of Syncfusion.XlsIO, its style, borders and
// the enums the export code uses. A range is a ClosedXML range of the worksheet; the indexers address cells from the
// sheet's first cell, as Syncfusion's worksheet.Range[row, column] does.
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Only three alignments exist in this stub; Syncfusion's ExcelHAlign also has others, such as
    /// general, fill and justify.
    /// </summary>
    public enum ExcelHAlign
    {
        HAlignLeft,
        HAlignCenter,
        HAlignRight
    }

    /// <summary>
    /// Only the four outer edges exist in this stub; Syncfusion's ExcelBordersIndex also has
    /// diagonal and inside borders.
    /// </summary>
    public enum ExcelBordersIndex
    {
        EdgeTop,
        EdgeBottom,
        EdgeLeft,
        EdgeRight
    }

    /// <summary>
    /// Only three line styles exist in this stub; Syncfusion's ExcelLineStyle has more, such as
    /// none, dashed, dotted and thick.
    /// </summary>
    public enum ExcelLineStyle
    {
        Thin,
        Medium,
        Double
    }

    public interface IRange
    {
        IRange this[int row, int column] { get; }
        IRange this[int row, int column, int lastRow, int lastColumn] { get; }
        string Text { set; }
        double Number { set; }
        DateTime DateTime { set; }
        string NumberFormat { set; }
        string HtmlString { set; }
        ExcelHAlign HorizontalAlignment { set; }
        IStyle CellStyle { get; }
        int IndentLevel { set; }
        int LastRow { get; }
        IRange[] Columns { get; }
        void Merge();
        void AutofitColumns();
        void AutofitRows();
    }

    public interface IStyle
    {
        Color Color { set; }
        IFont Font { get; }
        ExcelHAlign HorizontalAlignment { set; }
        IBorders Borders { get; }
    }

    public interface IBorders
    {
        IBorder this[ExcelBordersIndex index] { get; }
    }

    public interface IBorder
    {
        ExcelLineStyle LineStyle { set; }
    }

    internal class Range : IRange, IStyle, IBorders
    {
        private readonly IXLRange _range;

        public Range(IXLRange range)
        {
            _range = range;
        }

        public IRange this[int row, int column] => this[row, column, row, column];

        public IRange this[int row, int column, int lastRow, int lastColumn] => new Range(_range.Worksheet.Range(row, column, lastRow, lastColumn));

        public string Text { set => _range.Value = value; }

        public double Number { set => _range.Value = value; }

        public DateTime DateTime { set => _range.Value = value; }

        public string NumberFormat { set => _range.Style.NumberFormat.Format = value; }

        /// <summary>Text with &lt;b&gt;, &lt;strong&gt;, &lt;i&gt;, &lt;em&gt; and &lt;span&gt; (a highlight, shown bold) as rich text</summary>
        public string HtmlString
        {
            set
            {
                IXLRichText richText = _range.FirstCell().GetRichText();
                richText.ClearText();
                int bold = 0, italic = 0;
                foreach (string part in Regex.Split(value, "(<[^>]*>)").Where(p => p.Length > 0))
                {
                    Match tag = Regex.Match(part, @"^<(/?)(\w+)");
                    if (!tag.Success)
                    {
                        richText.AddText(WebUtility.HtmlDecode(part)).SetBold(bold > 0).SetItalic(italic > 0);
                        continue;
                    }
                    int step = tag.Groups[1].Value == "/" ? -1 : 1;
                    switch (tag.Groups[2].Value.ToLowerInvariant())
                    {
                        case "b": case "strong": case "span": bold = Math.Max(0, bold + step); break;
                        case "i": case "em": italic = Math.Max(0, italic + step); break;
                    }
                }
            }
        }

        public ExcelHAlign HorizontalAlignment
        {
            set => _range.Style.Alignment.Horizontal = value == ExcelHAlign.HAlignCenter ? XLAlignmentHorizontalValues.Center
                : value == ExcelHAlign.HAlignRight ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.Left;
        }

        public IStyle CellStyle => this;

        public int IndentLevel { set => _range.Style.Alignment.Indent = value; }

        public int LastRow => _range.RangeAddress.LastAddress.RowNumber;

        public IRange[] Columns => _range.Columns().Select(c => (IRange)new Range(c.AsRange())).ToArray();

        public void Merge()
        {
            if (_range.RangeAddress.FirstAddress != _range.RangeAddress.LastAddress)
            {
                _range.Merge();
            }
        }

        public void AutofitColumns() => _range.Worksheet.Columns(_range.RangeAddress.FirstAddress.ColumnNumber, _range.RangeAddress.LastAddress.ColumnNumber).AdjustToContents();

        public void AutofitRows() => _range.Worksheet.Rows(_range.RangeAddress.FirstAddress.RowNumber, _range.RangeAddress.LastAddress.RowNumber).AdjustToContents();

        // the range's style

        Color IStyle.Color { set => _range.Style.Fill.BackgroundColor = XLColor.FromArgb(value.ToArgb()); }

        IFont IStyle.Font => new Font(_range.Style);

        IBorders IStyle.Borders => this;

        IBorder IBorders.this[ExcelBordersIndex index] => new Border(_range.Style.Border, index);
    }

    internal class Border : IBorder
    {
        private readonly IXLBorder _border;
        private readonly ExcelBordersIndex _edge;

        public Border(IXLBorder border, ExcelBordersIndex edge)
        {
            _border = border;
            _edge = edge;
        }

        public ExcelLineStyle LineStyle
        {
            set
            {
                XLBorderStyleValues style = value == ExcelLineStyle.Double ? XLBorderStyleValues.Double
                    : value == ExcelLineStyle.Medium ? XLBorderStyleValues.Medium : XLBorderStyleValues.Thin;
                switch (_edge)
                {
                    case ExcelBordersIndex.EdgeTop: _border.TopBorder = style; break;
                    case ExcelBordersIndex.EdgeBottom: _border.BottomBorder = style; break;
                    case ExcelBordersIndex.EdgeLeft: _border.LeftBorder = style; break;
                    default: _border.RightBorder = style; break;
                }
            }
        }
    }
}
