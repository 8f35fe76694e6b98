/*
 * Builds a table document from the items of a RadGridView and either sends it to a printer or
 * shows it in a modal preview window. Both entry points use CreateDocument, which makes a bold
 * header row from HeaderText and one row per grid item, with cells read by CellValue along each
 * column's binding path. CreateRow applies the background colours from the settings. Print sizes
 * pages to the printable area of the chosen printer, and PrintPreview uses A4 sides, swapped for
 * landscape.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Model;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Prints the rows a RadGridView shows as a table with one column per visible bound column,
    /// in the colours and orientation of the settings.
    /// </summary>
    public static class PrintExtensions
    {
        // A4 in device-independent pixels (1/96 inch).
        private const double A4Width = 793.7;
        private const double A4Height = 1122.5;

        public static void Print(this RadGridView grid, PrintSettings settings)
        {
            var dlg = new PrintDialog();
            // The orientation is set on the ticket before ShowDialog, so the dialog opens with the
            // orientation from the settings.
            dlg.PrintTicket.PageOrientation = settings.Orientation == PageOrientation.Landscape ? System.Printing.PageOrientation.Landscape : System.Printing.PageOrientation.Portrait;
            // Cancelling returns before any document is built.
            if (dlg.ShowDialog() != true) return;
            // The page size is read after the dialog closes, so it matches the printer the user
            // chose.
            var doc = CreateDocument(grid, settings, dlg.PrintableAreaWidth, dlg.PrintableAreaHeight);
            dlg.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, "");
        }

        public static void PrintPreview(this RadGridView grid, PrintSettings settings)
        {
            var landscape = settings.Orientation == PageOrientation.Landscape;
            // Landscape swaps the sides, giving pages 1122.5 wide and 793.7 high.
            var doc = CreateDocument(grid, settings, landscape ? A4Height : A4Width, landscape ? A4Width : A4Height);
            new Window
            {
                Title = "Druckvorschau",
                Width = 900,
                Height = 700,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new FlowDocumentReader { Document = doc, ViewingMode = FlowDocumentReaderViewingMode.Page }
            }.ShowDialog();
        }

        /// <summary>
        /// The value a bound column shows for a row, read along its binding path, e.g.
        /// "Projekt.Content"; null when a step is missing.
        /// </summary>
        public static object CellValue(object item, GridViewBoundColumnBase column)
        {
            var path = column.DataMemberBinding?.Path?.Path;
            if (string.IsNullOrEmpty(path)) return null;
            // A null item or a missing property yields null, and the null-conditional chain keeps
            // it null for the remaining steps; for example, "Projekt.Content" with Projekt null
            // gives null.
            foreach (var name in path.Split('.'))
                item = item?.GetType().GetProperty(name)?.GetValue(item, null);
            return item;
        }

        public static string HeaderText(Telerik.Windows.Controls.GridViewColumn column) => (column.Header as TextBlock)?.Text ?? column.Header?.ToString();

        private static FlowDocument CreateDocument(RadGridView grid, PrintSettings settings, double width, double height)
        {
            // Only visible bound columns are used, and 64 and 67 iterate this same list, so every
            // row has exactly one cell per table column.
            var columns = grid.Columns.OfType<GridViewBoundColumnBase>().Where(c => c.IsVisible).ToList();
            var table = new Table { CellSpacing = 0 };
            foreach (var unused in columns) table.Columns.Add(new TableColumn());
            var rows = new TableRowGroup();
            table.RowGroups.Add(rows);
            rows.Rows.Add(CreateRow(columns.Select(HeaderText), settings.HeaderBackground, FontWeights.Bold));
            foreach (var item in grid.Items)
                rows.Rows.Add(CreateRow(columns.Select(c => string.Format("{0}", CellValue(item, c))), settings.RowBackground, FontWeights.Normal));
            // Setting ColumnWidth to the page width keeps the text in one column instead of
            // letting the document split the page into several.
            return new FlowDocument(table) { PageWidth = width, PageHeight = height, ColumnWidth = width, PagePadding = new Thickness(40), FontSize = 10, FontFamily = new FontFamily("Segoe UI") };
        }

        private static TableRow CreateRow(System.Collections.Generic.IEnumerable<string> texts, Color background, FontWeight weight)
        {
            // The background and weight set on the row apply to all of its cells.
            var row = new TableRow { Background = new SolidColorBrush(background), FontWeight = weight };
            foreach (var text in texts)
                row.Cells.Add(new TableCell(new Paragraph(new Run(text))) { BorderBrush = Brushes.LightGray, BorderThickness = new Thickness(0.5), Padding = new Thickness(2) });
            return row;
        }
    }
}
