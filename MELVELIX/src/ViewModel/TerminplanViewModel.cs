/*
 * Builds and edits a Gantt schedule for one project structure. The constructor reads the article
 * tree from v_projartikel, computes target hours on its leaves, groups them by section and work
 * type, merges saved terminplantask rows and booked hours from std, and turns the result into
 * Tasks: section tasks holding work-type tasks, which hold split parts when several rows exist.
 * Menu actions rename, split and delete parts and persist through SaveTask, keeping Termine in
 * step with the database. GetEndDate and GetStartDate turn work hours into calendar spans that
 * skip weekends, and SliderValue, PixelLenght and VisibleRange drive the zoom.
 */
namespace MELVELIX.ViewModel
{
    using BDEModel;
    using MELVELIX.Service;
    using MELVELIX.Utilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GanttView;
    using Telerik.Windows.Controls.Scheduling;

    public class TerminplanViewModel : BaseViewModel
    {
        private TerminplanTask _selectedTask;
        private VisibleRange _visibleRange;
        /// <summary>
        /// Base time per pixel as given to the setter; the PixelLenght getter scales it by the
        /// slider and may shorten it further.
        /// </summary>
        private TimeSpan _pixelLenght;
        private double _sliderValue;
        /// <summary>
        /// Flat list of the structure's articles, loaded once in the constructor; InitStundenRek
        /// searches it for each node's children.
        /// </summary>
        private List<v_projartikel> _allArtikel = null;
        private int _projstruktId;

        public ObservableCollection<TerminplanTask> Tasks { get; set; } = null;

        public Int64 VisibleArea { get; set; } = 0;

        /// <summary>
        /// Set from outside; SliderValue skips its scroll-viewer check while either is null.
        /// </summary>
        public Grid MainGrid { get; set; } = null;
        public RadGanttView GanttView { get; set; } = null;
        /// <summary>
        /// Saved rows of this structure as loaded in the constructor. SaveTask and the split and
        /// delete actions add and remove rows here as they change the database, so lookups by
        /// terminplantask_id use this list.
        /// </summary>
        public List<terminplantask> Termine { get; set; } = null;
        /// <summary>
        /// True from the start of the constructor to its end, and again while split and delete
        /// rearrange the task tree.
        /// </summary>
        public bool IsLoading { get; set; } = true;


