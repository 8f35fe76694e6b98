/*
 * Window code-behind whose only logic stores the text box that just got focus on the
 * ZuweisungHolder selected in the grid.
 */
using System.Windows;
using System.Windows.Controls;
using MELVELIX.ViewModel;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for KreditorenSyncWindow.xaml
    /// </summary>
    public partial class KreditorenSyncWindow : Window
    {
        public KreditorenSyncWindow()
        {
            InitializeComponent();
        }

        private void RefNrGetFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Without a selected holder nothing is stored, and a sender that is no TextBox stores
            // null.
            ZuweisungHolder holder = ZuweisungGridView.SelectedItem as ZuweisungHolder;
            if (holder != null)
                holder.RefNumTB = tb;
        }
    }
}
