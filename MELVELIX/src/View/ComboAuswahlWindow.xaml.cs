/*
 * Dialog where the user picks a document type for files being inserted. OK is accepted only with a
 * type selected; it then sets InsertFiles to true and closes. Cancel sets InsertFiles to false and
 * closes, so the choice is left on the IDokType data context.
 */
using System;
using System.ComponentModel;
using System.Windows;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.View
{
    public partial class ComboAuswahlWindow
    {
        public ComboAuswahlWindow()
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        private void OkClick(Object sender, RoutedEventArgs e)
        {
            IDokType vm = DataContext as IDokType;
            if(vm == null)
                return;
            // A SelectedType of 0 means no type was chosen, so the window stays open.
            if (vm.SelectedType == 0)
            {
                BDEMessage.ShowInfo("Bitte wählen Sie einen Dokumenttyp aus.");
            }
            else
            {
                vm.InsertFiles = true;
                Close();
            }
        }

        private void CancelClick(Object sender, RoutedEventArgs e)
        {
            IDokType vm = DataContext as IDokType;
            if (vm != null) vm.InsertFiles = false;
            Close();
        }
    }
}
