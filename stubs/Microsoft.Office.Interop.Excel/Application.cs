// Stand-in for the Excel interop types that MELVELIX does not declare itself: Excel is a host and is not reached here.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }
    }

    public interface Workbooks { }

    public interface Workbook
    {
        void Save();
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
