/*
 * Dialog whose Save button has the NewTerminViewModel in DataContext save and then closes the
 * window, while Cancel just closes it.
 */
using System.Windows;
using System.Windows.Controls;
using MELVELIX.ViewModel;
using Telerik.Windows.Controls;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for NewTerminWindow.xaml
    /// </summary>
    public partial class NewTerminWindow : Window
    {
        public NewTerminWindow()
        {
            InitializeComponent();
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            NewTerminViewModel context = DataContext as NewTerminViewModel;
            // Close runs even when DataContext is no NewTerminViewModel, so the window then shuts
            // without saving.
            context?.Save();
            this.Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
