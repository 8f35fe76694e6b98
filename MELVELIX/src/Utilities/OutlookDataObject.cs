/*
 * Wraps a WPF drag-and-drop data object so that mails and attachments dropped from Outlook can be
 * read as file names and byte streams. GetData answers "FileGroupDescriptorW" with names parsed
 * from the descriptor block, and "FileContents" with one MemoryStream per name, each fetched
 * through the COM IDataObject by index. Any other format goes straight to the wrapped object.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Reads mails and attachments dragged from Outlook: "FileGroupDescriptorW" gives the file
    /// names, "FileContents" one stream per file, fetched by index from the COM data object.
    /// Other formats are handed on to the wrapped data object.
    /// </summary>
    public class OutlookDataObject
    {
        /// <summary>
        /// Each descriptor is 592 bytes and its name starts 72 bytes in, leaving 520 bytes, or 260
        /// UTF-16 characters, for the zero-padded name.
        /// </summary>
        private const int DescriptorSize = 592;
        private const int NameOffset = 72;
        private readonly System.Windows.IDataObject _data;

        public OutlookDataObject(System.Windows.IDataObject data)
        {
            _data = data;
        }

        public object GetData(string format)
        {
            switch (format)
            {
                case "FileGroupDescriptorW":
                    return GetFileNames();
                case "FileContents":
                    var names = GetFileNames();
                    if (names == null) return null;
                    var streams = new MemoryStream[names.Length];
                    // Stream i is requested with lindex = i, so it lines up with name i.
                    for (int i = 0; i < names.Length; i++) streams[i] = GetFileContents(i);
                    return streams;
                default:
                    return _data.GetData(format);
            }
        }

        private string[] GetFileNames()
        {
            var stream = _data.GetData("FileGroupDescriptorW") as MemoryStream;
            if (stream == null) return null;
            var bytes = stream.ToArray();
            // The block starts with a 4-byte count, then the descriptors; the second name (i = 1)
            // starts at 4 + 592 + 72 = 668.
            int count = BitConverter.ToInt32(bytes, 0);
            var names = new string[count];
            for (int i = 0; i < count; i++)
            {
                int start = 4 + i * DescriptorSize + NameOffset;
                var name = Encoding.Unicode.GetString(bytes, start, DescriptorSize - NameOffset);
                // Cuts at the first NUL, since the rest of the fixed field is padding; a field
                // without NUL keeps all 260 characters.
                names[i] = name.Substring(0, name.IndexOf('\0') < 0 ? name.Length : name.IndexOf('\0'));
            }
            return names;
        }

        private MemoryStream GetFileContents(int index)
        {
            // Both media types are accepted, and the branch below reads whichever one the source
            // returns.
            var format = new FORMATETC
            {
                cfFormat = (short)DataFormats.GetDataFormat("FileContents").Id,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = index,
                ptd = IntPtr.Zero,
                tymed = TYMED.TYMED_ISTREAM | TYMED.TYMED_HGLOBAL
            };
            ((System.Runtime.InteropServices.ComTypes.IDataObject)_data).GetData(ref format, out STGMEDIUM medium);
            try
            {
                if (medium.tymed == TYMED.TYMED_ISTREAM)
                {
                    var comStream = (IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                    // Stat gives the stream's length, so one Read fills a buffer sized to the
                    // whole content.
                    comStream.Stat(out var stat, 0);
                    var buffer = new byte[stat.cbSize];
                    comStream.Read(buffer, buffer.Length, IntPtr.Zero);
                    return new MemoryStream(buffer);
                }
                // An HGLOBAL has to be locked to get a pointer to its bytes, and unlocked after
                // the copy.
                var size = (int)GlobalSize(medium.unionmember);
                var content = new byte[size];
                Marshal.Copy(GlobalLock(medium.unionmember), content, 0, size);
                GlobalUnlock(medium.unionmember);
                return new MemoryStream(content);
            }
            finally
            {
                // Runs after the bytes have been copied into managed arrays, so the returned
                // stream doesn't depend on the medium.
                ReleaseStgMedium(ref medium);
            }
        }

        [DllImport("kernel32.dll")] private static extern IntPtr GlobalLock(IntPtr handle);
        [DllImport("kernel32.dll")] private static extern bool GlobalUnlock(IntPtr handle);
        [DllImport("kernel32.dll")] private static extern UIntPtr GlobalSize(IntPtr handle);
        [DllImport("ole32.dll")] private static extern void ReleaseStgMedium(ref STGMEDIUM medium);
    }
}
