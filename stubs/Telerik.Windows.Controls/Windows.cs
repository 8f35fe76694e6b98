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

namespace Telerik.Windows
{
    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);

    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs() { }
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }
}

namespace Telerik.Windows.DragDrop
{
    public delegate void DragEventHandler(object sender, DragEventArgs e);
    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);
    public delegate void GiveFeedbackEventHandler(object sender, GiveFeedbackEventArgs e);
    public delegate void QueryContinueDragEventHandler(object sender, QueryContinueDragEventArgs e);

    /// <summary>
    /// A left-button drag that starts on an element with AllowDrag raises DragInitialize at the pressed element and
    /// hands the Data it sets to WPF's DoDragDrop; the handlers added here run on WPF's own drag events.
    /// </summary>
    public static class DragDropManager
    {
        private static readonly RoutedEvent DragInitializeEvent = EventManager.RegisterRoutedEvent("DragInitialize", RoutingStrategy.Bubble, typeof(DragInitializeEventHandler), typeof(DragDropManager));
        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached("AllowDrag", typeof(bool), typeof(DragDropManager), new PropertyMetadata(false, OnAllowDragChanged));
        private static MouseButtonEventArgs pressed;
        private static UIElement pressedOn;
        private static Point start;

        public static bool IsDragInProgress { get; private set; }
        public static void SetAllowDrag(DependencyObject obj, bool value) => obj.SetValue(AllowDragProperty, value);

        public static void AddDragEnterHandler(DependencyObject target, DragEventHandler handler, bool handledEventsToo = false) => Add(target, System.Windows.DragDrop.DragEnterEvent, Drag(handler), handledEventsToo);
        public static void AddDragLeaveHandler(DependencyObject target, DragEventHandler handler, bool handledEventsToo = false) => Add(target, System.Windows.DragDrop.DragLeaveEvent, Drag(handler), handledEventsToo);
        public static void AddDragOverHandler(DependencyObject target, DragEventHandler handler, bool handledEventsToo = false) => Add(target, System.Windows.DragDrop.DragOverEvent, Drag(handler), handledEventsToo);
        public static void AddDropHandler(DependencyObject target, DragEventHandler handler, bool handledEventsToo = false) => Add(target, System.Windows.DragDrop.DropEvent, Drag(handler), handledEventsToo);
        public static void AddDragInitializeHandler(DependencyObject target, DragInitializeEventHandler handler, bool handledEventsToo = false) => Add(target, DragInitializeEvent, handler, handledEventsToo);
        public static void AddGiveFeedbackHandler(DependencyObject target, GiveFeedbackEventHandler handler, bool handledEventsToo = false) =>
            Add(target, System.Windows.DragDrop.GiveFeedbackEvent, new System.Windows.GiveFeedbackEventHandler((s, e) => Call(e, new GiveFeedbackEventArgs(e), a => handler(s, a))), handledEventsToo);
        public static void AddQueryContinueDragHandler(DependencyObject target, QueryContinueDragEventHandler handler, bool handledEventsToo = false) =>
            Add(target, System.Windows.DragDrop.QueryContinueDragEvent, new System.Windows.QueryContinueDragEventHandler((s, e) => Call(e, new QueryContinueDragEventArgs(e), a => handler(s, a))), handledEventsToo);

        private static System.Windows.DragEventHandler Drag(DragEventHandler handler) => (s, e) => Call(e, new DragEventArgs(e), a => handler(s, a));
        private static void Add(DependencyObject target, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo) => (target as UIElement)?.AddHandler(routedEvent, handler, handledEventsToo);

        private static void Call<T>(RoutedEventArgs wpfArgs, T args, Action<T> handler) where T : RoutedEventArgs
        {
            args.Handled = wpfArgs.Handled;
            handler(args);
            wpfArgs.Handled = args.Handled;
        }

        private static void OnAllowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element)) return;
            element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, (MouseButtonEventHandler)Press);
            element.RemoveHandler(UIElement.MouseMoveEvent, (MouseEventHandler)Move);
            if (!(bool)e.NewValue) return;
            element.AddHandler(UIElement.MouseLeftButtonDownEvent, (MouseButtonEventHandler)Press, true);
            element.AddHandler(UIElement.MouseMoveEvent, (MouseEventHandler)Move, true);
        }

        /// <summary>The press bubbles from the innermost element with AllowDrag, which takes it.</summary>
        private static void Press(object sender, MouseButtonEventArgs e)
        {
            if (pressed == e) return;
            pressed = e;
            pressedOn = (UIElement)sender;
            start = e.GetPosition(pressedOn);
        }

        private static void Move(object sender, MouseEventArgs e)
        {
            if (sender != pressedOn) return;
            if (e.LeftButton != MouseButtonState.Pressed) { pressedOn = null; return; }
            // Another element holding the mouse (a scrollbar thumb, an expander, a column gripper) starts no drag; a grid captures on its own press.
            if (Mouse.Captured != null && Mouse.Captured != Controls.ChildrenOfTypeExtensions.SelfOrParent<DataGrid>(pressed.OriginalSource)) return;
            var moved = e.GetPosition(pressedOn) - start;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            var source = pressedOn;
            pressedOn = null;
            var args = new DragInitializeEventArgs(DragInitializeEvent, pressed.OriginalSource) { AllowedEffects = DragDropEffects.All, RelativeStartPoint = start };
            (pressed.OriginalSource as IInputElement ?? source).RaiseEvent(args);
            if (args.Cancel) return;
            IsDragInProgress = true;
            try { System.Windows.DragDrop.DoDragDrop(source, DragDropPayloadManager.ToDataObject(args.Data), args.AllowedEffects); }
            finally { IsDragInProgress = false; }
        }
    }

    /// <summary>Data is the IDataObject of WPF's drag; Effects and the position are those of WPF's drag event.</summary>
    public class DragEventArgs : RadRoutedEventArgs
    {
        private readonly System.Windows.DragEventArgs args;
        internal DragEventArgs(System.Windows.DragEventArgs args) : base(args.RoutedEvent, args.OriginalSource) => this.args = args;
        public object Data => args.Data;
        public DragDropEffects Effects { get => args.Effects; set => args.Effects = value; }
        public Point GetPosition(IInputElement relativeTo) => args.GetPosition(relativeTo);
    }

    public class DragInitializeEventArgs : RadRoutedEventArgs
    {
        internal DragInitializeEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
        public DragDropEffects AllowedEffects { get; set; }
        public bool Cancel { get; set; }
        public object Data { get; set; }
        /// <summary>
        /// DragVisual and DragVisualOffset are set but never read by this stub, so no drag visual
        /// follows the mouse, unlike Telerik's DragDropManager, which shows it during the drag.
        /// </summary>
        public object DragVisual { get; set; }
        public Point DragVisualOffset { get; set; }
        public Point RelativeStartPoint { get; set; }
    }

    public class GiveFeedbackEventArgs : RadRoutedEventArgs
    {
        private readonly System.Windows.GiveFeedbackEventArgs args;
        internal GiveFeedbackEventArgs(System.Windows.GiveFeedbackEventArgs args) : base(args.RoutedEvent, args.OriginalSource) => this.args = args;
        public DragDropEffects Effects => args.Effects;

        public void SetCursor(Cursor cursor)
        {
            args.UseDefaultCursors = false;
            Mouse.SetCursor(cursor);
        }
    }

    public class QueryContinueDragEventArgs : RadRoutedEventArgs
    {
        private readonly System.Windows.QueryContinueDragEventArgs args;
        internal QueryContinueDragEventArgs(System.Windows.QueryContinueDragEventArgs args) : base(args.RoutedEvent, args.OriginalSource) => this.args = args;
        public DragDropKeyStates KeyStates => args.KeyStates;
    }

    public interface IDragPayload
    {
        void SetData(string format, object data);
    }

    public static class DragDropPayloadManager
    {
        /// <summary>
        /// Ignores dataConverter in this stub; Telerik uses the converter to supply the data in
        /// further formats.
        /// </summary>
        public static IDragPayload GeneratePayload(object dataConverter) => new Payload();
        public static object GetDataFromObject(object draggedData, string format) => ((draggedData as Payload)?.Data ?? draggedData as IDataObject)?.GetData(format);

        /// <summary>What WPF's DoDragDrop carries: the payload's data object, or the data itself.</summary>
        internal static object ToDataObject(object data) => (data as Payload)?.Data ?? data ?? new DataObject();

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

    /// <summary>
    /// A plain ObservableCollection in this stub, without Telerik's notice of property changes
    /// inside the items.
    /// </summary>
    public class ObservableItemCollection<T> : ObservableCollection<T> { }

    public interface ISuspendNotifications
    {
        void SuspendNotifications();
        void ResumeNotifications();
    }

    public enum FilterOperator { IsEqualTo, IsGreaterThanOrEqualTo, IsLessThanOrEqualTo }

    public class FilterDescriptor
    {
        /// <summary>
        /// isCaseSensitive is dropped, and Member, Operator and Value are internal in this stub,
        /// whereas Telerik's FilterDescriptor keeps them all, IsCaseSensitive included, as public
        /// properties.
        /// </summary>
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
        /// <summary>
        /// Start and end are discarded in this stub, unlike Telerik's Range, which keeps them as
        /// its Start and End.
        /// </summary>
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
        /// <summary>
        /// Records nothing about T in this stub, so all identifiers are alike, unlike Telerik,
        /// where the identifier tells container types apart.
        /// </summary>
        public static ContainerTypeIdentifier FromType<T>() => new ContainerTypeIdentifier();
    }
}
