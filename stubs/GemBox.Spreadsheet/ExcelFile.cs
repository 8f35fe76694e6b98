// Stand-in for GemBox.Spreadsheet: opens, fills and saves .xlsx files through ClosedXML.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace GemBox.Spreadsheet
{
    /// <summary>Keeps the licence key it is given; it grants nothing by itself.</summary>
    public static class SpreadsheetInfo
    {
        private static string _licenseKey;
        public static void SetLicense(string licenseKey) => _licenseKey = licenseKey;
    }

    public class ExcelFile
    {
        private readonly XLWorkbook _workbook;
        private ExcelFile(XLWorkbook workbook) { _workbook = workbook; Worksheets = new ExcelWorksheetCollection(workbook); }
        public ExcelWorksheetCollection Worksheets { get; }
        /// <summary>
        /// Every path goes to ClosedXML, so only Open XML workbooks such as .xlsx load in this
        /// stub. GemBox.Spreadsheet also reads formats such as XLS, CSV and ODS, chosen by the
        /// extension.
        /// </summary>
        public static ExcelFile Load(string path) => new ExcelFile(new XLWorkbook(path));
        /// <summary>
        /// Saved only through ClosedXML's Open XML writer in this stub, whereas GemBox picks the
        /// output format, such as XLS, CSV or PDF, from the extension.
        /// </summary>
        public void Save(string path) => _workbook.SaveAs(path);
    }

    public class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private readonly XLWorkbook _workbook;
        internal ExcelWorksheetCollection(XLWorkbook workbook) { _workbook = workbook; }
        public IEnumerator<ExcelWorksheet> GetEnumerator() => _workbook.Worksheets.Select(w => new ExcelWorksheet(w)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Rows and columns count from 0, as in the library this stands in for.</summary>
    public class ExcelWorksheet
    {
        private readonly IXLWorksheet _sheet;
        internal ExcelWorksheet(IXLWorksheet sheet) { _sheet = sheet; NamedRanges = new NamedRangeCollection(sheet); Cells = new CellRange(sheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber)); }
        public NamedRangeCollection NamedRanges { get; }
        public CellRange Cells { get; }
        public ExcelColumnCollection Columns => new ExcelColumnCollection(_sheet);
        public ExcelRowCollection Rows => new ExcelRowCollection(_sheet);
        public int CalculateMaxUsedColumns() => _sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
    }

    /// <summary>Finds the names of the sheet, then the workbook names that point into it.</summary>
    public class NamedRangeCollection
    {
        private readonly IXLWorksheet _sheet;
        internal NamedRangeCollection(IXLWorksheet sheet) { _sheet = sheet; }
        public NamedRange this[string name]
        {
            get
            {
                var named = _sheet.NamedRanges.FirstOrDefault(n => n.Name == name) ?? _sheet.Workbook.NamedRanges.FirstOrDefault(n => n.Name == name);
                var range = named?.Ranges.FirstOrDefault(r => r.Worksheet == _sheet) ?? named?.Ranges.FirstOrDefault();
                return range == null ? null : new NamedRange(new CellRange(range));
            }
        }
    }

    public class NamedRange
    {
        internal NamedRange(CellRange range) { Range = range; }
        public CellRange Range { get; }
    }

    public class CellRange
    {
        private readonly IXLRange _range;
        internal CellRange(IXLRange range) { _range = range; }
        public ExcelCell this[int row, int column] => new ExcelCell(_range.Worksheet.Cell(row + 1, column + 1));
        public object Value { set => _range.Value = value; }
        public int FirstRowIndex => _range.RangeAddress.FirstAddress.RowNumber - 1;
        public CellStyle Style => new CellStyle(_range.Style);
        public CellRange GetSubrangeAbsolute(int firstRow, int firstColumn, int lastRow, int lastColumn) => new CellRange(_range.Worksheet.Range(firstRow + 1, firstColumn + 1, lastRow + 1, lastColumn + 1));
    }

    public class ExcelCell
    {
        private readonly IXLCell _cell;
        internal ExcelCell(IXLCell cell) { _cell = cell; }
        /// <summary>
        /// Write-only in this stub; GemBox's ExcelCell.Value can also be read.
        /// </summary>
        public object Value { set => _cell.Value = value; }
        public CellStyle Style => new CellStyle(_cell.Style);
    }

    public class CellStyle
    {
        private readonly IXLStyle _style;
        internal CellStyle(IXLStyle style) { _style = style; }
        public ExcelFont Font => new ExcelFont(_style.Font);
        public FillPattern FillPattern => new FillPattern(_style.Fill);
    }

    public class ExcelFont
    {
        private readonly IXLFont _font;
        internal ExcelFont(IXLFont font) { _font = font; }
        public bool Italic { get => _font.Italic; set => _font.Italic = value; }
    }

    public class FillPattern
    {
        private readonly IXLFill _fill;
        internal FillPattern(IXLFill fill) { _fill = fill; }
        public void SetSolid(SpreadsheetColor color) { _fill.PatternType = XLFillPatternValues.Solid; _fill.BackgroundColor = XLColor.FromArgb(color.R, color.G, color.B); }
    }

    public struct SpreadsheetColor
    {
        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }
        public static SpreadsheetColor FromArgb(int red, int green, int blue) => new SpreadsheetColor { R = (byte)red, G = (byte)green, B = (byte)blue };
    }

    public class ExcelColumnCollection
    {
        private readonly IXLWorksheet _sheet;
        internal ExcelColumnCollection(IXLWorksheet sheet) { _sheet = sheet; }
        public ExcelColumn this[int index] => new ExcelColumn(_sheet.Column(index + 1));
    }

    public class ExcelColumn
    {
        private readonly IXLColumn _column;
        internal ExcelColumn(IXLColumn column) { _column = column; }
        /// <summary>Fits the width to the cells from the first to the last row given; the scaling factor 1 keeps the measured width.</summary>
        public void AutoFit(double scaling, ExcelRow firstRow, ExcelRow lastRow)
        {
            _column.AdjustToContents(firstRow.Index + 1, lastRow.Index + 1);
            _column.Width *= scaling;
        }
    }

    public class ExcelRowCollection
    {
        private readonly IXLWorksheet _sheet;
        internal ExcelRowCollection(IXLWorksheet sheet) { _sheet = sheet; }
        /// <summary>
        /// In this stub the row carries only its index, without the cells, height or style that
        /// GemBox's ExcelRow has.
        /// </summary>
        public ExcelRow this[int index] => new ExcelRow(index);
        public int Count => _sheet.LastRowUsed()?.RowNumber() ?? 0;
    }

    public class ExcelRow
    {
        internal ExcelRow(int index) { Index = index; }
        public int Index { get; }
    }
}
