/*
 * Same shape as the activate handler: one Workbook argument marshalled as a COM interface and no
 * return value.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookDeactivateEventHandler")]
    public delegate void AppEvents_WorkbookDeactivateEventHandler([MarshalAs(UnmanagedType.Interface), In()] Workbook Wb);
}
