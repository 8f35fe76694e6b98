/*
 * Dispatch-only COM collection of borders. Its default member, DispId 0, returns one Border for an
 * XlBordersIndex, and the collection also carries Weight at DispId 120, the same id that Border
 * uses. Deriving from IEnumerable lets foreach walk the collection, and IndexerName publishes the
 * C# indexer under the name _Default.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [Guid("00020855-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Borders : IEnumerable
    {
        [IndexerName("_Default")]
        [DispId(0)]
        Border this[[In()] XlBordersIndex Index]
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(120)]
        object Weight
        {
            [DispId(120)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(120)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [param: MarshalAs(UnmanagedType.Struct)]
            [param: In()]
            set;
        }
    }
}