        public TerminplanViewModel(int projstruktId)
        {
            // Loading..
            IsLoading = true;
            _projstruktId = projstruktId;

            //Stamm-Struktur einlese
            _allArtikel = MELVELIX.Service.DBService.BDE.v_projartikel
                .Where(o => o.projstrukt_id == projstruktId && o.projartikel_itemtype != 9)
                .OrderBy(o => o.id)
                .ToList();
            // The root is the first article by id without projartikel_idto; item type 9 was left
            // out above. Without a root, InitStundenRek returns at once and the schedule stays
            // empty.
            var stamm = _allArtikel.Where(o => !o.projartikel_idto.HasValue).FirstOrDefault();

            //Plan-Stunden aus der Stämmdatenstruktur ermitteln (ohne Arbeitsmengen)
            var listStamm = new List<TerminplanItem>();
            // Collects the leaves that carry target hours, in depth-first order, each linked
            // through Parent back to the root.
            InitStundenRek(new TerminplanItem() { Artikel = stamm }, listStamm);

            //Abschnitte und Arbeitsarten ermitteln
            var hashAbschnitte = new Dictionary<int, TerminplanItem>();

            //alle Abschnitte ermitteln
            foreach (TerminplanItem pi in listStamm)
            {
                // Walks up from the leaf, itself included, to the nearest item of type 2, the
                // section. Only the first leaf found per art_id_projabschnitt registers its
                // section; a null id counts as 0.
                var k = pi;
                while (k != null && k.Artikel.projartikel_itemtype != 2)
                {
                    k = k.Parent;
                }

                if (k != null && !hashAbschnitte.ContainsKey(k.Artikel.art_id_projabschnitt.GetValueOrDefault()))
                    hashAbschnitte.Add(k.Artikel.art_id_projabschnitt.GetValueOrDefault(), k);
            }


            //die Arbeitsarten dem Abschnitt zuordnen
            foreach (TerminplanItem pi in listStamm)
            {
                TerminplanItem oldAbschnitt;
                // Leaves are matched by their own art_id_projabschnitt; a leaf whose id has no
                // registered section is left out. Within a section, leaves with the same art_id
                // merge under the key "0."+art_id: the first becomes the work-type item, renamed
                // to art_name, and later ones add their hours to it. Example: leaves of art_id 5
                // with 3 and 2 hours give one item "0.5" with 5 hours.
                if (hashAbschnitte.TryGetValue(pi.Artikel.art_id_projabschnitt.GetValueOrDefault(), out oldAbschnitt))
                {
                    var oldSoll = pi.SollStunden;
                    TerminplanItem oldArbeitsart;
                    if (!oldAbschnitt.Childs.TryGetValue("0." + pi.Artikel.art_id.ToString(), out oldArbeitsart))
                    {
                        oldArbeitsart = pi;
                        pi.Name = pi.Artikel.art_name;
                        pi.AbschnittId = oldAbschnitt.AbschnittId;
                        oldAbschnitt.Childs.Add("0." + pi.Artikel.art_id.ToString(), pi);
                    }
                    else
                    {
                        oldArbeitsart.SollStunden += pi.SollStunden;
                    }


                    // Hours are also listed per quantity item: the walk goes up from the leaf,
                    // itself included, to the nearest item of type 6, and the leaf's hours are
                    // added to the tooltip entry keyed by its projartikel_name. Leaves without
                    // such an item get no entry.
                    var itemArbeitsmenge = pi;
                    while (itemArbeitsmenge != null && itemArbeitsmenge.Artikel.projartikel_itemtype != 6)
                    {
                        itemArbeitsmenge = itemArbeitsmenge.Parent;
                    }

                    if (itemArbeitsmenge != null)
                    {
                        TerminplanItem oldTooltip;
                        if (!oldArbeitsart.TooltipList.TryGetValue(itemArbeitsmenge.Artikel.projartikel_name, out oldTooltip))
                        {
                            var tooltipItem = new TerminplanItem()
                            {
                                Name = itemArbeitsmenge.Name,
                                Artikel = itemArbeitsmenge.Artikel,
                                Parent = itemArbeitsmenge.Parent,
                                SollStunden = oldSoll
                            };
                            oldArbeitsart.TooltipList.Add(itemArbeitsmenge.Artikel.projartikel_name, tooltipItem);
                        }
                        else
                        {
                            oldTooltip.SollStunden += oldSoll;
                        }
                    }
                }
            }

            //Ist Stunden
            var stdList = MELVELIX.Service.DBService.BDE.std.Where(o => o.projstrukt_id == _projstruktId).ToList();

            //gespeicherte Termine
            Termine = MELVELIX.Service.DBService.BDE.terminplantask.Where(o => o.projstrukt_id == projstruktId).ToList();

            //jetzt die es an die GanttViewls übergeben
            DateTime? rangeVon = null, rangeBis = null;
            // rangeVon and rangeBis are reset per section, so each section spans only the dates of
            // its own work types and parts.
            foreach (System.Collections.Generic.KeyValuePair<int, TerminplanItem> abschnitt in hashAbschnitte)
            {
                rangeVon = null;
                rangeBis = null;

                //SollStunden sind auf dem Checklistkopf hinterlegt
                abschnitt.Value.SollStunden = abschnitt.Value.Childs.Sum(o => o.Value.SollStunden);

                //Für jeden Arbeitsart einen Planeintrag
                foreach (var arbeitsart in abschnitt.Value.Childs.ToList())
                {

                    var istStunden = stdList.Where(o => o.art_id_projabschnitt == abschnitt.Key && o.art_id_arbeitsart == arbeitsart.Value.Artikel.art_id).Sum(o => o.std_anz);

                    // The saved rows for this section and work type, ordered by start, decide the
                    // shape: one row is taken over, several turn the item into a holder with one
                    // child per row, and none yields a new unsaved plan.
                    var liste = Termine.Where(o => o.art_id_abschnitt == abschnitt.Key && o.art_id_arbeitsart == arbeitsart.Value.Artikel.art_id).OrderBy(o => o.terminplantask_von).ToList();
                    if (liste.Count == 1)
                    {
                        //Task ist korrekt so vorhanden
                        arbeitsart.Value.TerminplanTaskId = liste[0].terminplantask_id;
                        arbeitsart.Value.Name = liste[0].terminplantask_name;
                        arbeitsart.Value.AnzStunden = liste[0].terminplantask_anzStunden;
                        arbeitsart.Value.AnzahlPersonen = liste[0].terminplantask_anzPersonen;
                        arbeitsart.Value.Von = liste[0].terminplantask_von;
                        arbeitsart.Value.Bis = liste[0].terminplantask_bis;
                        arbeitsart.Value.IstStunden = istStunden;
                        SetTimeSpan(arbeitsart.Value.Von, arbeitsart.Value.Bis, ref rangeVon, ref rangeBis);
                    }
                    else if (liste.Count > 1)
                    {
                        //Arbeitsart mehrmals abgespeichert
                        arbeitsart.Value.ArbeitsartHolder = true;
                        // The booked hours stay on the holder; SetProgress later spreads them over
                        // its children.
                        arbeitsart.Value.IstStunden = istStunden;
                        DateTime? childVonRange = null, childBisRange = null;
                        foreach (terminplantask tt in liste)
                        {
                            var ni = new TerminplanItem()
                            {
                                TerminplanTaskId = tt.terminplantask_id,
                                Name = tt.terminplantask_name,
                                AnzStunden = tt.terminplantask_anzStunden,
                                AnzahlPersonen = tt.terminplantask_anzPersonen,
                                Artikel = arbeitsart.Value.Artikel,
                                Von = tt.terminplantask_von,
                                Bis = tt.terminplantask_bis,
                                Parent = abschnitt.Value
                            };
                            // Keys combine row id and art_id, so parts of the same work type stay
                            // distinct.
                            arbeitsart.Value.Childs.Add(tt.terminplantask_id.ToString() + "." + ni.Artikel.art_id.ToString(), ni);
                            SetTimeSpan(ni.Von, ni.Bis, ref childVonRange, ref childBisRange);
                            SetTimeSpan(ni.Von, ni.Bis, ref rangeVon, ref rangeBis);
                        }

                        // The holder's hours are the sum of its parts, and its span runs from
                        // their earliest start to their latest end, or today when there are none.
                        arbeitsart.Value.AnzStunden = arbeitsart.Value.Childs.Sum(o => o.Value.AnzStunden);
                        arbeitsart.Value.Von = childVonRange.HasValue ? childVonRange.Value : DateTime.Today;
                        arbeitsart.Value.Bis = childBisRange.HasValue ? childBisRange.Value : DateTime.Today;
                    }
                    else
                    {
                        //Liste 0, Datum von bis neu anlegen
                        arbeitsart.Value.TerminplanTaskId = 0;
                        // An unsaved plan starts today with the target hours and one person. With
                        // id 0, SaveTask looks up 0 in Termine and inserts a new row when nothing
                        // matches.
                        arbeitsart.Value.Von = DateTime.Today;
                        arbeitsart.Value.AnzStunden = arbeitsart.Value.SollStunden;
                        arbeitsart.Value.IstStunden = istStunden;
                        arbeitsart.Value.AnzahlPersonen = 1;
                        arbeitsart.Value.Bis = GetEndDate(arbeitsart.Value.Von, arbeitsart.Value.AnzStunden, arbeitsart.Value.AnzahlPersonen);
                        SetTimeSpan(arbeitsart.Value.Von, arbeitsart.Value.Bis, ref rangeVon, ref rangeBis);
                    }
                }

                // A section's hours are the sum of its work types' hours; its span covers all
                // dates collected above, or today when none were.
                abschnitt.Value.AnzStunden = abschnitt.Value.Childs.Sum(o => o.Value.AnzStunden);
                abschnitt.Value.Von = rangeVon.HasValue ? rangeVon.Value : DateTime.Today;
                abschnitt.Value.Bis = rangeBis.HasValue ? rangeBis.Value : DateTime.Today;
            }

            // Sections become the top-level Tasks. Each work type becomes a child of its section
            // and is also added to ProgressItems; split parts become children of the work type
            // with AnzSollStunden cleared, so target hours show only on the work type.
            Tasks = new ObservableCollection<TerminplanTask>();
            DateTime? minVon = null, maxBis = null;
            foreach (var abschnitt in hashAbschnitte)
            {
                var newAbschnittTask = new TerminplanTask()
                {
                    Model = this,
                    AbschnittId = abschnitt.Key, //neu bei Savetask
                    Parent = null,
                    Title = abschnitt.Value.Name,
                    Start = abschnitt.Value.Von,
                    End = abschnitt.Value.Bis,
                    AnzSollStunden = abschnitt.Value.SollStunden,
                    AnzStunden = abschnitt.Value.AnzStunden
                };
                Tasks.Add(newAbschnittTask);

                foreach (var arbeitsart in abschnitt.Value.Childs)
                {
                    TerminplanTask newArbeitsartTask = NewTerminplanTask(abschnitt.Key, arbeitsart, newAbschnittTask);
                    newArbeitsartTask.ArbeitsartHolder = arbeitsart.Value.Childs.Any();
                    newAbschnittTask.Children.Add(newArbeitsartTask);

                    //neu bei Savetask
                    foreach (var t in arbeitsart.Value.Childs)
                    {
                        TerminplanTask nArbeitsormenge = NewTerminplanTask(abschnitt.Key, t, newArbeitsartTask);
                        nArbeitsormenge.AnzSollStunden = default(double?);
                        newArbeitsartTask.Children.Add(nArbeitsormenge);

                        if (minVon == null || minVon > t.Value.Von)
                            minVon = t.Value.Von;

                        if (maxBis == null || maxBis < t.Value.Bis)
                            maxBis = t.Value.Bis;
                    }

                    newArbeitsartTask.IstStunden = arbeitsart.Value.IstStunden;
                    // A holder's person count is cleared; its parts keep their own.
                    if (arbeitsart.Value.ArbeitsartHolder)
                    {
                        newArbeitsartTask.AnzPer = default(double?);
                        newArbeitsartTask.ArbeitsartHolder = true;
                    }

                    newAbschnittTask.ProgressItems.Add(newArbeitsartTask);
                }

                if (minVon == null || minVon > abschnitt.Value.Von)
                    minVon = abschnitt.Value.Von;

                if (maxBis == null || maxBis < abschnitt.Value.Bis)
                    maxBis = abschnitt.Value.Bis;
            }

            //Setzen des Progress
            foreach (var abschnitt in Tasks)
            {
                if (abschnitt != null)
                {
                    //neuer Arbeitsartprogress
                    foreach (var arbeitsart in abschnitt.ProgressItems)
                    {
                        if (arbeitsart.Children.Count == 0)
                        {
                            SetProgress(new List<TerminplanTask>() { arbeitsart }, arbeitsart.IstStunden);
                        }
                        else
                        {
                            var list = new List<TerminplanTask>();
                            foreach (IGanttTask importIttem in arbeitsart.Children)
                            {
                                TerminplanTask termTask = importIttem as TerminplanTask;
                                list.Add(termTask);
                            }

                            SetProgress(list, arbeitsart.IstStunden);
                        }
                    }
                }
            }

            // SliderValue comes first; its setter reads Tasks, filled by now, and skips the scroll
            // check because GanttView is still null. Example: with 15 minutes and slider 0.3 the
            // getter yields 15 / 0.6 = 25 minutes per pixel while VisibleArea is 0.
            SliderValue = 0.3;
            PixelLenght = TimeSpan.FromMinutes(15);

            // With true the current VisibleRange is not read, which matters here because it has
            // not been assigned yet.
            SetRange(true);

            IsLoading = false;
        }

