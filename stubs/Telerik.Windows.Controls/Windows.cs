// Stand-in for Telerik UI for WPF: Telerik.Windows, drag and drop, data, core and rendering types.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GanttView")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.DragDrop")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Documents.FormatProviders.Html")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Documents.FormatProviders.Rtf")]

namespace Telerik.Windows
{
    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);

    public class RadRoutedEventArgs : RoutedEventArgs { }
}

namespace Telerik.Windows.DragDrop
{
    public delegate void DragEventHandler(object sender, DragEventArgs e);
    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);
    public delegate void GiveFeedbackEventHandler(object sender, GiveFeedbackEventArgs e);
    public delegate void QueryContinueDragEventHandler(object sender, QueryContinueDragEventArgs e);

    /// <summary>Holds the drag and drop handlers of the elements; no drag runs without the real engine.</summary>
    public static class DragDropManager
    {
        private static readonly RoutedEvent DragEnterEvent = Register<DragEventHandler>("DragEnter");
        private static readonly RoutedEvent DragLeaveEvent = Register<DragEventHandler>("DragLeave");
        private static readonly RoutedEvent DragOverEvent = Register<DragEventHandler>("DragOver");
        private static readonly RoutedEvent DropEvent = Register<DragEventHandler>("Drop");
        private static readonly RoutedEvent DragInitializeEvent = Register<DragInitializeEventHandler>("DragInitialize");
        private static readonly RoutedEvent GiveFeedbackEvent = Register<GiveFeedbackEventHandler>("GiveFeedback");
        private static readonly RoutedEvent QueryContinueDragEvent = Register<QueryContinueDragEventHandler>("QueryContinueDrag");
        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached("AllowDrag", typeof(bool), typeof(DragDropManager));

        public static bool IsDragInProgress { get; }
        public static bool GetAllowDrag(DependencyObject obj) => (bool)obj.GetValue(AllowDragProperty);
        public static void SetAllowDrag(DependencyObject obj, bool value) => obj.SetValue(AllowDragProperty, value);

        public static void AddDragEnterHandler(DependencyObject target, DragEventHandler handler, bool handledEventsToo = false) => Add(target, DragEnterEvent, handler, handledEventsToo);
        public static void AddDragLeaveHandler(DependencyObject target, DragEventHandler handler, bool handledEventsToo = false) => Add(target, DragLeaveEvent, handler, handledEventsToo);
        public static void AddDragOverHandler(DependencyObject target, DragEventHandler handler, bool handledEventsToo = false) => Add(target, DragOverEvent, handler, handledEventsToo);
        public static void AddDropHandler(DependencyObject target, DragEventHandler handler, bool handledEventsToo = false) => Add(target, DropEvent, handler, handledEventsToo);
        public static void AddDragInitializeHandler(DependencyObject target, DragInitializeEventHandler handler, bool handledEventsToo = false) => Add(target, DragInitializeEvent, handler, handledEventsToo);
        public static void AddGiveFeedbackHandler(DependencyObject target, GiveFeedbackEventHandler handler, bool handledEventsToo = false) => Add(target, GiveFeedbackEvent, handler, handledEventsToo);
        public static void AddQueryContinueDragHandler(DependencyObject target, QueryContinueDragEventHandler handler, bool handledEventsToo = false) => Add(target, QueryContinueDragEvent, handler, handledEventsToo);

        private static RoutedEvent Register<T>(string name) => EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(T), typeof(DragDropManager));
        private static void Add(DependencyObject target, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo) => (target as UIElement)?.AddHandler(routedEvent, handler, handledEventsToo);
    }

    public class DragEventArgs : RadRoutedEventArgs
    {
        public object Data { get; set; }
        public DragDropEffects Effects { get; set; }
        public Point GetPosition(IInputElement relativeTo) => Mouse.GetPosition(relativeTo);
    }

    public class DragInitializeEventArgs : RadRoutedEventArgs
    {
        public DragDropEffects AllowedEffects { get; set; }
        public bool Cancel { get; set; }
        public object Data { get; set; }
        public object DragVisual { get; set; }
        public Point DragVisualOffset { get; set; }
        public Point RelativeStartPoint { get; set; }
    }

    public class GiveFeedbackEventArgs : RadRoutedEventArgs
    {
        public DragDropEffects Effects { get; set; }
        public void SetCursor(Cursor cursor) => Mouse.SetCursor(cursor);
    }

    public class QueryContinueDragEventArgs : RadRoutedEventArgs
    {
        public DragDropKeyStates KeyStates { get; set; }
    }

    public interface IDragPayload
    {
        void SetData(string format, object data);
    }

    public static class DragDropPayloadManager
    {
        public static IDragPayload GeneratePayload(object dataConverter) => new Payload();
        public static object GetDataFromObject(object draggedData, string format) => ((draggedData as Payload)?.Data ?? draggedData as IDataObject)?.GetData(format);

        private class Payload : IDragPayload
        {
            internal readonly DataObject Data = new DataObject();
            public void SetData(string format, object data) => Data.SetData(format, data);
        }
    }
}

namespace Telerik.Windows.Data
{
    /// <summary>The items a grid shows.</summary>
    public class DataItemCollection : IEnumerable
    {
        private readonly ItemCollection items;
        internal DataItemCollection(ItemCollection items) { this.items = items; }
        public int Count => items.Count;
        public object this[int index] => items[index];
        public bool IsEmpty => items.IsEmpty;
        public IEnumerable SourceCollection => items.SourceCollection;
        public int IndexOf(object item) => items.IndexOf(item);
        public IEnumerator GetEnumerator() => ((IEnumerable)items).GetEnumerator();
    }

    public class ObservableItemCollection<T> : ObservableCollection<T> { }

    public interface ISuspendNotifications
    {
        void SuspendNotifications();
        void ResumeNotifications();
    }

    public enum FilterOperator { IsEqualTo, IsGreaterThanOrEqualTo, IsLessThanOrEqualTo }

    public class FilterDescriptor
    {
        public FilterDescriptor(string member, FilterOperator filterOperator, object value, bool isCaseSensitive) { Member = member; Operator = filterOperator; Value = value; }
        internal string Member { get; }
        internal FilterOperator Operator { get; }
        internal object Value { get; }
    }

    public class OperatorValueFilterDescriptor
    {
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }

    public class FieldFilterDescriptor
    {
        public OperatorValueFilterDescriptor Filter1 { get; } = new OperatorValueFilterDescriptor();
        public OperatorValueFilterDescriptor Filter2 { get; } = new OperatorValueFilterDescriptor();
    }

    public class DistinctValuesFilterDescriptor
    {
        internal ArrayList DistinctValues { get; } = new ArrayList();
        public void AddDistinctValue(object value) => DistinctValues.Add(value);
    }
}

namespace Telerik.Windows.Core
{
    public class Range<T>
    {
        public Range(T start, T end) { }
    }

    public abstract class PlatformIndependentFreezable : Freezable
    {
        protected abstract PlatformIndependentFreezable CreateInstanceOverride();
        protected override Freezable CreateInstanceCore() => CreateInstanceOverride();
    }
}

namespace Telerik.Windows.Rendering
{
    public interface IDataContainer
    {
        object DataItem { get; set; }
    }
}

namespace Telerik.Windows.Rendering.Virtualization
{
    public class ContainerTypeIdentifier
    {
        public static ContainerTypeIdentifier FromType<T>() => new ContainerTypeIdentifier();
    }
}
