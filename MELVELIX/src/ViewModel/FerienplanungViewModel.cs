/*
 * Builds the Gantt rows for the holiday planning view of one location and lets a user approve or
 * reject a single absence. Update loads days with zero target hours, then turns each person's
 * absence entries into FerienItem periods and gathers them as Recurrences under one summary row
 * per person. It builds the same kind of row for each active temporary worker from the weekdays
 * that have no tempmatage record. getTasks and checkDateBackwards read _freieTage, which only
 * Update fills, so Update must run before them. GetMenuItems and MenuAction handle the approval
 * actions, which depend on the item's approval status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using Telerik.Windows.Controls.GanttView;
using System.Collections.ObjectModel;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using Telerik.Windows.Controls.Scheduling;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class FerienplanungViewModel : BaseViewModel
    {
        /// <summary>
        /// Days with zero target hours, from a week back to three months ahead; checkDateBackwards
        /// treats these days as bridgeable gaps inside an absence period.
        /// </summary>
        private List<stdpt> _freieTage;

        public FerienplanungViewModel()
        {
            this.ViewModelSecName = "FerienplanungViewModel";
            this.LoadSecurity();
            Tasks = new ObservableCollection<GanttTask>();
            this.timeLineRecurrenceBehavior = new TimeLineRecurrenceBehavior();
        }

        public void Update(int standortId = 1)
        {
            var date = DateTime.Now;
            this._freieTage = DBService.BDE.stdpt.Where(t => t.stdpt_datum >= date.AddDays(-7) && t.stdpt_datum <= date.AddMonths(3) && t.stdpt_sollstd == 0).ToList();

            Tasks.Clear();

            var eintraege = new List<GanttTask>();

            // An entry counts as absence when std_absenzfreigabe is above zero or
            // txt_produktiv_sys is "absenz"; there is no upper date bound, so later entries widen
            // the visible range.
            var termine = DBService.BDE.v_std_alle
                .Where(f => f.std_datum >= date.AddDays(-7) && (f.std_absenzfreigabe>0 || f.txt_produktiv_sys == "absenz")).ToList();

            // The range ends at least one month ahead, otherwise one week after the last entry.
            // For example, today Jan 1 with a last entry on Mar 10 gives Mar 17; a last entry on
            // Jan 15 gives Feb 1.
            DateTime? maxDay = termine.OrderByDescending(a => a.std_datum).FirstOrDefault()?.std_datum;
            if (maxDay == null || maxDay < date.AddMonths(1))
            {
                maxDay = date.AddMonths(1);
            }
            else
            {
                maxDay = maxDay.Value.AddDays(7d);
            }
            this.VisibleRange = new DateRange(date.AddDays(-7), maxDay.Value);

            foreach (var perId in termine.Select(f => f.per_id).Distinct())
            {
                // Uses the registration valid right now; a person without one falls back to
                // location 1, so the default standortId includes them.
                var perreg = DBService.BDE.perreg.Where(p => p.per_id == perId && p.perreg_von <= DateTime.Now && 
                    (  p.perreg_bis == null || p.perreg_bis >= DateTime.Now)).FirstOrDefault();
                var standort = perreg?.standort_id ?? 1;
                if (standort != standortId) continue;

                // Entries are sorted by date because getTasks only ever extends a period forward.
                List<FerienItem> ferienTask = getTasks(termine.Where(t => t.per_id == perId).OrderBy(d => d.std_datum).ToList(), standortId);
                if (ferienTask.Count == 0) continue;
                // The summary row takes its title from the first period and spans from the
                // earliest start to the latest end; each period is added to its Recurrences.
                FerienItem gt = new FerienItem();
                gt.Temporaer = false;
                gt.Title = ferienTask.First().Title;
                gt.Start = ferienTask.Min(t => t.Start);
                gt.End = ferienTask.Max(t => t.End);

                foreach(var tsk in ferienTask)
                {
                    gt.Recurrences.Add(tsk);
                }
                eintraege.Add(gt);
            }

            // The tempmatage records mark days that are excluded from a temporary worker's row.
            var tempmaEntries = DBService.BDE.tempma.Where(t => t.tempma_aktiv == true).ToList();
            var tempmaTage = DBService.BDE.tempmatage.Where(t => t.tempmatage_datum >= date.AddDays(-7)).ToList();
            foreach (var tempMa in tempmaEntries)
            {
                var standort = (DBService.BDE.perreg.Where(p => p.per_id == tempMa.per_id && p.perreg_von <= DateTime.Now && (p.perreg_bis == null || p.perreg_bis >= DateTime.Now)).FirstOrDefault())?.standort_id ?? 1;
                if (standort != standortId) continue;

                List<GanttTask> aktTasks = new List<GanttTask>();

                FerienItem aktMa = null;
                // Walks each weekday from a week back to maxDay and collects the days without a
                // tempmatage record for this worker into runs of consecutive days.
                for (var aktTag = date.AddDays(-7); aktTag <= maxDay.Value; aktTag = aktTag.AddDays(1))
                {
                    if (aktTag.DayOfWeek == DayOfWeek.Saturday || aktTag.DayOfWeek == DayOfWeek.Sunday) continue;
                    // aktTag still carries the current time of day, so the comparison uses its
                    // Date.
                    if ((tempmaTage.Where(t => t.tempma_id == tempMa.tempma_id && t.tempmatage_datum == aktTag.Date)).Count() == 0)
                    {
                        if (aktMa == null)
                        {
                            aktMa = new FerienItem();
                            aktMa.Temporaer = true;
                            aktMa.Title = tempMa.tempma_vorname + " " + tempMa.tempma_name + " (temp)";
                            aktMa.Start = aktTag.Date;
                            aktMa.End = Utils.getEndOfDay(aktTag.Date);
                            aktTasks.Add(aktMa);
                        }
                        else
                        {
                            // Weekends are skipped, so Friday to Monday is a gap of 3 days and
                            // starts a new period. Extending sets End to end of day; the next
                            // day's difference is still measured from the date.
                            if ((aktTag.Date - aktMa.End.Date).Days == 1)
                            {
                                aktMa.End = Utils.getEndOfDay(aktTag.Date);
                            }
                            else
                            {
                                aktMa = new FerienItem();
                                aktMa.Temporaer = true;
                                aktMa.Title = tempMa.tempma_vorname + " " + tempMa.tempma_name + " (temp)";
                                aktMa.Start = aktTag.Date;
                                aktMa.End = Utils.getEndOfDay(aktTag.Date);
                                aktTasks.Add(aktMa);
                            }
                        }
                    }
                }
                // Workers with a record on every weekday in the range get no row.
                if (aktTasks.Count == 0) continue;
                FerienItem ft = new FerienItem();
                ft.Temporaer = true;
                ft.Title = tempMa.tempma_vorname + " " + tempMa.tempma_name + " (temp)";
                ft.Start = aktTasks.Min(t => t.Start);
                ft.End = aktTasks.Max(t => t.End);

                foreach (var tsk in aktTasks)
                {
                    ft.Recurrences.Add(tsk);
                }
                eintraege.Add(ft);
            }
            Tasks.AddRange(eintraege);
        }

        /// <summary>
        /// Returns an empty list when the model is read-only or the selection is not exactly one
        /// FerienItem. A pending item offers both actions, an approved one only rejection, and a
        /// refused one only approval.
        /// </summary>
        public IEnumerable GetMenuItems(IList selectedItems)
        {
            List<ContextMenuItem> menuItems = new List<ContextMenuItem>();
            if (Sec.IsModelReadOnly) return menuItems;
            if (selectedItems.Count == 1)
            {
                if (selectedItems[0] is FerienItem item)
                {
                    switch (item.FreigabeStatus)
                    {
                        case FerienItem.freigabeStatus.Freigabe_noch_nicht_erteilt:
                            menuItems.Add(new ContextMenuItem { Text = "genehmigen", Action = ContextMenuActions.Ferienplanung_genehmigen, IconPath = "../images/check.png" });
                            menuItems.Add(new ContextMenuItem { Text = "ablehnen", Action = ContextMenuActions.Ferienplanung_ablehnen, IconPath = "../images/delete.png" });
                            break;
                        case FerienItem.freigabeStatus.Freigabe_erteilt:
                            // When hatFreigegebeneStunden returns true, an approved absence offers
                            // no actions at all.
                            if (item.hatFreigegebeneStunden()) return menuItems;
                            menuItems.Add(new ContextMenuItem { Text = "ablehnen", Action = ContextMenuActions.Ferienplanung_ablehnen, IconPath = "../images/delete.png" });
                            break;
                        case FerienItem.freigabeStatus.Freigabe_verweigert:
                            menuItems.Add(new ContextMenuItem { Text = "genehmigen", Action = ContextMenuActions.Ferienplanung_genehmigen, IconPath = "../images/check.png" });
                            break;
                    }
                }
            }
            return menuItems;
        }

        /// <summary>
        /// Applies the chosen status to the single selected FerienItem and then has the main window
        /// view model recheck the plan.
        /// </summary>
        public void MenuAction(ContextMenuItem menuItem, IList selectedItems)
        {
            switch (menuItem.Action)
            {
                case ContextMenuActions.Ferienplanung_genehmigen:
                    if (selectedItems.Count == 1)
                    {
                        if (selectedItems[0] is FerienItem item)
                        {
                            item.setStatus(FerienItem.freigabeStatus.Freigabe_erteilt);
                        }
                    }
                    break;
                case ContextMenuActions.Ferienplanung_ablehnen:
                    if (selectedItems.Count == 1)
                    {
                        if (selectedItems[0] is FerienItem item)
                        {
                            if(item.FreigabeStatus == FerienItem.freigabeStatus.Freigabe_erteilt)
                            {
                                // If the user declines, the method returns before
                                // CheckFerienplanung runs.
                                if (!BDEMessage.ShowQuestion("Diese Absenz wurde schon freigegeben. Soll die Freigabe wirklich widerrufen werden?")) return;
                            }
                            item.setStatus(FerienItem.freigabeStatus.Freigabe_verweigert);
                        }
                    }
                    break;
            }
            // Runs for every action value that gets past the confirmation, even when nothing was
            // changed.
            Utils.mainWindowViewModel.CheckFerienplanung(null, null);
        }

        public ObservableCollection<GanttTask> Tasks
        {
            get;
            set;
        }

        /// <summary>
        /// Created in the constructor and exposed through TimeLineRecurrenceBehavior.
        /// </summary>
        private ITimeLineVisualizationBehavior timeLineRecurrenceBehavior;
        private DateRange _visibleRange;
        public DateRange VisibleRange
        {
            get
            {
                return this._visibleRange;
            }
            set
            {
                this._visibleRange = value;
                this.OnPropertyChanged(() => this.VisibleRange);
            }
        }
        public ITimeLineVisualizationBehavior TimeLineRecurrenceBehavior
        {
            get
            {
                return this.timeLineRecurrenceBehavior;
            }
            set
            {
                // Assigning the same instance raises no change notification.
                if (this.timeLineRecurrenceBehavior == value)
                {
                    return;
                }
                this.timeLineRecurrenceBehavior = value;
                this.OnPropertyChanged(() => this.TimeLineRecurrenceBehavior);
            }
        }

        /// <summary>
        /// Splits one person's date-sorted entries into periods. A new period starts when the work
        /// type or approval status differs from the current one, or when the date is neither the
        /// next day nor separated only by free days. For example, a Friday entry followed by a
        /// Monday entry joins the same period if Saturday and Sunday are in _freieTage for the
        /// location.
        /// </summary>
        private List<FerienItem> getTasks(List<v_std_alle> termine, int standortId)
        {
            List<FerienItem> tasks = new List<FerienItem>();
            FerienItem aktItem = null;
            foreach (var l in termine)
            {
                // The enum value of FreigabeStatus is compared directly with std_absenzfreigabe,
                // so the enum values must match the stored numbers.
                if (aktItem == null || l?.arbeitsart_name != aktItem.Art || l?.std_absenzfreigabe != (int)aktItem.FreigabeStatus)
                {
                    aktItem = new FerienItem(l, l.arbeitsart_name);
                    aktItem.addStd(l);
                    tasks.Add(aktItem);
                }
                else if (l.std_datum.Date == aktItem.End.Date.AddDays(1) || checkDateBackwards(aktItem.End, l.std_datum.Date, standortId))
                {
                    // End moves to the end of the entry's day, so the next day check keeps
                    // comparing whole dates.
                    aktItem.End = Utils.getEndOfDay(l.std_datum);
                    aktItem.addStd(l);
                }
                else
                {
                    aktItem = new FerienItem(l, l.arbeitsart_name);
                    aktItem.addStd(l);
                    tasks.Add(aktItem);
                }
            }

            return tasks;
        }

        /// <summary>
        /// Returns true only if every day strictly between the two dates is a free day for the
        /// location. Days outside the window loaded into _freieTage count as not free.
        /// </summary>
        private bool checkDateBackwards(DateTime before, DateTime after, int standortId)
        {
            before = Utils.getStartOfDay(before);
            after = Utils.getStartOfDay(after);

            for (var aktTag = before.AddDays(1); aktTag < after; aktTag = aktTag.AddDays(1))
            {
                // stdpt_datum must equal the day start exactly; a free day stored with a time part
                // would not match.
                if (this._freieTage.Where(t => t.standort_id == standortId && t.stdpt_datum == aktTag).Count() == 0) return false;
            }
            return true;
        }
    }
}