        /// <summary>
        /// Maps one TerminplanItem to a Gantt task under abschnittTask; IsArbeitsart is true unless
        /// the item is a holder, and a missing art_id becomes 0.
        /// </summary>
        private TerminplanTask NewTerminplanTask(int abschnittId, KeyValuePair<string, TerminplanItem> arbeitsart, TerminplanTask abschnittTask)
        {
            return new TerminplanTask()
            {
                Model = this,
                AbschnittId = abschnittId,
                ArbeitsartId = arbeitsart.Value.Artikel.art_id.GetValueOrDefault(),
                TerminplanTaskId = arbeitsart.Value.TerminplanTaskId,
                Parent = abschnittTask,
                Title = arbeitsart.Value.Name,
                Start = arbeitsart.Value.Von,
                End = arbeitsart.Value.Bis,
                AnzSollStunden = arbeitsart.Value.SollStunden,
                AnzStunden = arbeitsart.Value.AnzStunden,
                IsArbeitsart = !arbeitsart.Value.ArbeitsartHolder,
                AnzPer = arbeitsart.Value.AnzahlPersonen
            };
        }


        /// <summary>
        /// Raises a change on every set, even for the same value; SliderValue relies on this.
        /// </summary>
        public TerminplanTask SelectedTask
        {
            get
            {
                return this._selectedTask;
            }
            set
            {
                _selectedTask = value;
                this.OnPropertyChanged(() => this.SelectedTask);
            }
        }

