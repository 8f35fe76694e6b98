// Stand-in for the Word interop types: Word is a host and is not reached here.
namespace Microsoft.Office.Interop.Word
{
    public interface Application
    {
        Documents Documents { get; }
        bool Visible { get; set; }
        void Quit(object SaveChanges = null);
        event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
    }

    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);

    public interface Documents
    {
        Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null);
        Document Add(object Template = null);
    }

    public interface Document
    {
        string FullName { get; }
        Bookmarks Bookmarks { get; }
        InlineShapes InlineShapes { get; }
        void Save();
        void Close(object SaveChanges = null);
        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat);
    }

    public interface Bookmarks
    {
        Bookmark this[object Index] { get; }
        bool Exists(string Name);
    }

    public interface Bookmark
    {
        Range Range { get; }
    }

    public interface Range
    {
        string Text { get; set; }
    }

    public interface InlineShapes
    {
        object AddPicture(string FileName);
    }

    public enum WdExportFormat
    {
        wdExportFormatPDF = 17,
        wdExportFormatXPS = 18
    }
}
