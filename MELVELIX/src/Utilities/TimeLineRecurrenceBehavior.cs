/*
 * Timeline behavior for the Gantt view that draws the occurrences of a recurring task on its own
 * row. A collapsed RecurrenceTask with at least one recurrence yields one
 * TimeLineRecurrenceEventInfo per recurrence. An expanded one yields nothing, and every other item
 * gets the default event infos. TimeLineRecurrenceContainerSelector then maps these event infos to
 * TimeLineRecurrenceContainer.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GanttView;
using Telerik.Windows.Controls.Scheduling;
using Telerik.Windows.Core;

namespace MELVELIX.Utilities
{

    internal class TimeLineRecurrenceBehavior : DefaultGanttTimeLineVisualizationBehavior
    {
        protected override IEnumerable<IEventInfo> GetEventInfos(TimeLineVisualizationState state, HierarchicalItem hierarchicalItem)
        {
            // A RecurrenceTask with zero recurrences falls through to the default handling, like
            // any ordinary task.
            if (hierarchicalItem.SourceItem is RecurrenceTask && (hierarchicalItem.SourceItem as RecurrenceTask).Recurrences.Count > 0)
            {
                if (!hierarchicalItem.IsExpanded)
                {
                    return this.GetAllChildren(state, hierarchicalItem.Index, hierarchicalItem);
                }
                // When expanded, the parent row returns an empty sequence, so no bars are drawn on
                // it.
                return Enumerable.Empty<IEventInfo>();
            }
            return this.GetTasks(state, hierarchicalItem);
        }

        private IEnumerable<IEventInfo> GetTasks(TimeLineVisualizationState state, HierarchicalItem hierarchicalItem)
        {
            foreach (IEventInfo eventInfo in base.GetEventInfos(state, hierarchicalItem))
            {
                yield return eventInfo;
            }
        }

        private IEnumerable<IEventInfo> GetAllChildren(TimeLineVisualizationState state, int index, HierarchicalItem hierarchicalItem)
        {
            RecurrenceTask recurringTask = hierarchicalItem.SourceItem as RecurrenceTask;
            if (recurringTask != null)
            {
                foreach (GanttTask recurrence in recurringTask.Recurrences)
                {
                    // Each recurrence's start and end are rounded by the state's Rounder, and the
                    // rounded bounds become a tick range.
                    IDateRange roundedRecurrence = state.Rounder.Round(new DateRange(recurrence.Start, recurrence.End));

                    Range<long> range = new Range<long>(roundedRecurrence.Start.Ticks, roundedRecurrence.End.Ticks);

                    // The parent's row index places all recurrences on one row; OriginalEvent
                    // keeps the GanttTask so the container can bind to it.
                    yield return new TimeLineRecurrenceEventInfo(range, hierarchicalItem.Index)
                    {
                        OriginalEvent = recurrence,
                    };
                }
            }
        }
    }
}
