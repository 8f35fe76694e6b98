/*
 * Dispatch-only COM view of an Excel border that exposes only Weight, reached through IDispatch by
 * DispId 120 rather than by a vtable slot. The value crosses as a VARIANT, so it is typed object
 * and callers convert it themselves.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [Guid("00020854-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Border
    {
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
