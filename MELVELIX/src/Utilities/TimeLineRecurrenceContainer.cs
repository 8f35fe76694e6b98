/*
 * Control that shows one recurrence bar on the timeline; setting DataItem makes the wrapped
 * GanttTask its DataContext, so bindings in its style resolve against the task.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Rendering;

namespace MELVELIX.Utilities
{
    class TimeLineRecurrenceContainer : Control, IDataContainer
    {
        private object dataItem;

        public TimeLineRecurrenceContainer()
        {
            // WPF looks up this control's default style by this type key.
            this.DefaultStyleKey = typeof(TimeLineRecurrenceContainer);
        }

        public object DataItem
        {
            get
            {
                return this.dataItem;
            }
            set
            {
                // A null value, or the item already set, is ignored, so DataContext stays with the
                // last real item.
                if (value != null && this.dataItem != value)
                {
                    this.dataItem = value;

                    var item = this.DataItem as TimeLineRecurrenceEventInfo;

                    this.DataContext = item.OriginalEvent;
                }
            }
        }
    }
}
