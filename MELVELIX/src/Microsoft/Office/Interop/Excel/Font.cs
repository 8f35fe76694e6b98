/*
 * Dispatch-only COM view of a font that exposes just Bold at DispId 96. Both accessors share that
 * id, so they map to property-get and property-put of one dispatch member, with the value passed
 * as a VARIANT object.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [Guid("0002084D-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Font
    {
        [DispId(96)]
        object Bold
        {
            [DispId(96)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(96)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}
