/*
 * Drag-and-drop behaviour that refuses every drag start, so Gantt tasks in a view using it cannot
 * be moved by dragging.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GanttView;
using Telerik.Windows.Controls.Scheduling;
using System.Windows;

namespace MELVELIX.Utilities
{
	public class GanttViewNoDrag : GanttDragDropBehavior
	{
		protected override bool CanStartDrag(SchedulingDragDropState state)
		{
			return false;
		}

	}
}