        public VisibleRange VisibleRange
        {
            get
            {
                return this._visibleRange;
            }
            set
            {
                if (!object.Equals(this._visibleRange, value))
                {
                    _visibleRange = value;
                    this.OnPropertyChanged(() => this.VisibleRange);
                }
            }
        }

        public double SliderValue
        {
            get
            {
                return _sliderValue;
            }
            set
            {
                if (_sliderValue != value)
                {
                    _sliderValue = value;

                    // The selection passes through null and the first task before returning to the
                    // previous one, so bound views see SelectedTask change although it ends where
                    // it started; with nothing selected it ends on the first task.
                    var selectTask = SelectedTask;
                    SelectedTask = null;
                    SelectedTask = Tasks.FirstOrDefault();
                    if (selectTask != null) SelectedTask = selectTask;

                    this.OnPropertyChanged(() => this.SliderValue);
                    this.OnPropertyChanged(() => this.PixelLenght);

                    if (GanttView != null && MainGrid != null)
                    {
                        // Finds the grid's scroll viewer inside the Gantt control's visual tree.
                        var sc = GanttView.ChildrenOfType<Telerik.Windows.Controls.GridView.GridViewScrollViewer>().FirstOrDefault();
                        if (sc != null)
                        {
                            // While the scroll viewer reports no width yet, the range is widened
                            // once and the control measures again on its next layout pass.
                            if (sc.ExtentWidth <= 0)
                            {
                                VisibleRange.End = VisibleRange.End.AddDays(10);
                            }
                        }
                    }
                }
            }
        }

