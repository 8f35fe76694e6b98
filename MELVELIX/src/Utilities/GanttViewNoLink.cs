/*
 * Link behaviour that refuses to start any link between Gantt tasks.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GanttView;
using Telerik.Windows.Controls.Scheduling;
using System.Windows;
using Telerik.Windows.Core;

namespace MELVELIX.Utilities
{
	public class GanttViewNoLink : SchedulingLinkBehavior
	{
		protected override bool CanStartLink(SchedulingLinkState state)
		{
			return false;
		}

		/// <summary>
		/// Creates this class when the freezable is cloned, so copies keep refusing links.
		/// </summary>
		protected override PlatformIndependentFreezable CreateInstanceOverride()
		{
			return new GanttViewNoLink();
		}
	}
}
