/*
 * Code-behind for a page that shows a RadGridView named Grid with a pager and hands both to the
 * StundenverwaltungContext of its MainWindowViewModel. Page changes are then passed on through
 * ChangePage. The constructor presets the std_freigabe column filter before any data arrives, and
 * a DataContext handler rewires the grid and pager whenever the view model changes.
 */
using System.Windows;
using MELVELIX.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MELVELIX.View {
    /// <summary>
    /// StundenanzeigePageKiTime
    /// </summary>
    public partial class StundenanzeigePageKiTime : System.Windows.Controls.Page {

        public StundenanzeigePageKiTime() {
            InitializeComponent();
            // Only rows whose std_freigabe value is true pass the preset distinct filter;
            // suspending notifications around the change lets the descriptor report it once on
            // resume.
            Telerik.Windows.Controls.GridViewColumn freigabeColumn = Grid.Columns["std_freigabe"];
            ((ISuspendNotifications)freigabeColumn.ColumnFilterDescriptor).SuspendNotifications();
            freigabeColumn.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(true);
            ((ISuspendNotifications)freigabeColumn.ColumnFilterDescriptor).ResumeNotifications();
            this.DataContextChanged += ContextChanged;
        }

        ~StundenanzeigePageKiTime() {
            // Removes the DataContextChanged subscription when the page is finalized.
            this.DataContextChanged -= ContextChanged;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Runs on every DataContext change; a data context that is not a MainWindowViewModel,
            // or has no StundenverwaltungContext, leaves earlier assignments in place.
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            if (viewModel != null && viewModel.StundenverwaltungContext != null) {
                viewModel.StundenverwaltungContext.StundenverwaltungGrid = Grid;
                viewModel.StundenverwaltungContext.CurrentGrid = Grid;
                viewModel.StundenverwaltungContext.CurrentPager = Pager;
            }
        }

        private void radDataPager_PageIndexChanged(object sender, PageIndexChangedEventArgs e) {
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            if (viewModel != null && viewModel.StundenverwaltungContext != null) {
                // Forwards the zero-based index the pager moved to, for example 2 after choosing
                // the third page.
                viewModel.StundenverwaltungContext.ChangePage(e.NewPageIndex);
            }
        }
    }
}
