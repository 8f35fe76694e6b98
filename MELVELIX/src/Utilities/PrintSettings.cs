/*
 * Holds the colours and page orientation for printing and serves as base for the export settings;
 * orientation starts as portrait.
 */
namespace MELVELIX.Utilities
{
    using System.Windows.Media;
    using Telerik.Windows.Documents.Model;

    public class PrintSettings
    {
        public PrintSettings()
        {
            this.Orientation = PageOrientation.Portrait;
        }

        public Color GroupHeaderBackground { get; set; }
        public Color HeaderBackground { get; set; }
        public Color RowBackground { get; set; }
        public PageOrientation Orientation { get; set; }
    }
}
