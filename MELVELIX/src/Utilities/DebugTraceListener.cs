/*
 * Trace listener that ignores Write but calls Debugger.Break on every WriteLine, so each traced
 * line stops execution in the debugger.
 */
using System.Diagnostics;
using MELVELIX.Utilities;
using Utils = MELVELIX.Utilities.Utils;


namespace MELVELIX.Utilities 
{
	internal class DebugTraceListener : TraceListener
	{
		public override void Write(string message)
		{
		}


		public override void WriteLine(string message)
		{
			Debugger.Break();
		}
	}
}
