/*
 * Asks the user for an AdrHandling choice and keeps it in Handling, which starts as Insert.
 */
using System.Windows;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaktionslogik für TeamWindow.xaml
    /// </summary>
    public partial class TeamWindow : Window
    {
        public TeamWindow()
        {
            InitializeComponent();
            Handling = AdrHandling.Insert;
        }

        public AdrHandling Handling { get; set; }

        private void Save(object sender, RoutedEventArgs e)
        {
            // Replace wins over None if both are checked, and with neither checked, Handling stays
            // Insert.
            if (ReplaceButton.IsChecked == true)
                Handling = AdrHandling.Replace;
            else if (NoneButton.IsChecked == true)
                Handling = AdrHandling.None;
            Close();
        }
    }

}
