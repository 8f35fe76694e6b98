// Stand-in for the Word interop types: Word is a host and is not reached here.
namespace Microsoft.Office.Interop.Word
{
    public interface Application { }

    public interface Document
    {
        void Save();
    }
}