        public TimeSpan PixelLenght
        {
            get
            {
                // Keeps the stored slider value at 0.01 or more, so the division below never
                // divides by zero.
                _sliderValue = _sliderValue < 0.01 ? 0.01 : _sliderValue; //Fehler bei 0 abfangen wenn das Programm gestartet wird!

                // Base ticks divided by twice the slider value, so a larger slider gives less time
                // per pixel; 15 minutes at slider 0.5 stays 15 minutes. When VisibleArea is set,
                // the range length divided by it is a second candidate and the smaller one is
                // used.
                var vaTicksOne = _pixelLenght.Ticks / (_sliderValue * 2);
                // VisibleRangeTicks reads _visibleRange, so VisibleArea may be nonzero only once a
                // range is set.
                var vaTicks = VisibleArea == 0 ? (Int64)vaTicksOne : VisibleRangeTicks / VisibleArea;
                var ticks = Math.Min((Int64)vaTicksOne, vaTicks);

                return TimeSpan.FromTicks(ticks);
            }
            set
            {
                if (_pixelLenght != value)
                {
                    _pixelLenght = value;
                    this.OnPropertyChanged(() => this.PixelLenght);
                }
            }
        }

        /// <summary>
        /// Only a single selected TerminplanTask with IsArbeitsart set gets actions, so sections
        /// and holders get an empty list; the result is never null. Rename and split are then
        /// offered, delete only for parts whose parent is a holder.
        /// </summary>
        public IEnumerable GetMenuItems(IList selectedItems)
        {
            var list = new List<ContextMenuItem>();
            if (selectedItems.Count == 1)
            {
                TerminplanTask t = selectedItems[0] as TerminplanTask;
                if (t != null)
                {
                    if (!t.IsArbeitsart)
                        return list;

                    list.Add(new ContextMenuItem { Text = "Task umbenennen", Action = Constants.ContextMenuActions.Task_Umbenennen, IconPath = "../images/umbenennen.png" });
                    list.Add(new ContextMenuItem { Text = "Task aufteilen", Action = Constants.ContextMenuActions.Task_Aufteilen, IconPath = "../images/divide.ico" });

                    if (t.Parent != null && t.Parent.ArbeitsartHolder)
                    {
                        list.Add(new ContextMenuItem { Text = "Task löschen", Action = Constants.ContextMenuActions.Task_Löschen, IconPath = "../images/delete.ico" });
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Each action reads selectedItems[0]; GetMenuItems offers actions only for exactly one
        /// selected item.
        /// </summary>
        public void MenuAction(ContextMenuItem menuItem, IList selectedItems)
        {
            switch (menuItem.Action)
            {
                case Constants.ContextMenuActions.Task_Umbenennen:
                    TerminplanTask task = selectedItems[0] as TerminplanTask;
                    if (task != null)
                    {
                        string input = task.Title;
                        if (BDEMessage.ShowInput("Terminplan", "Bitte geben Sie die neue Bezeichnung ein:", ref input))
                        {
                            task.Title = input;
                            SaveTask(task);
                        }
                    }
                    break;

                case Constants.ContextMenuActions.Task_Aufteilen:

                    task = selectedItems[0] as TerminplanTask;
                    if (task != null)
                    {
                        // The suggested split is half the hours, rounded to one decimal and
                        // written with the current culture. The typed value is then read with
                        // the current culture.
                        string input = Math.Round(task.AnzStunden.GetValueOrDefault() / 2, 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
                        if (BDEMessage.ShowInput("Task aufteilen", "Bitte geben Sie die anzahl Stunden für den neuen Task ein:", ref input))
                        {
                            double stunden;
                            if (!double.TryParse(input, out stunden))
                            {
                                BDEMessage.ShowInfo("Bitte geben Sie eine gültige Zahl ein!");
                                break;
                            }

                            if (stunden >= task.AnzStunden)
                            {
                                string msg = "Der Task darf nicht mehr als {0:N1} Stunden aufweisen.";
                                BDEMessage.ShowInfo(string.Format(msg, task.AnzStunden - 1));
                                break;
                            }

                            IsLoading = true;

                            TerminplanTask oldParent;
                            // A plain work type becomes a holder: a copy carrying its row id,
                            // title, hours, start and person count, with the end recomputed from
                            // start and hours, becomes its first child; the holder's row id
                            // becomes 0, its person count is cleared, and task then refers to the
                            // copy. When task is already a part, its parent is the holder.
                            if (!task.Parent.ArbeitsartHolder)
                            {
                                oldParent = task;
                                oldParent.ArbeitsartHolder = true;
                                oldParent.IsArbeitsart = false;

                                //Verschieben des Verhandenen
                                var nUnder = new TerminplanTask()
                                {
                                    Model = this,
                                    AbschnittId = task.AbschnittId,
                                    ArbeitsartId = task.ArbeitsartId,
                                    TerminplanTaskId = task.TerminplanTaskId,
                                    Parent = oldParent,
                                    Title = task.Title,
                                    AnzStunden = task.AnzStunden,
                                    Start = task.Start,
                                    End = GetEndDate(task.Start, task.AnzStunden.GetValueOrDefault(), task.AnzPer.GetValueOrDefault(1)),
                                    AnzPer = task.AnzPer,
                                    IsArbeitsart = true
                                };

                                oldParent.Children.Add(nUnder);
                                oldParent.AnzPer = default(double?);
                                oldParent.TerminplanTaskId = 0;
                                task = nUnder;
                            }
                            else
                            {
                                oldParent = task.Parent;
                            }

                            // The new part takes the entered hours, ends where task ends and
                            // starts as far before as GetStartDate computes; it is placed right
                            // after task among the holder's children.
                            var n = new TerminplanTask()
                            {
                                Model = this,
                                AbschnittId = task.AbschnittId,
                                ArbeitsartId = task.ArbeitsartId,
                                Parent = task.Parent,
                                Title = task.Title,
                                AnzPer = task.AnzPer,
                                AnzStunden = stunden,
                                Start = GetStartDate(task.End, stunden, task.AnzPer.GetValueOrDefault(1)),
                                End = task.End,
                                IsArbeitsart = true
                            };

                            oldParent.Children.Insert(task.Parent.Children.IndexOf(task) + 1, n);

                            //Jetzt die Stunden ändern
                            task.AnzStunden = task.AnzStunden - stunden;

                            //speichern
                            var tp1 = SaveTask(task);
                            if (tp1 == null) return;
                            var tNeu = new terminplantask()
                            {
                                projstrukt_id = _projstruktId,
                                art_id_abschnitt = n.AbschnittId,
                                art_id_arbeitsart = n.ArbeitsartId,
                                terminplantask_von = n.Start,
                                terminplantask_bis = n.End,
                                terminplantask_name = n.Title,
                                terminplantask_anzPersonen = n.AnzPer.GetValueOrDefault(1),
                                terminplantask_anzStunden = n.AnzStunden.GetValueOrDefault(),
                            };

                            // After SaveChanges tNeu.terminplantask_id holds the new key, which is
                            // copied to the new part below.
                            MELVELIX.Service.DBService.BDE.AddToterminplantask(tNeu);
                            MELVELIX.Service.DBService.BDE.SaveChanges();

                            Termine.Add(tNeu);
                            //Ids zuordnen
                            task.TerminplanTaskId = tp1.terminplantask_id;
                            n.TerminplanTaskId = tNeu.terminplantask_id;

                            IsLoading = false;
                        }
                    }
                    break;

                case Constants.ContextMenuActions.Task_Löschen:
                    task = selectedItems[0] as TerminplanTask;
                    if (task != null)
                    {
                        // Only parts are offered for deletion; a part without a matching row in
                        // Termine is left untouched.
                        var termin = Termine.Where(o => o.terminplantask_id == task.TerminplanTaskId).FirstOrDefault();
                        if (termin != null)
                        {
                            MELVELIX.Service.DBService.BDE.DeleteObject(termin);
                            MELVELIX.Service.DBService.BDE.SaveChanges();

                            task.Parent.Children.Remove(task);
                            Termine.Remove(termin);

                            // When one part remains, it is folded back into the holder, which
                            // takes over its row id, person count, dates and hours and becomes a
                            // plain work type; task then refers to the holder, so the calls below
                            // act on the section. With more parts left, they act on the holder.
                            if (task.Parent.Children.Count == 1)
                            {
                                TerminplanTask edit = task.Parent.Children[0] as TerminplanTask;
                                TerminplanTask parent = task.Parent;
                                if (edit != null)
                                {
                                    //Parent wird zum Movetask
                                    IsLoading = true;
                                    parent.Children.Remove(edit);
                                    parent.TerminplanTaskId = edit.TerminplanTaskId;
                                    parent.IsArbeitsart = true;
                                    parent.ArbeitsartHolder = false;
                                    parent.AnzPer = edit.AnzPer;
                                    parent.Start = edit.Start;
                                    parent.End = edit.End;
                                    parent.AnzStunden = edit.AnzStunden;

                                    task = parent;
                                    IsLoading = false;
                                }
                            }


                            // SetRange(false) only widens the visible range, never narrows it.
                            TerminplanTask.ResizeTask(task.Parent);
                            TerminplanTask.RecalcTask(task.Parent);
                            SetRange(false);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Updates the row in Termine with task's TerminplanTaskId, or adds a new row to both the
        /// context and Termine when none matches. A missing person count is saved as 1, missing
        /// hours as 0. The new key is not written back to task; the split action does that itself.
        /// On failure the error is shown and null returned.
        /// </summary>
        public terminplantask SaveTask(TerminplanTask task)
        {
            try
            {
                var t = Termine.Where(o => o.terminplantask_id == task.TerminplanTaskId).FirstOrDefault();
                if (t == null)
                {
                    t = new terminplantask()
                    {
                        projstrukt_id = _projstruktId,
                        art_id_abschnitt = task.AbschnittId,
                        art_id_arbeitsart = task.ArbeitsartId,
                        terminplantask_von = task.Start,
                        terminplantask_bis = task.End,
                        terminplantask_name = task.Title,
                        terminplantask_anzPersonen = task.AnzPer.GetValueOrDefault(1),
                        terminplantask_anzStunden = task.AnzStunden.GetValueOrDefault()
                    };

                    MELVELIX.Service.DBService.BDE.AddToterminplantask(t);
                    Termine.Add(t);
                }
                else
                {
                    t.terminplantask_von = task.Start;
                    t.terminplantask_bis = task.End;
                    t.terminplantask_name = task.Title;
                    t.terminplantask_anzPersonen = task.AnzPer.GetValueOrDefault(1);
                    t.terminplantask_anzStunden = task.AnzStunden.GetValueOrDefault();
                    MELVELIX.Service.DBService.BDE.UpdateObject(t);
                }

                MELVELIX.Service.DBService.BDE.SaveChanges();
                return t;
            }
            catch(Exception ex)
            {
                BDEMessage.ShowError("Der Task konnte nicht gespeichert werden", ex);
                return null;
            }
        }

        /// <summary>
        /// Only the top-level section tasks are scanned. The range covers today and all their
        /// dates, reaches at least the last day of the current year, and gets two days of margin on
        /// each side; with setSmaler false the current range is kept where it reaches further.
        /// </summary>
        public void SetRange(bool setSmaler)
        {
            DateTime start = DateTime.Today;
            DateTime end = DateTime.Today;

            foreach (TerminplanTask task in Tasks)
            {
                if (start > task.Start) start = task.Start;
                if (end < task.End) end = task.End;
            }

            if (end < new DateTime(DateTime.Today.Year, 12, 31))
                end = new DateTime(DateTime.Today.Year, 12, 31);

            start = start.AddDays(-2);
            end = end.AddDays(2);

            if (!setSmaler)
            {
                if (VisibleRange.Start < start) start = VisibleRange.Start;
                if (VisibleRange.End > end) end = VisibleRange.End;
            }


            VisibleRange = new VisibleRange(start, end);
        }

        public DateTime GetEndDate(DateTime von, double stunden, double anzPersonen)
        {
            // Work hours become calendar hours: one working day of GetStdProFerientag hours counts
            // as 24, divided among the persons. The loop steps an hour at a time, the last step
            // possibly shorter, and steps on Saturday or Sunday move the clock without counting.
            // Example: with an 8-hour day, 16 hours for 2 persons give 24 counted hours; from
            // Friday noon, 12 count until Saturday midnight, the weekend passes, and the end is
            // Monday noon. Zero hours return von unchanged.
            double stdProTag = (stunden * 24) / TableTxt.GetStdProFerientag() / anzPersonen;
            while (stdProTag > 0)
            {
                double stdTemp = stdProTag >= 1 ? 1 : stdProTag;
                if (von.DayOfWeek != DayOfWeek.Saturday && von.DayOfWeek != DayOfWeek.Sunday)
                    stdProTag = stdProTag - stdTemp;

                von = von.AddHours(stdTemp);
            }

            return von;
        }

        public DateTime GetStartDate(DateTime end, double stunden, double anzPersonen)
        {
            // Same conversion run backwards from end; the day is checked after stepping back, so
            // an hour counts when its start lies on a weekday.
            double stdProTag = (stunden * 24) / TableTxt.GetStdProFerientag() / anzPersonen;
            while (stdProTag > 0)
            {
                double stdTemp = stdProTag >= 1 ? 1 : stdProTag;
                end = end.AddHours(-stdTemp);
                if (end.DayOfWeek != DayOfWeek.Saturday && end.DayOfWeek != DayOfWeek.Sunday)
                    stdProTag = stdProTag - stdTemp;

            }

            if (end.Hour != 0 || !(end.Hour == 12))
                end = end.AddHours(-1);

            // Minutes and seconds are dropped, so the start falls on a full hour.
            end = new DateTime(end.Year, end.Month, end.Day, end.Hour, 0, 0);

            return end;
        }

        /// <summary>
        /// Rounds up to the next multiple of half a working day, then to one decimal. Example: with
        /// an 8-hour day, 9 hours become ceil(9 / 4) * 4 = 12.
        /// </summary>
        public double GetPlanStunden(double stunden)
        {
            double md = TableTxt.GetStdProFerientag() / 2;
            double temp = Math.Ceiling(stunden / md) * md;
            return Math.Round(temp, 1);
        }

        /// <summary>
        /// With one task, booked hours at or above the plan raise the plan to them, recompute the
        /// end and set 100 percent; otherwise progress is their share, so 3 of 12 hours give 25.
        /// With several parts, the hours are handed out in list order.
        /// </summary>
        private void SetProgress(List<TerminplanTask> tList, double istStunden)
        {
            if (!tList.Any()) return;
            if (tList.Count == 1)
            {
                if (istStunden >= tList[0].AnzStunden)
                {
                    tList[0].AnzStunden = istStunden;
                    tList[0].End = GetEndDate(tList[0].Start, istStunden, tList[0].AnzPer.GetValueOrDefault(1));
                    tList[0].Progress = 100;
                    tList[0].TaskPropertyChangeEnd();
                }
                else
                {
                    tList[0].Progress = (istStunden / tList[0].AnzStunden.GetValueOrDefault() * 100);
                }
            }
            else
            {
                while (istStunden > 0)
                {
                    // Each round serves the first part whose ProgressStart is still before its
                    // End, in steps of its person count: a full step is booked when it still fits
                    // the part's hours, otherwise the part is filled to its hours and its Start
                    // moved to its End; a remainder smaller than a step goes whole to that part.
                    // ProgressStart moves to the end date of the hours booked so far.
                    TerminplanTask move = tList.Where(o => o.ProgressStart < o.End).FirstOrDefault();
                    if (move != null)
                    {
                        if (istStunden >= move.AnzPer.GetValueOrDefault(1))
                        {
                            //AUf diesem Task reicht es nicht
                            if ((move.IstStunden + move.AnzPer.GetValueOrDefault(1)) <= move.AnzStunden)
                            {
                                istStunden -= move.AnzPer.GetValueOrDefault(1);
                                move.IstStunden += move.AnzPer.GetValueOrDefault(1);
                                move.ProgressStart = GetEndDate(move.Start, move.IstStunden, move.AnzPer.GetValueOrDefault(1));
                            }
                            else
                            {
                                //Toptask
                                istStunden -= (move.AnzStunden.GetValueOrDefault() - move.IstStunden);
                                move.IstStunden = move.AnzStunden.GetValueOrDefault();
                                move.Start = move.End;
                            }
                        }
                        else
                        {
                            move.IstStunden += istStunden;
                            move.ProgressStart = GetEndDate(move.Start, move.IstStunden, move.AnzPer.GetValueOrDefault(1));
                            istStunden = 0;
                        }
                    }
                    else
                    {
                        //es ist noch Istzeit übrig
                        TerminplanTask last = tList.OrderBy(o => o.End).OrderByDescending(o => o.End).FirstOrDefault();
                        if (last != null)
                        {
                            last.AnzStunden = last.AnzStunden + istStunden;
                            last.IstStunden = last.AnzStunden.GetValueOrDefault();
                            last.End = GetEndDate(last.Start, last.AnzStunden.GetValueOrDefault(), last.AnzPer.GetValueOrDefault(1));
                            tList[0].TaskPropertyChangeEnd();
                        }

                        istStunden = 0;
                    }
                }

                foreach (var t in tList)
                {
                    // Each part's progress is its booked share of its own hours.
                    t.Progress = (t.IstStunden / t.AnzStunden.GetValueOrDefault() * 100);
                }
            }
        }

        /// <summary>
        /// Widens a range held as two nullable bounds; a null bound counts as unset and takes the
        /// given value.
        /// </summary>
        private void SetTimeSpan(DateTime von, DateTime bis, ref DateTime? rangeVon, ref DateTime? rangeBis)
        {
            if (!rangeVon.HasValue || rangeVon > von) rangeVon = von;
            if (!rangeBis.HasValue || rangeBis < bis) rangeBis = bis;
        }

        /// <summary>
        /// Depth-first walk; children are the articles whose projartikel_idto equals the node's
        /// projartikel_id. Only leaves flagged projartikel_arbeitsart with an istmenge yield hours,
        /// scaled by each ancestor's istmenge up to the root, a missing one counting as 1, rounded
        /// to two decimals at each step: 1.5 under 4 and 2 gives 6, then 12. A per-unit ancestor
        /// sets the sum to 0, which later products keep, so that leaf is left out.
        /// </summary>
        private void InitStundenRek(TerminplanItem parent, List<TerminplanItem> items)
        {
            if (parent == null || parent.Artikel == null) return;
            bool noChild = true;

            foreach (var t in _allArtikel.Where(o => o.projartikel_idto == parent.Artikel.projartikel_id).ToList())
            {
                noChild = false;
                InitStundenRek(new TerminplanItem()
                {
                    Name = t.projartikel_name,
                    Artikel = t,
                    Parent = parent
                }, items);
            }

            if (noChild && parent.Artikel.projartikel_arbeitsart && parent.Artikel.projartikel_istmenge.HasValue)
            {
                double sum = (double)parent.Artikel.projartikel_istmenge.Value;
                TerminplanItem t = parent.Parent;

                while (t != null)
                {
                    if (TableTxt.IsPerEinheit(t.Artikel.txt_einheit_id))
                        sum = 0;
                    else
                        sum = Math.Round(sum * t.Artikel.projartikel_istmenge.GetValueOrDefault(1), 2);

                    t = t.Parent;
                }

                //Nur hinzufügen wenn ein Wert vorhanden ist
                if (sum != 0)
                {
                    parent.SollStunden = sum;
                    items.Add(parent);
                }
            }
            return;
        }

        /// <summary>
        /// Length of the visible range in ticks; _visibleRange must be set.
        /// </summary>
        private long VisibleRangeTicks
        {
            get
            {
                return _visibleRange.End.Subtract(_visibleRange.Start).Ticks;
            }
        }

    }
}
