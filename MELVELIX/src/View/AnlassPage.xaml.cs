using System.Windows.Controls;
using System.Windows.Input;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for AnlassPage.xaml: the guest list of the event selected in the bar.
    /// Registration and remark are saved by AnlassUser on each change.
    /// </summary>
    public partial class AnlassPage : Page
    {
        public AnlassPage()
        {
            InitializeComponent();
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
                e.Handled = true;
        }
    }
}
