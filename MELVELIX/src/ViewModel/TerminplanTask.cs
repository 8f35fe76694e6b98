/*
 * Models a project schedule as a tree of Gantt bars. The leaf work-type tasks carry planned hours
 * and a person count, and the TerminplanViewModel works their end date out from these. Parents
 * take the sum of their children's hours in RecalcTask and the span of their children's dates in
 * ResizeTask, both walking up through Parent. Each task listens to its own PropertyChanged: a
 * Start change marks a move, and the End change after it either snaps the moved task to a half-day
 * or turns a resized span into hours, then saves the task and refits its ancestors. TerminplanItem
 * is a separate plain tree node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GanttView;
using Telerik.Windows.Controls.GridView;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    public class TerminplanItem
    {
        /// <summary>
        /// Both dictionaries start empty, so Childs and TooltipList can be filled without a null
        /// check.
        /// </summary>
        public TerminplanItem()
        {
            Childs = new Dictionary<string, TerminplanItem>();
            TooltipList = new Dictionary<string, TerminplanItem>();
        }

        public v_projartikel Artikel { get; set; }
        public double SollStunden { get; set; }
        public double AnzStunden { get; set; }
        public double AnzahlPersonen { get; set; }
        public TerminplanItem Parent { get; set; }
        public Dictionary<string, TerminplanItem> Childs { get; set; }
        public string Name { get; set; }
        public int TerminplanTaskId { get; set; }
        public int AbschnittId { get; set; }
        public int ArbeitsartId { get; set; }
        public DateTime Von { get; set; }
        public DateTime Bis { get; set; }
        public bool ArbeitsartHolder { get; set; }
        public double IstStunden { get; set; }
        public Dictionary<string, TerminplanItem> TooltipList { get; set; }
    }

    public class TerminplanTask : GanttTask
    {
        /// <summary>
        /// Set when Start changes, so that the next End change is taken as a move rather than a
        /// resize.
        /// </summary>
        private bool _moving;

        private double? _anzStunden;
        private double? _anzPer;

        /// <summary>
        /// Every change handled here reads Model.IsLoading, and the setters call its date
        /// functions, so Model has to be set before the task's properties change.
        /// </summary>
        public TerminplanViewModel Model { get; set; }

        /// <summary>
        /// True while SystemTaskPropertyChanged runs, so the AnzStunden, AnzPer, GuiStart and
        /// GuiEnd setters don't recompute dates that the handler sets itself.
        /// </summary>
        private bool _changing;

        /// <summary>
        /// Sets each ancestor's hours to the sum of its children's hours, up to the root. Null
        /// child values are skipped and no children give 0; e.g. children of 16 and 24 hours give
        /// 40.
        /// </summary>
        public static void RecalcTask(TerminplanTask t)
        {
            if (t == null)
                return;
            t.AnzStunden = t.Children.Sum(o => ((TerminplanTask) o).AnzStunden);
            t.OnPropertyChanged(() => t.Brush);
            RecalcTask(t.Parent);
        }

        /// <summary>
        /// Full-strength colours for summary bars. The TaskBrush set below, at 20 % opacity, is
        /// used for work-type tasks.
        /// </summary>
        private static readonly Brush _grayBrush = new SolidColorBrush(Colors.DimGray);
        private static readonly Brush _greenBrush = new SolidColorBrush(Colors.Green);
        private static readonly Brush _redBrush = new SolidColorBrush(Colors.Red);

        private static readonly Brush _grayTaskBrush = new SolidColorBrush(Colors.DimGray) { Opacity = 0.2 };
        private static readonly Brush _greenTaskBrush = new SolidColorBrush(Colors.Green){Opacity = 0.2};
        private static readonly Brush _redTaskBrush = new SolidColorBrush(Colors.Red) {Opacity = 0.2};
        
        public TerminplanTask Parent { get; set; }
        public int AbschnittId { get; set; }
        public int ArbeitsartId { get; set; }
        public double? AnzSollStunden { get; set; }
        public double IstStunden { get; set; }

        public int TerminplanTaskId { get; set; }

        public bool IsArbeitsart { get; set; }

        public List<TerminplanTask> ProgressItems { get; set; }

        public bool ArbeitsartHolder { get; set; }

        public DateTime ProgressStart { get; set; }

        public TerminplanTask()
        {
            ProgressItems = new List<TerminplanTask>();
            PropertyChanged += SystemTaskPropertyChanged;
        }

        public double? AnzStunden
        {
            get { return _anzStunden; }
            set
            {
                if (_anzStunden != value)
                {
                    _anzStunden = value;
                    OnPropertyChanged(() => AnzStunden);
                    // A missing person count counts as one person when the end date is worked out.
                    if (IsArbeitsart && !_changing)
                        End = Model.GetEndDate(Start, _anzStunden.GetValueOrDefault(), _anzPer.GetValueOrDefault(1));
                    if (IsArbeitsart && !Model.IsLoading)
                        RecalcTask(Parent);
                    // Progress is the booked hours as a percentage of the planned ones; e.g. 30 of
                    // 120 hours gives 25.
                    Progress = IstStunden/_anzStunden.GetValueOrDefault()*100;
                }
            }
        }

        public double? AnzPer
        {
            get { return _anzPer; }
            set
            {
                if (_anzPer != value)
                {
                    _anzPer = value;
                    OnPropertyChanged(() => AnzPer);
                    if (IsArbeitsart && !_changing)
                        End = Model.GetEndDate(Start, _anzStunden.GetValueOrDefault(), _anzPer.GetValueOrDefault(1));
                    if (IsArbeitsart && !Model.IsLoading)
                        RecalcTask(Parent);
                }
            }
        }

        public DateTime GuiStart
        {
            get { return Start; }
            set
            {
                if (Start != value)
                {
                    // The Start change also runs SystemTaskPropertyChanged, which marks a move.
                    // The End assignment that follows therefore snaps the start to a half-day and
                    // saves the task.
                    if (IsArbeitsart && !_changing)
                    {
                        Start = value;
                        End = Model.GetEndDate(Start, _anzStunden.GetValueOrDefault(), _anzPer.GetValueOrDefault(1));
                    }
                }
            }
        }

        public DateTime GuiEnd
        {
            get { return End; }
            set
            {
                if (End != value)
                {
                    if (IsArbeitsart && !_changing)
                    {
                        // The start is worked back from the requested end, so the bar keeps its
                        // hours and moves instead of stretching.
                        Start = Model.GetStartDate(value, _anzStunden.GetValueOrDefault(), _anzPer.GetValueOrDefault(1));
                        End = Model.GetEndDate(Start, _anzStunden.GetValueOrDefault(), _anzPer.GetValueOrDefault(1));
                    }
                }
            }
        }

        public void TaskPropertyChangeStart()
        {
            OnPropertyChanged(() => GuiStart);
        }

        public void TaskPropertyChangeEnd()
        {
            OnPropertyChanged(() => GuiEnd);
        }

        /// <summary>
        /// Only top-level rows can be reordered by dragging, and only leaves below the top level
        /// can be resized. No task can be linked.
        /// </summary>
        public bool IsDragReorderAllowed
        {
            get { return Parent == null; }
        }

        public bool IsLinkingAllowed
        {
            get { return false; }
        }

        public bool IsResizeAllowed
        {
            get { return Parent != null && Children.Count == 0; }
        }

        public bool IsReadOnly
        {
            get { return !IsArbeitsart; }
        }

        public string Icon
        {
            get { return "../images/cpu.png"; }
        }

        public Brush Brush
        {
            get
            {
                // Red when the planned hours exceed the target and green when they are below. Gray
                // when they are equal, or when either value is null, because lifted comparisons
                // with null are false. E.g. 40 against 32 gives red.
                if (AnzStunden > AnzSollStunden)
                    return IsArbeitsart ? _redTaskBrush : _redBrush;
                if (AnzStunden < AnzSollStunden)
                    return IsArbeitsart ? _greenTaskBrush : _greenBrush;
                return IsArbeitsart ? _grayTaskBrush : _grayBrush;
            }
        }

        /// <summary>
        /// Makes each ancestor span its children, from the earliest child start to the latest child
        /// end, up to the root. A task without children gets today for both dates. E.g. children
        /// from the 3rd to the 5th and from the 4th to the 9th give the 3rd to the 9th.
        /// </summary>
        public static void ResizeTask(TerminplanTask item)
        {
            if(item ==null)
                return;
            DateTime? start = null;
            DateTime? end = null;
            foreach (var child in item.Children)
            {
                if (start == null || start > child.Start)
                    start = child.Start;
                if (end == null || end < child.End)
                    end = child.End;
            }

            item.Start = start ?? DateTime.Today;
            item.End = end ?? DateTime.Today;

            ResizeTask(item.Parent);
        }

        private void SystemTaskPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Model.IsLoading)
                return;

            _changing = true;
            if (e.PropertyName == "Start")
            {
                // A Start change only marks the move; all the work waits for the End change.
                _moving = true;
                OnPropertyChanged(() => GuiStart);
            }
            else if (e.PropertyName == "End")
            {
                // Unsubscribed so that the Start, End and AnzStunden assignments below don't
                // re-enter this handler. It is added back before the last notice.
                PropertyChanged -= SystemTaskPropertyChanged;
                if (IsArbeitsart)
                {
                    if (!_moving)
                    {
                        // A resize: the new span becomes the hours, never fewer than those already
                        // booked, and End is recomputed from those hours.
                        var dif = GetStunden(Start, End, AnzPer);
                        AnzStunden = dif >= IstStunden ? dif : IstStunden;
                        End = Model.GetEndDate(Start, AnzStunden.GetValueOrDefault(), AnzPer.GetValueOrDefault(1));
                    }
                    else
                    {
                        // A move: the start snaps to a half-day, and the end follows from the
                        // unchanged hours.
                        Start = GetStartDay(Start);
                        End = Model.GetEndDate(Start, AnzStunden.GetValueOrDefault(), AnzPer.GetValueOrDefault(1));
                    }
                    Model.SaveTask(this);
                }
                // Runs for any task, work type or not, so the ancestors refit to the new dates.
                ResizeTask(Parent);
                Model.SetRange(false);
                _moving = false;

                PropertyChanged += SystemTaskPropertyChanged;
                OnPropertyChanged(() => GuiStart);
            }
            _changing = false;
        }

        /// <summary>
        /// Before 6:00 a date snaps to that day's midnight, before 18:00 to that day's noon, and
        /// otherwise to the next midnight. A result on a Saturday or Sunday moves to Monday
        /// midnight. E.g. Wednesday 14:10 gives Wednesday 12:00, and Friday 19:30 gives Monday
        /// 0:00.
        /// </summary>
        private DateTime GetStartDay(DateTime date)
        {
            DateTime dt;
            if (date.Hour < 6)
                dt = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
            else if (date.Hour < 18)
                dt = new DateTime(date.Year, date.Month, date.Day, 12, 0, 0);
            else
            {
                dt = date.AddDays(1);
                dt = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
            }

            if (dt.DayOfWeek == DayOfWeek.Saturday)
            {
                dt = dt.AddDays(2);
                dt = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
            }
            else if (dt.DayOfWeek == DayOfWeek.Sunday)
            {
                dt = dt.AddDays(1);
                dt = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
            }
            return dt;
        }

        /// <summary>
        /// Weekend days are taken out in whole 24-hour steps counted from the start time. The rest
        /// is counted in days of TableTxt.GetStdProFerientag hours, multiplied by the persons; with
        /// no person count the result is 1. E.g. Friday 12:00 to Monday 12:00 is 72 hours, and the
        /// Saturday and Sunday steps remove 48, leaving one day. At 8 hours a day and two persons
        /// that gives 16.
        /// </summary>
        private double? GetStunden(DateTime start, DateTime end, double? anzPer)
        {
            var stunden = (end - start).TotalHours;
            var wochenend = 0;
            while (start < end)
            {
                if(start.DayOfWeek == DayOfWeek.Saturday || start.DayOfWeek == DayOfWeek.Sunday)
                    wochenend += 24;
                start = start.AddDays(1);
            }

            stunden = stunden - wochenend;
            double stdProTag = stunden / 24 * TableTxt.GetStdProFerientag();
            double? stdProPer = stdProTag * anzPer;
            return Math.Round(stdProPer ?? 1, 1);
        }

    }
}
