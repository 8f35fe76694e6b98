// Stand-in for Telerik UI for WPF: the common controls of Telerik.Windows.Controls (context menu, tabs, pager), the tree view and the calendar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.Calendar;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;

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
            for (var parent = ParentOf(element); parent != null; parent = ParentOf(parent))
                if (parent is T match) return match;
            return null;
        }

        /// <summary>The visual parent, or the logical one for a content element such as a Run.</summary>
        internal static DependencyObject ParentOf(DependencyObject element) => element is Visual ? VisualTreeHelper.GetParent(element) : element == null ? null : LogicalTreeHelper.GetParent(element);

        internal static T SelfOrParent<T>(object element) where T : DependencyObject => element as T ?? (element as DependencyObject).ParentOfType<T>();

        internal static ItemsPanelTemplate HorizontalPanel()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsPanelTemplate(panel);
        }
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

    /// <summary>
    /// Set on an element, the menu becomes its WPF context menu: the element's ContextMenuOpening raises Opening
    /// (Handled keeps the menu shut, as does an empty menu), a MenuItem.Click inside the menu raises ItemClick;
    /// with NotifyOnHeaderClick, so does a click on an entry with sub-entries.
    /// </summary>
    public class RadContextMenu : ContextMenu
    {
        public static new readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu), new PropertyMetadata(null, OnContextMenuChanged));
        public static RadContextMenu GetContextMenu(DependencyObject element) => (RadContextMenu)element.GetValue(ContextMenuProperty);
        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => element.SetValue(ContextMenuProperty, value);
        private DependencyObject clickedElement;

        public RadContextMenu() => AddHandler(MenuItem.ClickEvent, new RoutedEventHandler((s, e) => ItemClick?.Invoke(this, new RadRoutedEventArgs(e.RoutedEvent, e.OriginalSource))));

        public bool NotifyOnHeaderClick { get; set; }

        public event RadRoutedEventHandler Opening;
        public event RadRoutedEventHandler ItemClick;

        /// <summary>The element of type T under the mouse where the menu was opened.</summary>
        public T GetClickedElement<T>() where T : FrameworkElement => ChildrenOfTypeExtensions.SelfOrParent<T>(clickedElement);

        protected override DependencyObject GetContainerForItemOverride() => new RadMenuItem();

        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement element)) return;
            element.ContextMenu = (ContextMenu)e.NewValue;
            element.ContextMenuOpening -= OnOwnerOpening;
            if (e.NewValue != null) element.ContextMenuOpening += OnOwnerOpening;
        }

        /// <summary>Runs for the element whose menu WPF is about to open, not for an outer one that the event bubbles to.</summary>
        private static void OnOwnerOpening(object sender, ContextMenuEventArgs e)
        {
            var owner = e.OriginalSource as DependencyObject;
            while (owner != null && !(owner is FrameworkElement element && element.ContextMenu != null)) owner = ChildrenOfTypeExtensions.ParentOf(owner);
            if (owner != sender) return;
            var menu = GetContextMenu(owner);
            menu.clickedElement = e.OriginalSource as DependencyObject;
            var args = new RadRoutedEventArgs(e.RoutedEvent, menu);
            menu.Opening?.Invoke(menu, args);
            e.Handled = args.Handled || !menu.HasItems;
        }
    }

    public class RadMenuItem : MenuItem
    {
        protected override DependencyObject GetContainerForItemOverride() => new RadMenuItem();

        /// <summary>A left click on an entry with sub-entries closes the menu and raises Click where the menu notifies on a header click.</summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            ItemsControl owner = this;
            while (owner != null && !(owner is RadContextMenu)) owner = ItemsControlFromItemContainer(owner);
            if (!e.Handled && Role == MenuItemRole.SubmenuHeader && owner is RadContextMenu menu && menu.NotifyOnHeaderClick)
            {
                menu.IsOpen = false;
                RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            }
            base.OnMouseLeftButtonUp(e);
        }
    }

    /// <summary>Raises SelectionChanged from the TabControl's own selection change.</summary>
    public class RadTabControl : TabControl
    {
        public new event RadSelectionChangedEventHandler SelectionChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectionChanged?.Invoke(this, new RadSelectionChangedEventArgs(e.RoutedEvent, e.RemovedItems, e.AddedItems));
        }
    }

    public class RadTabItem : TabItem { }

    /// <summary>
    /// A WPF TreeView of RadTreeViewItems: a left click on an item raises ItemClick, a double click ItemDoubleClick
    /// (before the item toggles its expansion), the item's Expanded and Collapsed raise Expanded and Collapsed;
    /// SelectedItem follows the selection both ways.
    /// With IsDragDropEnabled a drag of an item carries its TreeViewDragDropOptions.
    /// </summary>
    public class RadTreeView : System.Windows.Controls.TreeView
    {
        public static new readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(RadTreeView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RadTreeView)d).Select(e.NewValue)));
        private bool isDragDropEnabled, clearing;

        public RadTreeView()
        {
            SelectedItemChanged += (s, e) => { if (e.OriginalSource == this && !clearing) SelectedItem = e.NewValue; };
            AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) => Raise(ItemClick, e)));
            PreviewMouseLeftButtonDown += (s, e) => { if (e.ClickCount == 2) Raise(ItemDoubleClick, e); };
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler((s, e) => Raise(Expanded, e)));
            AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler((s, e) => Raise(Collapsed, e)));
            DragDropManager.AddDragInitializeHandler(this, (s, e) =>
            {
                if (!isDragDropEnabled || !(ChildrenOfTypeExtensions.SelfOrParent<RadTreeViewItem>(e.OriginalSource) is RadTreeViewItem item)) return;
                var payload = DragDropPayloadManager.GeneratePayload(null);
                payload.SetData(TreeViewDragDropOptions.Key, new TreeViewDragDropOptions { DraggedItems = new[] { item.Item } });
                e.Data = payload;
            });
        }

        public new object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool IsDragDropEnabled { get => isDragDropEnabled; set { isDragDropEnabled = value; DragDropManager.SetAllowDrag(this, value); } }
        public event RadRoutedEventHandler ItemClick;
        public event RadRoutedEventHandler ItemDoubleClick;
        public event RadRoutedEventHandler Expanded;
        public event RadRoutedEventHandler Collapsed;

        public void BringItemIntoView(object item) => FindContainer(this, item)?.BringIntoView();

        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

        private void Raise(RadRoutedEventHandler handler, RoutedEventArgs e)
        {
            var item = ChildrenOfTypeExtensions.SelfOrParent<RadTreeViewItem>(e.OriginalSource);
            if (item != null && item.ParentOfType<RadTreeView>() == this) handler?.Invoke(this, new RadRoutedEventArgs(e.RoutedEvent, item));
        }

        private void Select(object item)
        {
            UpdateLayout(); // generates the containers under the parents just expanded
            var container = FindContainer(this, item ?? base.SelectedItem);
            if (container != null) container.IsSelected = item != null;
            // An item this tree does not hold (one of another tree bound to the same property) only clears the own selection.
            else if (FindContainer(this, base.SelectedItem) is TreeViewItem old) { clearing = true; old.IsSelected = false; clearing = false; }
        }

        /// <summary>The container of the item among the generated ones, at any depth.</summary>
        internal static TreeViewItem FindContainer(ItemsControl parent, object item) =>
            item == null ? null : parent.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem
            ?? parent.Items.Cast<object>().Select(child => parent.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem).Where(c => c != null).Select(c => FindContainer(c, item)).FirstOrDefault(c => c != null);
    }

    public class RadTreeViewItem : TreeViewItem
    {
        public object Item => DataContext;

        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();
    }

    /// <summary>SelectedValue and the SelectedDate the picker shows and edits follow each other.</summary>
    public class RadDatePicker : DatePicker
    {
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(nameof(SelectedValue), typeof(DateTime?), typeof(RadDatePicker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => d.SetCurrentValue(SelectedDateProperty, e.NewValue)));
        public DateTime? SelectedValue { get => (DateTime?)GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            SetCurrentValue(SelectedValueProperty, SelectedDate);
        }
    }

    /// <summary>
    /// A WPF Calendar: the DayButtonStyleSelector gets a CalendarButtonContent for each day button whenever the button
    /// shows a day or is enabled again; the button takes the style it returns and is disabled where it set IsEnabled false.
    /// </summary>
    public class RadCalendar : System.Windows.Controls.Calendar
    {
        public RadCalendar() => Loaded += (s, e) =>
        {
            foreach (var button in this.ChildrenOfType<CalendarDayButton>())
            {
                button.DataContextChanged += (b, a) => SelectDayStyle(button);
                // The calendar enables its day buttons again on each update, before it hands them a new day.
                button.IsEnabledChanged += (b, a) => { if ((bool)a.NewValue) Dispatcher.BeginInvoke(new Action(() => SelectDayStyle(button))); };
                SelectDayStyle(button);
            }
        };

        public StyleSelector DayButtonStyleSelector { get; set; }

        private void SelectDayStyle(CalendarDayButton button)
        {
            if (DayButtonStyleSelector == null || !(button.DataContext is DateTime date)) return;
            var content = new CalendarButtonContent { Date = date, ButtonType = date == DateTime.Today ? CalendarButtonType.TodayDate : CalendarButtonType.Date, IsEnabled = true };
            button.Style = DayButtonStyleSelector.SelectStyle(content, button);
            if (!content.IsEnabled) button.IsEnabled = false;
        }
    }

    public class PageIndexChangedEventArgs : EventArgs
    {
        public int NewPageIndex { get; set; }
    }

    /// <summary>A ListBox of the page numbers; the user's pick of a page sets PageIndex and raises PageIndexChanged.</summary>
    public class RadDataPager : ListBox
    {
        public static readonly DependencyProperty ItemCountProperty = DependencyProperty.Register(nameof(ItemCount), typeof(int), typeof(RadDataPager), new PropertyMetadata(0, (d, e) => ((RadDataPager)d).ShowPages()));
        private int pageIndex, pageSize;
        private bool showing;

        public RadDataPager()
        {
            ItemsPanel = ChildrenOfTypeExtensions.HorizontalPanel();
            ShowPages();
        }

        public int ItemCount { get => (int)GetValue(ItemCountProperty); set => SetValue(ItemCountProperty, value); }
        public int PageIndex { get => pageIndex; set { pageIndex = value; ShowPages(); } }
        public int PageSize { get => pageSize; set { pageSize = value; ShowPages(); } }
        public event EventHandler<PageIndexChangedEventArgs> PageIndexChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (showing || SelectedIndex < 0) return;
            pageIndex = SelectedIndex;
            PageIndexChanged?.Invoke(this, new PageIndexChangedEventArgs { NewPageIndex = pageIndex });
        }

        /// <summary>A page size of 0 shows everything on one page.</summary>
        private void ShowPages()
        {
            showing = true;
            ItemsSource = Enumerable.Range(1, PageSize > 0 ? Math.Max(1, (int)Math.Ceiling((double)ItemCount / PageSize)) : 1).ToList();
            SelectedIndex = pageIndex;
            showing = false;
        }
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
