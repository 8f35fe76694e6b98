// Stand-in for Telerik UI for WPF: RadGridView, its columns and Telerik.Windows.Controls.GridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class DataControl : MultiSelector { }

    [ContentProperty(nameof(Columns))]
    public class RadGridView : DataControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(RadGridView));
        private DataItemCollection items;

        /// <summary>The columns stand outside the element tree; they take the grid's DataContext for their bindings.</summary>
        public RadGridView() => Columns.CollectionChanged += (s, e) =>
        {
            foreach (GridViewColumn column in e.NewItems ?? new GridViewColumn[0]) column.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
        };

        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public new DataItemCollection Items => items ?? (items = new DataItemCollection(base.Items));
        public new ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
        public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
        public Collection<GridViewTableDefinition> ChildTableDefinitions { get; } = new Collection<GridViewTableDefinition>();
        public Collection<FilterDescriptor> FilterDescriptors { get; } = new Collection<FilterDescriptor>();
        public Collection<ColumnSortDescriptor> SortDescriptors { get; } = new Collection<ColumnSortDescriptor>();
        public bool AutoGenerateColumns { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool CanUserFreezeColumns { get; set; }
        public bool IsFilteringAllowed { get; set; }
        public bool EnableLostFocusSelectedState { get; set; }
        public int LeftFrozenColumnCount { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public GroupRenderMode GroupRenderMode { get; set; }
        public DataTemplate HierarchyChildTemplate { get; set; }
        public DataTemplateSelector HierarchyChildTemplateSelector { get; set; }
        public Style RowStyle { get; set; }
        public StyleSelector RowStyleSelector { get; set; }
        public object CurrentItem { get; set; }
        public GridViewColumn CurrentColumn { get; set; }
        public GridViewCell CurrentCell { get; set; }
        public GridViewRow ParentRow => this.ParentOfType<GridViewRow>();

        public event EventHandler<RowLoadedEventArgs> RowLoaded;
        public event EventHandler<RowEventArgs> RowIsExpandedChanged;
        public event EventHandler<GridViewDeletingEventArgs> Deleting;
        public event EventHandler<GridViewRowValidatingEventArgs> RowValidating;
        public event EventHandler<GridViewDataLoadingEventArgs> DataLoading;
        public event EventHandler<GridViewClipboardEventArgs> Copying;

        public bool BeginEdit() => !IsReadOnly;
        public bool CommitEdit() => true;
        public void Rebind() => base.Items.Refresh();
        public void ScrollIntoView(object dataItem) => (ItemContainerGenerator.ContainerFromItem(dataItem) as FrameworkElement)?.BringIntoView();
        public void ExportToXlsx(Stream stream, GridViewDocumentExportOptions options) { }
        public void ExpandAllHierarchyItems() { }
        public void CollapseAllHierarchyItems() { }
    }

    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        public GridViewColumn this[string uniqueName] => this.FirstOrDefault(c => c.UniqueName == uniqueName);
    }

    public struct GridViewLength
    {
        private readonly double value;
        private GridViewLength(double value) { this.value = value; }
        public static GridViewLength Auto => new GridViewLength(double.NaN);
        public static implicit operator GridViewLength(double value) => new GridViewLength(value);
    }

    public class GridViewColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object), typeof(GridViewColumn));

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public string UniqueName { get; set; }
        public GridViewLength Width { get; set; }
        public bool IsReadOnly { get; set; }
        public BindingBase IsReadOnlyBinding { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public Brush Background { get; set; }
        public Style CellStyle { get; set; }
        public StyleSelector CellStyleSelector { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate CellEditTemplate { get; set; }
        public ColumnFilterDescriptor ColumnFilterDescriptor { get; } = new ColumnFilterDescriptor();
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase { }
    public class GridViewCheckBoxColumn : GridViewBoundColumnBase { }

    public class GridViewComboBoxColumn : GridViewBoundColumnBase
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(GridViewComboBoxColumn));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public Binding ItemsSourceBinding { get; set; }
        public string DisplayMemberPath { get; set; }
        public string SelectedValueMemberPath { get; set; }
    }

    public class GridViewTableDefinition { }

    public class GridViewDocumentExportOptions
    {
        public bool ShowColumnHeaders { get; set; }
        public bool ShowColumnFooters { get; set; }
        public bool ShowGroupFooters { get; set; }
        public bool ExportDefaultStyles { get; set; }
        public bool AutoFitColumnsWidth { get; set; }
        public IList<GridViewColumn> ExcludedColumns { get; } = new List<GridViewColumn>();
    }

    public class RadRowItem : Control
    {
        public object Item => DataContext;
    }

    public class GridViewDeletingEventArgs : CancelRoutedEventArgs
    {
        public IEnumerable<object> Items { get; set; }
    }

    public class GridViewCellValidationResult
    {
        public string ErrorMessage { get; set; }
        public string PropertyName { get; set; }
    }

    public class GridViewRowValidatingEventArgs : EventArgs
    {
        public GridViewRow Row { get; set; }
        public bool IsValid { get; set; }
        public IList<GridViewCellValidationResult> ValidationResults { get; } = new List<GridViewCellValidationResult>();
        public IDictionary<string, object> OldValues { get; } = new Dictionary<string, object>();
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public enum GroupRenderMode { Flat }

    public class GridViewRow : RadRowItem
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(GridViewRow));
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register(nameof(IsInEditMode), typeof(bool), typeof(GridViewRow));
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public bool IsInEditMode { get => (bool)GetValue(IsInEditModeProperty); set => SetValue(IsInEditModeProperty, value); }
        public bool IsExpandable { get; set; }
        public bool IsExpanded { get; set; }
        public IList<GridViewCellBase> Cells { get; } = new List<GridViewCellBase>();
        public bool CommitEdit() => true;
    }

    public class GridViewCellBase : ContentControl
    {
        public GridViewColumn Column { get; set; }
    }

    public class GridViewCell : GridViewCellBase
    {
        public GridViewDataColumn DataColumn => Column as GridViewDataColumn;
        public object Value { get; set; }
    }

    public class GridViewScrollViewer : ScrollViewer { }

    public class ColumnSortDescriptor
    {
        public GridViewColumn Column { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    /// <summary>The filter a column holds: distinct values and two field conditions.</summary>
    public class ColumnFilterDescriptor : ISuspendNotifications
    {
        public DistinctValuesFilterDescriptor DistinctFilter { get; } = new DistinctValuesFilterDescriptor();
        public FieldFilterDescriptor FieldFilter { get; } = new FieldFilterDescriptor();
        public void SuspendNotifications() { }
        public void ResumeNotifications() { }
        public void Clear() { }
    }

    public class RowEventArgs : EventArgs
    {
        public RadRowItem Row { get; set; }
    }

    public class RowLoadedEventArgs : RowEventArgs
    {
        public object DataElement { get; set; }
    }

    public class GridViewDataLoadingEventArgs : EventArgs
    {
        public object ItemsSource { get; set; }
    }

    public class GridViewClipboardEventArgs : CancelRoutedEventArgs { }
}
