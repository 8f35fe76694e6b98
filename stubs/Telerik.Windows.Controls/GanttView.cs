// Stand-in for Telerik UI for WPF: RadGanttView, its tasks and the scheduling behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GanttView;
using Telerik.Windows.Controls.Scheduling;
using Telerik.Windows.Core;
using Telerik.Windows.Rendering.Virtualization;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A WPF TreeView of the tasks: each row shows the task's columns (a column's CellEditTemplate where it has one) and,
    /// where a TimeLineVisualizationBehavior is set, the event infos it gives for the row as a list to select from; the
    /// children are the rows below. Selecting a row or an event info sets SelectedItem and SelectedItems (the task, or the
    /// event info's OriginalEvent) and clears the event info selected in any other row.
    /// The time axis and the behaviours of drag, resize and link on it are not drawn.
    /// </summary>
    public class RadGanttView : System.Windows.Controls.TreeView
    {
        public static readonly DependencyProperty TasksSourceProperty = DependencyProperty.Register(nameof(TasksSource), typeof(IEnumerable), typeof(RadGanttView), new PropertyMetadata(null, (d, e) => ((RadGanttView)d).ItemsSource = (IEnumerable)e.NewValue));
        public static new readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(RadGanttView), new PropertyMetadata(null, (d, e) => ((RadGanttView)d).Select(e.NewValue)));
        /// <summary>
        /// VisibleRange and PixelLength are only stored in this stub, whereas in Telerik they set
        /// the span of time the time line shows and the length of time one pixel stands for.
        /// </summary>
        public static readonly DependencyProperty VisibleRangeProperty = DependencyProperty.Register(nameof(VisibleRange), typeof(IDateRange), typeof(RadGanttView));
        public static readonly DependencyProperty PixelLengthProperty = DependencyProperty.Register(nameof(PixelLength), typeof(TimeSpan), typeof(RadGanttView));
        public static readonly DependencyProperty TimeLineVisualizationBehaviorProperty = DependencyProperty.Register(nameof(TimeLineVisualizationBehavior), typeof(ITimeLineVisualizationBehavior), typeof(RadGanttView));

        public RadGanttView()
        {
            var row = new FrameworkElementFactory(typeof(GanttRow));
            ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding(nameof(GanttTask.Children)), VisualTree = row };
            SelectedItemChanged += (s, e) => { if (e.OriginalSource == this) SelectedItem = e.NewValue; };
        }

        public IEnumerable TasksSource { get => (IEnumerable)GetValue(TasksSourceProperty); set => SetValue(TasksSourceProperty, value); }
        public new object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public IDateRange VisibleRange { get => (IDateRange)GetValue(VisibleRangeProperty); set => SetValue(VisibleRangeProperty, value); }
        public TimeSpan PixelLength { get => (TimeSpan)GetValue(PixelLengthProperty); set => SetValue(PixelLengthProperty, value); }
        public ITimeLineVisualizationBehavior TimeLineVisualizationBehavior { get => (ITimeLineVisualizationBehavior)GetValue(TimeLineVisualizationBehaviorProperty); set => SetValue(TimeLineVisualizationBehaviorProperty, value); }
        public DefaultTimeLineContainerSelector TimeLineContainerSelector { get; set; }
        public GanttDragDropBehavior DragDropBehavior { get; set; }
        public SchedulingResizeBehavior ResizeBehavior { get; set; }
        public SchedulingLinkBehavior LinkBehavior { get; set; }
        public Collection<GanttView.ColumnDefinition> Columns { get; } = new Collection<GanttView.ColumnDefinition>();
        public IList SelectedItems { get; } = new ObservableCollection<object>();

        private void Select(object item)
        {
            SelectedItems.Clear();
            if (item != null) SelectedItems.Add(item);
            foreach (var row in this.ChildrenOfType<GanttRow>()) if ((row.events.SelectedItem as EventInfo)?.OriginalEvent != item) row.events.SelectedItem = null;
            var container = RadTreeView.FindContainer(this, item);
            if (container != null) container.IsSelected = true;
        }

        /// <summary>The event infos of the behaviour for the row of the task in the container.</summary>
        internal IEnumerable<IEventInfo> EventInfos(TreeViewItem container) =>
            (TimeLineVisualizationBehavior as DefaultGanttTimeLineVisualizationBehavior)?.EventInfos(new TimeLineVisualizationState { Rounder = new DateRangeRounder() },
                new HierarchicalItem { SourceItem = container.DataContext, IsExpanded = container.IsExpanded, Index = ItemsControlFromItemContainer(container).ItemContainerGenerator.IndexFromContainer(container) });

        /// <summary>One row: a text or the edit template for each column, then the event infos of the row; recounted when the row expands or collapses.</summary>
        private class GanttRow : StackPanel
        {
            internal readonly ListBox events = new ListBox { ItemsPanel = ChildrenOfTypeExtensions.HorizontalPanel() };

            public GanttRow()
            {
                Orientation = Orientation.Horizontal;
                var text = new FrameworkElementFactory(typeof(TextBlock));
                text.SetBinding(TextBlock.TextProperty, new MultiBinding { StringFormat = "{0:d} - {1:d}", Bindings = { new Binding("OriginalEvent.Start"), new Binding("OriginalEvent.End") } });
                events.ItemTemplate = new DataTemplate { VisualTree = text };
                events.SelectionChanged += (s, e) => { if (events.SelectedItem is EventInfo info) this.ParentOfType<RadGanttView>().SelectedItem = info.OriginalEvent; };
                Loaded += (s, e) => Show();
            }

            private void Show()
            {
                var gantt = this.ParentOfType<RadGanttView>();
                var container = this.ParentOfType<TreeViewItem>();
                if (gantt == null || container == null) return;
                if (Children.Count == 0)
                {
                    foreach (var column in gantt.Columns)
                    {
                        var cell = column.CellEditTemplate?.LoadContent() as FrameworkElement ?? new TextBlock();
                        cell.Margin = new Thickness(0, 0, 10, 0);
                        if (column.CellEditTemplate == null) cell.SetBinding(TextBlock.TextProperty, column.MemberBinding);
                        Children.Add(cell);
                    }
                    Children.Add(events);
                    container.Expanded += (s, e) => { if (e.OriginalSource == container) Show(); };
                    container.Collapsed += (s, e) => { if (e.OriginalSource == container) Show(); };
                }
                events.ItemsSource = gantt.EventInfos(container);
            }
        }

        /// <summary>Leaves a range as it is: the rounding to the time axis is not rebuilt.</summary>
        private class DateRangeRounder : IDateRangeRounder
        {
            public IDateRange Round(IDateRange range) => range;
        }
    }
}

