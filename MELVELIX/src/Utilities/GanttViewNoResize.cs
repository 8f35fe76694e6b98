/*
 * Resize behaviour that blocks resizing of Gantt tasks: it refuses both the start of a resize and
 * the resize itself.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GanttView;
using Telerik.Windows.Controls.Scheduling;
using System.Windows;

namespace MELVELIX.Utilities
{
	public class GanttViewNoResize : SchedulingResizeBehavior
	{
		protected override bool CanResize(SchedulingResizeState state)
		{
			return false;
		}

		protected override bool CanStartResize(SchedulingResizeState state)
		{
			return false;
		}

	}
}
