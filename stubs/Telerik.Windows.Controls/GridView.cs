// Stand-in for Telerik UI for WPF: RadGridView, its columns and Telerik.Windows.Controls.GridView, built on WPF's DataGrid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using ClosedXML.Excel;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// DataControl is WPF's DataGrid in this stub, so RadGridView and everything built on it take
    /// the DataGrid's members and behaviour, whereas Telerik's DataControl is its own control.
    /// </summary>
    public class DataControl : DataGrid { }

    /// <summary>
    /// The program's columns become DataGrid columns once the grid has its template; the DataGrid's own events raise the
    /// grid's events: LoadingRow RowLoaded, BeginningEdit and RowEditEnding RowValidating, the Delete key Deleting, the copy
    /// command Copying, a new ItemsSource DataLoading, and a row's expander RowIsExpandedChanged.
    /// </summary>
    [ContentProperty(nameof(Columns))]
    public class RadGridView : DataControl
    {
        private readonly Dictionary<GridViewBoundColumnBase, object> oldValues = new Dictionary<GridViewBoundColumnBase, object>();
        private readonly Dictionary<object, bool> expandStates = new Dictionary<object, bool>();
        private DataItemCollection items;
        private DataGridTemplateColumn hierarchyColumn;
        private object editItem;
        private GridViewRow invalidRow;
        private bool columnsShown, allExpanded, syncing, sourcesUpdated;

        public RadGridView()
        {
            SelectionMode = DataGridSelectionMode.Single;
            CanUserAddRows = false;
            ColumnWidth = DataGridLength.Auto;
            RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;
            Columns.CollectionChanged += ColumnsChanged;
            SelectedItems.CollectionChanged += SelectedItemsChanged;
            FilterDescriptors.CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Reset) foreach (var column in Columns.Where(c => c.HasFilter)) column.ColumnFilterDescriptor.Clear(); ApplyFilter(); };
            SortDescriptors.CollectionChanged += (s, e) => ApplySort();
        }

        public new DataItemCollection Items => items ?? (items = new DataItemCollection(base.Items));
        public new ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
        public new GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
        public Collection<GridViewTableDefinition> ChildTableDefinitions { get; } = new Collection<GridViewTableDefinition>();
        /// <summary>
        /// In this stub column filters are kept apart from this list and never added to it; a Reset
        /// of the list still clears them through the handler in the constructor. Telerik's grid
        /// adds each active ColumnFilterDescriptor to FilterDescriptors.
        /// </summary>
        public ObservableCollection<FilterDescriptor> FilterDescriptors { get; } = new ObservableCollection<FilterDescriptor>();
        public ObservableCollection<ColumnSortDescriptor> SortDescriptors { get; } = new ObservableCollection<ColumnSortDescriptor>();
        /// <summary>
        /// In this stub ShowGroupPanel, CanUserFreezeColumns, IsFilteringAllowed,
        /// EnableLostFocusSelectedState and GroupRenderMode are only stored and change nothing
        /// shown, whereas in Telerik, for example, ShowGroupPanel shows the panel for grouping by a
        /// column and IsFilteringAllowed shows the filter buttons in the headers.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
        public bool CanUserFreezeColumns { get; set; }
        public bool IsFilteringAllowed { get; set; }
        public bool EnableLostFocusSelectedState { get; set; }
        public GroupRenderMode GroupRenderMode { get; set; }
        /// <summary>
        /// Either value leaves the DataGrid's row headers on in this stub (All or Row), whereas
        /// Telerik's ShowColumnHeaders switches only the column headers.
        /// </summary>
        public bool ShowColumnHeaders { get => HeadersVisibility.HasFlag(DataGridHeadersVisibility.Column); set => HeadersVisibility = value ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Row; }
        public int LeftFrozenColumnCount { get => FrozenColumnCount; set => FrozenColumnCount = value; }
        public DataTemplate HierarchyChildTemplate { get => RowDetailsTemplate; set { RowDetailsTemplate = value; ShowHierarchy(); } }
        public new GridViewColumn CurrentColumn { get => GridViewColumn.From(base.CurrentColumn); set => base.CurrentColumn = value?.DataGridColumn; }
        public new GridViewCell CurrentCell => !base.CurrentCell.IsValid ? null : (ItemContainerGenerator.ContainerFromItem(base.CurrentCell.Item) as GridViewRow)?.Cells.OfType<GridViewCell>().FirstOrDefault(c => c.Column?.DataGridColumn == base.CurrentCell.Column);
        public GridViewRow ParentRow => this.ParentOfType<GridViewRow>();

        /// <summary>The child template is chosen per row by the DataGrid's details presenter.</summary>
        public DataTemplateSelector HierarchyChildTemplateSelector { get => RowDetailsTemplateSelector; set { RowDetailsTemplateSelector = value; ShowHierarchy(); } }

        public event EventHandler<RowLoadedEventArgs> RowLoaded;
        public event EventHandler<RowEventArgs> RowIsExpandedChanged;
        public event EventHandler<GridViewDeletingEventArgs> Deleting;
        public event EventHandler<GridViewRowValidatingEventArgs> RowValidating;
        public event EventHandler<GridViewDataLoadingEventArgs> DataLoading;
        public event EventHandler<GridViewClipboardEventArgs> Copying;

        /// <summary>Edits the current cell, or the first shown one of the current item, after scrolling it into view.</summary>
        public new bool BeginEdit()
        {
            if (CurrentItem == null) return false;
            if (base.CurrentColumn == null) base.CurrentColumn = base.Columns.FirstOrDefault(c => c.Visibility == Visibility.Visible && !c.IsReadOnly);
            ScrollIntoView(CurrentItem, base.CurrentColumn);
            UpdateLayout();
            return base.BeginEdit();
        }

        public void Rebind()
        {
            CommitEdit(DataGridEditingUnit.Row, true);
            base.Items.Refresh();
        }

        public void ExpandAllHierarchyItems() => SetAllExpanded(true);
        public void CollapseAllHierarchyItems() => SetAllExpanded(false);

        /// <summary>Writes the shown columns (less the excluded ones) and the shown rows to an .xlsx stream; a combo column writes the text it shows.</summary>
        public void ExportToXlsx(Stream stream, GridViewDocumentExportOptions options)
        {
            var columns = Columns.Where(c => c.IsVisible && !options.ExcludedColumns.Contains(c)).ToList();
            using (var book = new XLWorkbook())
            {
                var sheet = book.Worksheets.Add("Sheet1");
                var row = 0;
                if (options.ShowColumnHeaders)
                {
                    row++;
                    for (var i = 0; i < columns.Count; i++) sheet.Cell(row, i + 1).Value = (columns[i].Header as TextBlock)?.Text ?? columns[i].Header?.ToString();
                }
                foreach (var item in base.Items)
                {
                    row++;
                    for (var i = 0; i < columns.Count; i++) sheet.Cell(row, i + 1).Value = columns[i].Shown(item);
                }
                if (options.AutoFitColumnsWidth) sheet.Columns().AdjustToContents();
                book.SaveAs(stream);
            }
        }

        public override void OnApplyTemplate()
        {
            if (!columnsShown)
            {
                columnsShown = true;
                ShowHierarchy();
                foreach (var column in Columns) base.Columns.Add(column.Realize());
            }
            base.OnApplyTemplate();
        }

        protected override DependencyObject GetContainerForItemOverride() => new GridViewRow { Grid = this };

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (newValue != null) DataLoading?.Invoke(this, new GridViewDataLoadingEventArgs { ItemsSource = newValue });
            expandStates.Clear();
            base.OnItemsSourceChanged(oldValue, newValue);
            if (SortDescriptors.Count > 0) ApplySort();
        }

        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            var row = (GridViewRow)e.Row;
            row.IsExpanded = expandStates.TryGetValue(row.Item, out var expanded) ? expanded : allExpanded;
            RowLoaded?.Invoke(this, new RowLoadedEventArgs { Row = row, DataElement = row.Item });
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (syncing) return;
            syncing = true;
            foreach (var item in e.RemovedItems) SelectedItems.Remove(item);
            foreach (var item in e.AddedItems) if (!SelectedItems.Contains(item)) SelectedItems.Add(item);
            syncing = false;
        }

        /// <summary>A column's IsReadOnlyBinding read on the row (through its converter) keeps the cell out of edit; the first cell edited in a row takes the row's old values.</summary>
        protected override void OnBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            if (GridViewColumn.From(e.Column)?.IsReadOnlyBinding is Binding readOnly && ValueReader.Read(e.Row.Item, readOnly.Path.Path) is var value
                && (readOnly.Converter?.Convert(value, typeof(bool), readOnly.ConverterParameter, readOnly.ConverterCulture) ?? value) is true) e.Cancel = true;
            base.OnBeginningEdit(e);
            if (e.Cancel || editItem == e.Row.Item) return;
            editItem = e.Row.Item;
            oldValues.Clear();
            foreach (var column in Columns.OfType<GridViewBoundColumnBase>()) oldValues[column] = column.ValueOf(editItem);
        }

        /// <summary>
        /// A committed row writes its cells to the item and is handed to RowValidating; an invalid row stays in edit with its
        /// messages as tooltip. A cancelled row gets back the values it had before the edit.
        /// </summary>
        protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
        {
            base.OnRowEditEnding(e);
            var row = (GridViewRow)e.Row;
            if (e.Cancel) return;
            if (e.EditAction == DataGridEditAction.Commit)
            {
                sourcesUpdated = true;
                if (row.BindingGroup?.UpdateSources() == false) { e.Cancel = true; return; }
                var args = new GridViewRowValidatingEventArgs { Row = row, IsValid = true };
                foreach (var old in oldValues.Where(o => o.Key.UniqueName != null)) args.OldValues[old.Key.UniqueName] = old.Value;
                RowValidating?.Invoke(this, args);
                if (!args.IsValid)
                {
                    e.Cancel = true;
                    (invalidRow = row).ToolTip = string.Join(Environment.NewLine, args.ValidationResults.Select(r => r.ErrorMessage));
                    return;
                }
            }
            else if (sourcesUpdated)
                foreach (var old in oldValues.Where(o => !Equals(o.Key.ValueOf(row.Item), o.Value))) ValueReader.Write(row.Item, old.Key.Path, old.Value);
            if (invalidRow == row) row.ClearValue(ToolTipProperty);
            invalidRow = null;
            editItem = null;
            sourcesUpdated = false;
            row.SetCurrentValue(GridViewRow.IsInEditModeProperty, false);
        }

        /// <summary>The Delete key on the grid or a cell of it not in edit hands the selected rows to Deleting (unless the grid is read-only or CanUserDeleteRows is off); unless cancelled they leave the source list. The DataGrid's own Delete command is off, so no row leaves without Deleting.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            var cell = e.OriginalSource as DataGridCell ?? (e.OriginalSource as DependencyObject)?.ParentOfType<DataGridCell>();
            if (e.Key != Key.Delete || IsReadOnly || !CanUserDeleteRows || SelectedItems.Count == 0 || (cell == null ? e.OriginalSource != this : cell.IsEditing || cell.ParentOfType<RadGridView>() != this)) return;
            e.Handled = true;
            var args = new GridViewDeletingEventArgs { Items = SelectedItems.ToList() };
            Deleting?.Invoke(this, args);
            if (args.Cancel) return;
            CancelEdit(DataGridEditingUnit.Row);
            var view = (IEditableCollectionView)base.Items;
            if (view.CanRemove) foreach (var item in args.Items.Where(base.Items.Contains).ToList()) view.Remove(item);
        }

        protected override void OnCanExecuteDelete(CanExecuteRoutedEventArgs e) => e.Handled = e.ContinueRouting = true;

        protected override void OnExecutedCopy(ExecutedRoutedEventArgs args)
        {
            var e = new GridViewClipboardEventArgs();
            Copying?.Invoke(this, e);
            if (!e.Cancel) base.OnExecutedCopy(args);
        }

        /// <summary>A right click on the header of a column whose filter is set offers to clear it, in place of Telerik's filter popup.</summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            var column = GridViewColumn.From(ChildrenOfTypeExtensions.SelfOrParent<DataGridColumnHeader>(e.OriginalSource)?.Column);
            if (column?.HasFilter != true) return;
            var clear = new MenuItem { Header = "Filter löschen" };
            clear.Click += (s, a) => column.ColumnFilterDescriptor.Clear();
            new ContextMenu { Items = { clear }, IsOpen = true };
            e.Handled = true;
        }

        internal void OnRowExpandedChanged(GridViewRow row)
        {
            expandStates[row.Item] = row.IsExpanded;
            RowIsExpandedChanged?.Invoke(this, new RowEventArgs { Row = row });
        }

        /// <summary>Shows the rows that pass every FilterDescriptor and every column's filter.</summary>
        internal void ApplyFilter()
        {
            CommitEdit(DataGridEditingUnit.Row, true);
            var filter = FilterDescriptors.Count == 0 && Columns.All(c => !c.HasFilter) ? null : new Predicate<object>(Keeps);
            if (base.Items.Filter == filter) base.Items.Refresh();
            else base.Items.Filter = filter;
        }

        /// <summary>
        /// In this stub only IsEqualTo and IsGreaterThanOrEqualTo are told apart, and any other
        /// operator is tested as less than or equal. IsEqualTo also matches on the text of both
        /// values, so 1 equals "1". Values of different types are compared by their text ordinally,
        /// so 10 against "9" compares "10" with "9" and comes out lower, whereas Telerik applies
        /// each operator as named.
        /// </summary>
        internal static bool Matches(object value, FilterOperator filterOperator, object wanted)
        {
            if (filterOperator == FilterOperator.IsEqualTo) return Equals(value, wanted) || Convert.ToString(value) == Convert.ToString(wanted);
            if (value == null) return false;
            var order = value is IComparable comparable && value.GetType() == wanted?.GetType() ? comparable.CompareTo(wanted) : string.CompareOrdinal(value.ToString(), Convert.ToString(wanted));
            return filterOperator == FilterOperator.IsGreaterThanOrEqualTo ? order >= 0 : order <= 0;
        }

        private bool Keeps(object item) => FilterDescriptors.All(f => Matches(ValueReader.Read(item, f.Member), f.Operator, f.Value)) && Columns.All(c => c.ColumnFilterDescriptor.Keeps(item));

        private void ApplySort()
        {
            CommitEdit(DataGridEditingUnit.Row, true);
            base.Items.SortDescriptions.Clear();
            foreach (var sort in SortDescriptors.Where(s => s.Column?.Path != null)) base.Items.SortDescriptions.Add(new SortDescription(sort.Column.Path, sort.SortDirection));
        }

        /// <summary>The columns stand outside the element tree; they take the grid's DataContext for their bindings.</summary>
        private void ColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (GridViewColumn column in e.NewItems ?? new GridViewColumn[0])
            {
                column.Owner = this;
                column.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
            }
            if (!columnsShown) return;
            foreach (GridViewColumn column in e.OldItems ?? new GridViewColumn[0]) base.Columns.Remove(column.DataGridColumn);
            if (e.Action == NotifyCollectionChangedAction.Reset) foreach (var column in base.Columns.Where(c => c != hierarchyColumn).ToList()) base.Columns.Remove(column);
            var index = e.NewStartingIndex + (hierarchyColumn == null ? 0 : 1);
            foreach (GridViewColumn column in e.NewItems ?? new GridViewColumn[0]) base.Columns.Insert(Math.Min(index++, base.Columns.Count), column.Realize());
        }

        private void SelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (syncing) return;
            syncing = true;
            if (SelectionMode == DataGridSelectionMode.Single) SelectedItem = SelectedItems.LastOrDefault();
            else
            {
                BeginUpdateSelectedItems();
                base.SelectedItems.Clear();
                foreach (var item in SelectedItems) base.SelectedItems.Add(item);
                EndUpdateSelectedItems();
            }
            syncing = false;
        }

        /// <summary>A grid with a child template gets a first column whose expander opens the row's child below it.</summary>
        private void ShowHierarchy()
        {
            if (!columnsShown || hierarchyColumn != null || RowDetailsTemplate == null && RowDetailsTemplateSelector == null) return;
            var rowSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(GridViewRow), 1);
            var expander = new FrameworkElementFactory(typeof(Expander));
            expander.SetBinding(Expander.IsExpandedProperty, new Binding(nameof(GridViewRow.IsExpanded)) { RelativeSource = rowSource, Mode = BindingMode.TwoWay });
            expander.SetBinding(VisibilityProperty, new Binding(nameof(GridViewRow.IsExpandable)) { RelativeSource = rowSource, Converter = GridViewColumn.VisibleWhenTrue });
            base.Columns.Insert(0, hierarchyColumn = new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = expander }, IsReadOnly = true, CanUserResize = false });
        }

        private void SetAllExpanded(bool expanded)
        {
            allExpanded = expanded;
            expandStates.Clear();
            foreach (var item in base.Items)
                if (ItemContainerGenerator.ContainerFromItem(item) is GridViewRow row) row.IsExpanded = expanded;
        }
    }

    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        public GridViewColumn this[string uniqueName] => this.FirstOrDefault(c => c.UniqueName == uniqueName);
    }

    public struct GridViewLength
    {
        internal readonly DataGridLength? Length;
        private GridViewLength(DataGridLength length) { Length = length; }
        /// <summary>
        /// In this stub only Auto and a fixed pixel width can be made, and a default GridViewLength
        /// leaves the column's width as it is; Telerik's GridViewLength also has star, SizeToCells
        /// and SizeToHeader widths.
        /// </summary>
        public static GridViewLength Auto => new GridViewLength(DataGridLength.Auto);
        public static implicit operator GridViewLength(double value) => new GridViewLength(new DataGridLength(value));
    }

    /// <summary>A column of the grid; it becomes a DataGrid column, with Header and IsVisible bound to it.</summary>
    public class GridViewColumn : FrameworkContentElement
    {
        internal static readonly IValueConverter VisibleWhenTrue = new BooleanToVisibilityConverter();
        private static readonly DependencyProperty SourceColumnProperty = DependencyProperty.RegisterAttached("SourceColumn", typeof(GridViewColumn), typeof(GridViewColumn));
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object), typeof(GridViewColumn));
        private ColumnFilterDescriptor columnFilterDescriptor;
        private GridViewLength width;
        private bool isReadOnly;
        private Style cellStyle;
        private string uniqueName;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public string UniqueName { get => uniqueName ?? Path; set => uniqueName = value; }
        public GridViewLength Width { get => width; set { width = value; Apply(); } }
        public bool IsReadOnly { get => isReadOnly; set { isReadOnly = value; Apply(); } }
        public Style CellStyle { get => cellStyle; set { cellStyle = value; Apply(); } }
        public BindingBase IsReadOnlyBinding { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public Brush Background { get; set; }
        public StyleSelector CellStyleSelector { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate CellEditTemplate { get; set; }
        public ColumnFilterDescriptor ColumnFilterDescriptor => columnFilterDescriptor ?? (columnFilterDescriptor = new ColumnFilterDescriptor(this));

        internal RadGridView Owner { get; set; }
        internal DataGridColumn DataGridColumn { get; private set; }
        internal virtual string Path => null;
        internal bool HasFilter => columnFilterDescriptor?.IsActive == true;

        internal static GridViewColumn From(DataGridColumn column) => column?.GetValue(SourceColumnProperty) as GridViewColumn;

        /// <summary>The value the column shows for a row, as filters and the export compare and write it.</summary>
        internal virtual object Shown(object item) => null;

        internal DataGridColumn Realize()
        {
            DataGridColumn = CreateColumn();
            DataGridColumn.SetValue(SourceColumnProperty, this);
            BindingOperations.SetBinding(DataGridColumn, DataGridColumn.HeaderProperty, new Binding(nameof(Header)) { Source = this });
            BindingOperations.SetBinding(DataGridColumn, DataGridColumn.VisibilityProperty, new Binding(nameof(IsVisible)) { Source = this, Converter = VisibleWhenTrue });
            DataGridColumn.SortMemberPath = Path;
            Apply();
            return DataGridColumn;
        }

        protected virtual DataGridColumn CreateColumn() => new DataGridTemplateColumn { CellTemplate = CellTemplate, CellEditingTemplate = CellEditTemplate };

        private void Apply()
        {
            if (DataGridColumn == null) return;
            if (width.Length is DataGridLength length) DataGridColumn.Width = length;
            DataGridColumn.IsReadOnly = isReadOnly;
            DataGridColumn.CellStyle = cellStyle;
        }
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }
        internal override string Path => DataMemberBinding?.Path?.Path;
        internal object ValueOf(object item) => DataMemberBinding == null ? null : ValueReader.Read(item, Path);
        internal override object Shown(object item) => ValueOf(item);
    }

    /// <summary>Text from DataMemberBinding, or the column's CellTemplate and CellEditTemplate.</summary>
    public class GridViewDataColumn : GridViewBoundColumnBase
    {
        protected override DataGridColumn CreateColumn()
        {
            if (CellTemplate == null && CellEditTemplate == null)
                return new DataGridTextColumn
                {
                    Binding = DataMemberBinding,
                    ElementStyle = new Style(typeof(TextBlock), DataGridTextColumn.DefaultElementStyle) { Setters = { new Setter(TextBlock.TextAlignmentProperty, TextAlignment) } }
                };
            var text = new FrameworkElementFactory(typeof(TextBlock));
            if (DataMemberBinding != null) text.SetBinding(TextBlock.TextProperty, DataMemberBinding);
            return new DataGridTemplateColumn { CellTemplate = CellTemplate ?? new DataTemplate { VisualTree = text }, CellEditingTemplate = CellEditTemplate };
        }
    }

    public class GridViewCheckBoxColumn : GridViewBoundColumnBase
    {
        protected override DataGridColumn CreateColumn() => new DataGridCheckBoxColumn { Binding = DataMemberBinding };
    }

    /// <summary>A combo box column: its choices from ItemsSource, or per row from ItemsSourceBinding.</summary>
    public class GridViewComboBoxColumn : GridViewBoundColumnBase
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(GridViewComboBoxColumn),
            new PropertyMetadata((d, e) => { if (((GridViewColumn)d).HasFilter) ((GridViewColumn)d).Owner?.ApplyFilter(); }));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public Binding ItemsSourceBinding { get; set; }
        public string DisplayMemberPath { get; set; }
        public string SelectedValueMemberPath { get; set; }

        /// <summary>The text the combo box shows for the row's value.</summary>
        internal override object Shown(object item)
        {
            var value = ValueOf(item);
            var choices = ItemsSourceBinding == null ? ItemsSource : ValueReader.Read(item, ItemsSourceBinding.Path.Path) as IEnumerable;
            var choice = choices?.Cast<object>().FirstOrDefault(c => Equals(ValueReader.Read(c, SelectedValueMemberPath), value));
            return choice == null ? null : ValueReader.Read(choice, DisplayMemberPath);
        }

        protected override DataGridColumn CreateColumn()
        {
            var column = new DataGridComboBoxColumn { SelectedValueBinding = DataMemberBinding, SelectedValuePath = SelectedValueMemberPath, DisplayMemberPath = DisplayMemberPath };
            if (ItemsSourceBinding == null) BindingOperations.SetBinding(column, DataGridComboBoxColumn.ItemsSourceProperty, new Binding(nameof(ItemsSource)) { Source = this });
            else
            {
                column.ElementStyle = new Style(typeof(ComboBox), DataGridComboBoxColumn.DefaultElementStyle) { Setters = { new Setter(ItemsControl.ItemsSourceProperty, ItemsSourceBinding) } };
                column.EditingElementStyle = new Style(typeof(ComboBox), DataGridComboBoxColumn.DefaultEditingElementStyle) { Setters = { new Setter(ItemsControl.ItemsSourceProperty, ItemsSourceBinding) } };
            }
            return column;
        }
    }

    /// <summary>
    /// This type is empty in this stub and ChildTableDefinitions is only held, so a hierarchy comes
    /// only from HierarchyChildTemplate or HierarchyChildTemplateSelector, whereas in Telerik a
    /// table definition with a relation gives each row a child grid of its related items.
    /// </summary>
    public class GridViewTableDefinition { }

    public class GridViewDocumentExportOptions
    {
        public bool ShowColumnHeaders { get; set; }
        /// <summary>
        /// In this stub ExportToXlsx reads only ShowColumnHeaders, AutoFitColumnsWidth and
        /// ExcludedColumns, so the footer and style options here have no effect, whereas Telerik's
        /// export writes column and group footers and the default styles when they are set.
        /// </summary>
        public bool ShowColumnFooters { get; set; }
        public bool ShowGroupFooters { get; set; }
        public bool ExportDefaultStyles { get; set; }
        public bool AutoFitColumnsWidth { get; set; }
        public IList<GridViewColumn> ExcludedColumns { get; } = new List<GridViewColumn>();
    }

    public class RadRowItem : DataGridRow { }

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

    /// <summary>Reads and writes a binding path on an item, as the grid's cells do.</summary>
    internal sealed class ValueReader : DependencyObject
    {
        private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(ValueReader));

        internal static object Read(object item, string path)
        {
            var reader = new ValueReader();
            BindingOperations.SetBinding(reader, ValueProperty, new Binding(path ?? "") { Source = item, Mode = BindingMode.OneTime });
            return reader.GetValue(ValueProperty);
        }

        internal static void Write(object item, string path, object value)
        {
            var writer = new ValueReader();
            BindingOperations.SetBinding(writer, ValueProperty, new Binding(path) { Source = item, Mode = BindingMode.TwoWay });
            writer.SetCurrentValue(ValueProperty, value);
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// In this stub the enum has only Flat, whereas Telerik's GroupRenderMode also has Nested.
    /// </summary>
    public enum GroupRenderMode { Flat }

    /// <summary>The DataGrid's row; its own template puts GridViewCells in it and the hierarchy child below it.</summary>
    public class GridViewRow : RadRowItem
    {
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register(nameof(IsInEditMode), typeof(bool), typeof(GridViewRow),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsInEditModeChanged));
        public static readonly DependencyProperty IsExpandableProperty = DependencyProperty.Register(nameof(IsExpandable), typeof(bool), typeof(GridViewRow), new PropertyMetadata(true));
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(GridViewRow), new PropertyMetadata(false, OnIsExpandedChanged));
        private static readonly ControlTemplate RowTemplate = CreateTemplate();

        public GridViewRow() { Template = RowTemplate; }

        internal RadGridView Grid { get; set; }
        public bool IsInEditMode { get => (bool)GetValue(IsInEditModeProperty); set => SetValue(IsInEditModeProperty, value); }
        public bool IsExpandable { get => (bool)GetValue(IsExpandableProperty); set => SetValue(IsExpandableProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public IList<GridViewCellBase> Cells => this.ChildrenOfType<GridViewCellBase>().Where(c => c.Column != null && c.ParentOfType<GridViewRow>() == this).ToList();
        public bool CommitEdit() => Grid?.CommitEdit(DataGridEditingUnit.Row, true) ?? true;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var root = (System.Windows.Controls.Grid)GetTemplateChild("Root");
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition());
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var row = (GridViewRow)d;
            row.DetailsVisibility = row.IsExpanded ? Visibility.Visible : Visibility.Collapsed;
            row.Grid?.OnRowExpandedChanged(row);
        }

        private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var row = (GridViewRow)d;
            if (row.IsInEditMode && !row.IsEditing && row.Grid != null)
                row.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    row.Grid.CurrentItem = row.Item;
                    row.Grid.BeginEdit();
                }));
        }

        /// <summary>The DataGrid row's template with GridViewCells in place of DataGridCells.</summary>
        private static ControlTemplate CreateTemplate()
        {
            var cells = new FrameworkElementFactory(typeof(GridViewCellsPresenter));
            cells.SetValue(System.Windows.Controls.Grid.ColumnProperty, 1);
            cells.SetValue(ItemsControl.ItemsPanelProperty, new TemplateBindingExtension(ItemsPanelProperty));
            var details = new FrameworkElementFactory(typeof(DataGridDetailsPresenter));
            details.SetValue(System.Windows.Controls.Grid.ColumnProperty, 1);
            details.SetValue(System.Windows.Controls.Grid.RowProperty, 1);
            details.SetValue(SelectiveScrollingGrid.SelectiveScrollingOrientationProperty, SelectiveScrollingOrientation.Vertical);
            details.SetValue(VisibilityProperty, new TemplateBindingExtension(DetailsVisibilityProperty));
            var header = new FrameworkElementFactory(typeof(DataGridRowHeader));
            header.SetValue(System.Windows.Controls.Grid.RowSpanProperty, 2);
            header.SetValue(SelectiveScrollingGrid.SelectiveScrollingOrientationProperty, SelectiveScrollingOrientation.Vertical);
            header.SetBinding(VisibilityProperty, new Binding(nameof(DataGrid.HeadersVisibility))
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1),
                Converter = DataGrid.HeadersVisibilityConverter,
                ConverterParameter = DataGridHeadersVisibility.Row
            });
            var root = new FrameworkElementFactory(typeof(SelectiveScrollingGrid), "Root");
            root.AppendChild(cells);
            root.AppendChild(details);
            root.AppendChild(header);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.AppendChild(root);
            return new ControlTemplate(typeof(GridViewRow)) { VisualTree = border };
        }
    }

    /// <summary>Makes the row's cells GridViewCells, styled by their column's CellStyleSelector and Background.</summary>
    internal class GridViewCellsPresenter : DataGridCellsPresenter
    {
        protected override DependencyObject GetContainerForItemOverride() => new GridViewCell();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var cell = (GridViewCell)element;
            var style = cell.Column?.CellStyleSelector?.SelectStyle(item, cell);
            if (style != null) cell.Style = style;
            if (cell.Column?.Background != null) cell.Background = cell.Column.Background;
        }
    }

    public class GridViewCellBase : DataGridCell
    {
        public new GridViewColumn Column => GridViewColumn.From(base.Column);
    }

    /// <summary>The cell's TabIndex is its column's index in the grid's Columns, which the expander column does not shift.</summary>
    public class GridViewCell : GridViewCellBase
    {
        static GridViewCell() => TabIndexProperty.OverrideMetadata(typeof(GridViewCell), new FrameworkPropertyMetadata(int.MaxValue, null, (d, v) => ((GridViewCell)d).Column?.Owner?.Columns.IndexOf(((GridViewCell)d).Column) ?? v));

        public GridViewDataColumn DataColumn => Column as GridViewDataColumn;
        public object Value => (Column as GridViewBoundColumnBase)?.ValueOf(DataContext);
    }

    public class GridViewScrollViewer : ScrollViewer { }

    public class ColumnSortDescriptor
    {
        public GridViewColumn Column { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    /// <summary>The filter a column holds: distinct values (any of them) and two field conditions (both), on the value the column shows.</summary>
    public class ColumnFilterDescriptor : ISuspendNotifications
    {
        private readonly GridViewColumn column;
        internal ColumnFilterDescriptor(GridViewColumn column) { this.column = column; }
        public DistinctValuesFilterDescriptor DistinctFilter { get; } = new DistinctValuesFilterDescriptor();
        public FieldFilterDescriptor FieldFilter { get; } = new FieldFilterDescriptor();
        internal bool IsActive => DistinctFilter.DistinctValues.Count > 0 || FieldFilter.Filter1.Value != null || FieldFilter.Filter2.Value != null;
        /// <summary>
        /// In this stub suspending does nothing, and changing DistinctFilter or FieldFilter does
        /// not refilter by itself: only ResumeNotifications, Clear or another call to ApplyFilter
        /// shows the change. Telerik refilters on each change unless notifications are suspended.
        /// </summary>
        public void SuspendNotifications() { }
        public void ResumeNotifications() => column.Owner?.ApplyFilter();

        public void Clear()
        {
            DistinctFilter.DistinctValues.Clear();
            FieldFilter.Filter1.Value = FieldFilter.Filter2.Value = null;
            column.Owner?.ApplyFilter();
        }

        internal bool Keeps(object item)
        {
            if (!IsActive) return true;
            var value = column.Shown(item);
            // In this stub the two field conditions must always both hold, whereas Telerik's
            // FieldFilter joins them with its LogicalOperator, And or Or.
            return (DistinctFilter.DistinctValues.Count == 0 || DistinctFilter.DistinctValues.Cast<object>().Any(d => RadGridView.Matches(value, FilterOperator.IsEqualTo, d)))
                && new[] { FieldFilter.Filter1, FieldFilter.Filter2 }.All(f => f.Value == null || RadGridView.Matches(value, f.Operator, f.Value));
        }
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