namespace Telerik.Windows.Controls.GanttView
{
    /// <summary>
    /// In this stub the interface carries only the start and end, whereas Telerik's IGanttTask also
    /// declares the task's title, progress, children and dependencies.
    /// </summary>
    public interface IGanttTask : IDateRange { }

    public class GanttTask : IGanttTask, INotifyPropertyChanged
    {
        private DateTime start, end;
        private string title;
        private double progress;

        public GanttTask() { }
        public GanttTask(DateTime start, DateTime end, string title) { this.start = start; this.end = end; this.title = title; }

        public event PropertyChangedEventHandler PropertyChanged;
        public DateTime Start { get => start; set { start = value; OnPropertyChanged(nameof(Start)); } }
        public DateTime End { get => end; set { end = value; OnPropertyChanged(nameof(End)); } }
        public string Title { get => title; set { title = value; OnPropertyChanged(nameof(Title)); } }
        public double Progress { get => progress; set { progress = value; OnPropertyChanged(nameof(Progress)); } }
        public IList<IGanttTask> Children { get; } = new ObservableCollection<IGanttTask>();

        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        protected void OnPropertyChanged<T>(Expression<Func<T>> property) => OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
    }

    public class ColumnDefinition
    {
        public object Header { get; set; }
        public Binding MemberBinding { get; set; }
        public DataTemplate CellEditTemplate { get; set; }
    }

    public class TreeColumnDefinition : ColumnDefinition { }

    public interface ITimeLineVisualizationBehavior { }

    public class TimeLineVisualizationState
    {
        public IDateRangeRounder Rounder { get; set; }
    }

    public class DefaultGanttTimeLineVisualizationBehavior : ITimeLineVisualizationBehavior
    {
        /// <summary>
        /// This stub gives no event infos at all, so a row's list stays empty unless a subclass
        /// overrides it, whereas Telerik's default behaviour yields an event info for each task
        /// bar, summary, milestone and relation in view.
        /// </summary>
        protected virtual IEnumerable<IEventInfo> GetEventInfos(TimeLineVisualizationState state, HierarchicalItem hierarchicalItem) => Enumerable.Empty<IEventInfo>();
        internal IEnumerable<IEventInfo> EventInfos(TimeLineVisualizationState state, HierarchicalItem hierarchicalItem) => GetEventInfos(state, hierarchicalItem);
    }

    public class DefaultTimeLineContainerSelector
    {
        /// <summary>
        /// Every item gets null here, whereas Telerik's default selector returns the container type
        /// for each kind of event info.
        /// </summary>
        public virtual ContainerTypeIdentifier GetContainerType(object item) => null;
    }

    public class GanttDragDropBehavior
    {
        protected virtual bool CanStartDrag(SchedulingDragDropState state) => true;
    }
}

namespace Telerik.Windows.Controls.Scheduling
{
    public interface IDateRange
    {
        DateTime Start { get; }
        DateTime End { get; }
    }

    public interface IDateRangeRounder
    {
        IDateRange Round(IDateRange range);
    }

    public class DateRange : IDateRange
    {
        public DateRange(DateTime start, DateTime end) { Start = start; End = end; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class VisibleRange : DateRange
    {
        public VisibleRange(DateTime start, DateTime end) : base(start, end) { }
    }

    public interface IEventInfo { }

    public class EventInfo : IEventInfo
    {
        /// <summary>
        /// In this stub the time range, index and level are dropped and only OriginalEvent, set
        /// afterwards, is kept, whereas Telerik's EventInfo keeps them to place the event on the
        /// time line.
        /// </summary>
        public EventInfo(Range<long> timeRange, int index, int level) { }
        public object OriginalEvent { get; set; }
    }

    public class SchedulingDragDropState { }
    public class SchedulingLinkState { }

    public class SchedulingResizeState
    {
        public object ResizedItem { get; set; }
        public bool IsResizeFromEnd { get; set; }
    }

    public class SchedulingLinkBehavior : PlatformIndependentFreezable
    {
        protected virtual bool CanStartLink(SchedulingLinkState state) => true;
        protected override PlatformIndependentFreezable CreateInstanceOverride() => new SchedulingLinkBehavior();
    }

    public class SchedulingResizeBehavior
    {
        protected virtual bool CanResize(SchedulingResizeState state) => true;
        protected virtual bool CanStartResize(SchedulingResizeState state) => true;
    }
}

namespace Telerik.Windows.Core
{
    public class HierarchicalItem
    {
        public object SourceItem { get; set; }
        public bool IsExpanded { get; set; }
        public int Index { get; set; }
    }
}
