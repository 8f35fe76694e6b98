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
using Telerik.Windows.Controls.Scheduling;
using Telerik.Windows.Core;
using Telerik.Windows.Rendering.Virtualization;

namespace Telerik.Windows.Controls
{
    public class RadGanttView : Control
    {
        public static readonly DependencyProperty TasksSourceProperty = DependencyProperty.Register(nameof(TasksSource), typeof(IEnumerable), typeof(RadGanttView));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(RadGanttView));
        public static readonly DependencyProperty VisibleRangeProperty = DependencyProperty.Register(nameof(VisibleRange), typeof(IDateRange), typeof(RadGanttView));
        public static readonly DependencyProperty PixelLengthProperty = DependencyProperty.Register(nameof(PixelLength), typeof(TimeSpan), typeof(RadGanttView));

        public IEnumerable TasksSource { get => (IEnumerable)GetValue(TasksSourceProperty); set => SetValue(TasksSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public IDateRange VisibleRange { get => (IDateRange)GetValue(VisibleRangeProperty); set => SetValue(VisibleRangeProperty, value); }
        public TimeSpan PixelLength { get => (TimeSpan)GetValue(PixelLengthProperty); set => SetValue(PixelLengthProperty, value); }
        public Collection<GanttView.ColumnDefinition> Columns { get; } = new Collection<GanttView.ColumnDefinition>();
        public IList SelectedItems { get; } = new ObservableCollection<object>();
    }
}

namespace Telerik.Windows.Controls.GanttView
{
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
        protected virtual IEnumerable<IEventInfo> GetEventInfos(TimeLineVisualizationState state, HierarchicalItem hierarchicalItem) => Enumerable.Empty<IEventInfo>();
    }

    public class DefaultTimeLineContainerSelector
    {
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
