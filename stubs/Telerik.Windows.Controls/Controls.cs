// Stand-in for Telerik UI for WPF: the common controls of Telerik.Windows.Controls, the tree view and the calendar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public static class ChildrenOfTypeExtensions
    {
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T match) yield return match;
                foreach (var inner in child.ChildrenOfType<T>()) yield return inner;
            }
        }

        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var parent = element == null ? null : VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
                if (parent is T match) return match;
            return null;
        }
    }

    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items) { foreach (var item in items) collection.Add(item); }
    }

    public static class KeyboardModifiers
    {
        public static bool IsControlDown => (Keyboard.Modifiers & ModifierKeys.Control) != 0;
    }

    public class LocalizationManager
    {
        public static LocalizationManager Manager { get; set; }
        public ResourceManager ResourceManager { get; set; }
    }

    public static class RadRichTextBoxResources
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager(typeof(RadRichTextBoxResources));
    }

    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute) { this.execute = execute; this.canExecute = canExecute; }
        public event EventHandler CanExecuteChanged { add => CommandManager.RequerySuggested += value; remove => CommandManager.RequerySuggested -= value; }
        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);
        public void Execute(object parameter) => execute(parameter);
    }

    public class CancelRoutedEventArgs : RadRoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public delegate void RadSelectionChangedEventHandler(object sender, RadSelectionChangedEventArgs e);

    public class RadSelectionChangedEventArgs : SelectionChangedEventArgs
    {
        public RadSelectionChangedEventArgs(RoutedEvent id, IList removedItems, IList addedItems) : base(id, removedItems, addedItems) { }
    }

    public class RadButton : Button { }

    public enum TextSearchMode { Contains }

    public class RadComboBox : ComboBox
    {
        public TextSearchMode TextSearchMode { get; set; }
    }

    public class RadContextMenu : ContextMenu
    {
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu));
        public static RadContextMenu GetContextMenu(DependencyObject element) => (RadContextMenu)element.GetValue(ContextMenuProperty);
        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => element.SetValue(ContextMenuProperty, value);

        public event RadRoutedEventHandler Opening;
        public event RadRoutedEventHandler ItemClick;

        /// <summary>The element of type T under the mouse where the menu was opened.</summary>
        public T GetClickedElement<T>() where T : FrameworkElement => Mouse.DirectlyOver as T ?? (Mouse.DirectlyOver as DependencyObject)?.ParentOfType<T>();
    }

    public class RadMenuItem : MenuItem { }

    public class RadTabControl : TabControl
    {
        public new event RadSelectionChangedEventHandler SelectionChanged;
    }

    public class RadTabItem : TabItem { }

    public class RadTreeView : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(RadTreeView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool IsDragDropEnabled { get; set; }
        public event RadRoutedEventHandler ItemClick;
        public event RadRoutedEventHandler ItemDoubleClick;
        public event RadRoutedEventHandler Expanded;
        public event RadRoutedEventHandler Collapsed;

        public void BringItemIntoView(object item) => (ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)?.BringIntoView();
    }

    public class RadTreeViewItem : TreeViewItem
    {
        public object Item => DataContext;
    }

    public class RadDatePicker : DatePicker
    {
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(nameof(SelectedValue), typeof(DateTime?), typeof(RadDatePicker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public DateTime? SelectedValue { get => (DateTime?)GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }
    }

    public class RadCalendar : System.Windows.Controls.Calendar { }

    public class PageIndexChangedEventArgs : EventArgs
    {
        public int NewPageIndex { get; set; }
    }

    public class RadDataPager : Control
    {
        public static readonly DependencyProperty ItemCountProperty = DependencyProperty.Register(nameof(ItemCount), typeof(int), typeof(RadDataPager));
        public int ItemCount { get => (int)GetValue(ItemCountProperty); set => SetValue(ItemCountProperty, value); }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public event EventHandler<PageIndexChangedEventArgs> PageIndexChanged;
    }
}

namespace Telerik.Windows.Controls.TreeView
{
    public class TreeViewDragCue : ItemsControl
    {
        public bool IsDropPossible { get; set; }
    }

    public class TreeViewDragDropOptions
    {
        public const string Key = "TreeViewDragDropOptions";
        public IEnumerable<object> DraggedItems { get; set; }
    }
}

namespace Telerik.Windows.Controls.Calendar
{
    public enum CalendarButtonType { Date, TodayDate }

    public class CalendarButtonContent
    {
        public CalendarButtonType ButtonType { get; set; }
        public DateTime Date { get; set; }
        public bool IsEnabled { get; set; }
    }
}
