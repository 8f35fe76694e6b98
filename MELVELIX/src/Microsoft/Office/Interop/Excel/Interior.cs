/*
 * Dispatch-only COM view of an interior that exposes only Color at DispId 99. The value is passed
 * as a VARIANT and typed object, so the reading side must cast or convert the returned value
 * itself.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [Guid("00020870-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Interior
    {
        [DispId(99)]
        object Color
        {
            [DispId(99)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(99)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}
