/*
 * Code-behind for the hours overview grid. On construction the approval column is filtered to
 * approved rows. Each DataContext change hands the grid and its pager to the view model, and page
 * changes on the pager are forwarded to it.
 */
namespace MELVELIX.View;

using System.Windows;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using ViewModel;

/// <summary>
/// Interaction logic for StundenanzeigePage.xaml
/// </summary>
public partial class StundenanzeigePage {
    public StundenanzeigePage() {
        InitializeComponent();

        var freigabe = Grid.Columns["std_freigabe"];
        freigabe.ColumnFilterDescriptor.SuspendNotifications();
        // The distinct filter keeps only rows whose std_freigabe is true, so unapproved hours are
        // hidden until the user changes the filter.
        freigabe.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(true);
        freigabe.ColumnFilterDescriptor.ResumeNotifications();
        DataContextChanged += ContextChanged;
    }

    ~StundenanzeigePage() {
        this.DataContextChanged -= ContextChanged;
    }

    private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
        if (DataContext is MainWindowViewModel vm && vm.StundenverwaltungContext != null) {
            vm.StundenverwaltungContext.CurrentGrid = Grid;
            // The pager is passed as well so the view model can manage paging itself instead of
            // the grid.
            vm.StundenverwaltungContext.CurrentPager = Pager;
        }
    }

    private void radDataPager_PageIndexChanged(object sender, PageIndexChangedEventArgs e) {
        if (DataContext is MainWindowViewModel vm && vm.StundenverwaltungContext != null) {
            // The new page index, zero-based in the pager, goes to the view model, which loads
            // that page.
            vm.StundenverwaltungContext.ChangePage(e.NewPageIndex);
        }
    }
}
