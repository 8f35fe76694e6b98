/*
 * A Gantt task holding FerienItem entries as recurrences; both constructors create the observable
 * list, so it is never null, and outside code adds to it through addRecurrence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls.GanttView;

namespace MELVELIX.Utilities
{
    class RecurrenceTask : GanttTask
    {
        public RecurrenceTask()
        {
            Recurrences = new ObservableCollection<GanttTask>();
        }

        public RecurrenceTask(DateTime start, DateTime end, string title)
            : base(start, end, title)
        {
            Recurrences = new ObservableCollection<GanttTask>();
        }

        public IList<GanttTask> Recurrences { get; private set; }

        public void addRecurrence(FerienItem recurrence)
        {
            // Duplicates are not checked.
            Recurrences.Add(recurrence);
        }
    }
}
