using System.ComponentModel;
using System.Windows;
using MELVELIX.Utilities;

namespace MELVELIX.View
{
    /// <summary>
    /// Dialog for the name and date of an event; its DataContext is the AnlassViewModel, which
    /// saves and closes it.
    /// </summary>
    public partial class AnlassWindow : Window
    {
        public AnlassWindow()
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }
    }
}
