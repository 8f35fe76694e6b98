// Stand-in for the Excel interop types that MELVELIX does not declare itself: Excel is a host and is not reached here.
// AppEvents_WorkbookBeforeCloseEventHandler stands here, not in MELVELIX's own interop folder (left out of its build),
// because Application.WorkbookBeforeClose is typed by it and this assembly cannot see MELVELIX's types.

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }
        bool Visible { get; set; }
        bool DisplayAlerts { get; set; }
        void Quit();
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
    }

    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);

    public interface Workbooks
    {
        Workbook Add(object Template = null);
        Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null);
    }

    public interface Workbook
    {
        string FullName { get; }
        Sheets Worksheets { get; }
        Names Names { get; }
        void Save();
        void SaveAs(object Filename = null);
        void Close(object SaveChanges = null);
        void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null);
    }

    public interface Sheets
    {
        object this[object Index] { get; }
        object Add();
    }

    public interface Worksheet
    {
        string Name { get; set; }
        Range Cells { get; }
        Range UsedRange { get; }
        Range get_Range(object Cell1, object Cell2 = null);
    }

    /// <summary>Font, Interior and Borders are typed object here; MELVELIX declares those interfaces itself.</summary>
    public interface Range
    {
        object this[object RowIndex, object ColumnIndex = null] { get; set; }
        object Value2 { get; set; }
        object Font { get; }
        object Interior { get; }
        object Borders { get; }
        Range EntireColumn { get; }
        object AutoFit();
    }

    public interface Names
    {
        Name Item(object Index = null, object IndexLocal = null, object RefersTo = null);
    }

    public interface Name
    {
        Range RefersToRange { get; }
    }

    public enum XlFixedFormatType
    {
        xlTypePDF = 0,
        xlTypeXPS = 1
    }

    public enum XlBorderWeight
    {
        xlHairline = 1,
        xlMedium = -4138,
        xlThick = 4,
        xlThin = 2
    }

    public enum XlBordersIndex
    {
        xlDiagonalDown = 5,
        xlDiagonalUp = 6,
        xlEdgeLeft = 7,
        xlEdgeTop = 8,
        xlEdgeBottom = 9,
        xlEdgeRight = 10,
        xlInsideVertical = 11,
        xlInsideHorizontal = 12
    }
}
