/*
 * Print settings extended with the target format for document export.
 */
using Telerik.Windows.Documents.Model;

namespace MELVELIX.Utilities
{
    public class ExportSettings : PrintSettings
    {
        public ExportFormat Format { get; set; }
    }
}
