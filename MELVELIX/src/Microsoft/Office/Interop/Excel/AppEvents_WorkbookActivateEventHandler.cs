/*
 * Delegate shape for an Excel application event handler that takes one Workbook, marshalled as a
 * COM interface.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookActivateEventHandler")]
    public delegate void AppEvents_WorkbookActivateEventHandler([MarshalAs(UnmanagedType.Interface), In()] Workbook Wb);
}
