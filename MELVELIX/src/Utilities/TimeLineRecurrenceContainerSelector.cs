/*
 * Picks the timeline container type: TimeLineRecurrenceEventInfo items get
 * TimeLineRecurrenceContainer, and every other item gets the default container type.
 */
using Telerik.Windows.Controls.GanttView;
using Telerik.Windows.Rendering.Virtualization;

namespace MELVELIX.Utilities
{
    internal class TimeLineRecurrenceContainerSelector : DefaultTimeLineContainerSelector
    {
        /// <summary>
        /// The identifier is created once and reused on every call.
        /// </summary>
        protected static readonly ContainerTypeIdentifier RecurrenceContainerType =
            ContainerTypeIdentifier.FromType<TimeLineRecurrenceContainer>();

        public override ContainerTypeIdentifier GetContainerType(object item)
        {
            if (item is TimeLineRecurrenceEventInfo)
            {
                return RecurrenceContainerType;
            }

            return base.GetContainerType(item);
        }
    }
}
