/*
 * Event info type that marks recurrence bars, passing the time range and row index to EventInfo
 * with 0 as the third argument.
 */
using Telerik.Windows.Controls.Scheduling;
using Telerik.Windows.Core;

namespace MELVELIX.Utilities
{
    internal class TimeLineRecurrenceEventInfo : EventInfo
    {
        public TimeLineRecurrenceEventInfo(Range<long> timeRange, int index)
            : base(timeRange, index, 0)
        {
        }
    }
}
