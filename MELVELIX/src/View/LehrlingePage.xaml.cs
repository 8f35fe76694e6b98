/*
 * Code-behind of the apprentices page: when the page receives the main view model, it hands its
 * grid to LehrlingeContext and has that context refresh. It also swallows Backspace.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.ViewModel;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for LehrlingePage.xaml
    /// </summary>
    public partial class LehrlingePage : Page
    {
        public LehrlingePage()
        {
            InitializeComponent();
            DataContextChanged += ContextChanged;
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The apprentice view model fills and lays out the grid itself.
            if (DataContext is MainWindowViewModel context && context.LehrlingeContext != null)
            {
                context.LehrlingeContext.Grid = Grid;
                // Update runs only after Grid is set, and nothing happens while LehrlingeContext
                // is null.
                context.LehrlingeContext.Update();
            }
        }
    }
}
