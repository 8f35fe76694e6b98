/*
 * Handler taking a Workbook and a ref bool Cancel; since Cancel is passed in and out, a value the
 * handler sets goes back to the caller.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookBeforeCloseEventHandler")]
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler([MarshalAs(UnmanagedType.Interface), In()] Workbook Wb, [Out(), In()] ref bool Cancel);
}
