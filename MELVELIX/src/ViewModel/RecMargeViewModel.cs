/*
 * Edits the margin table held in Utils.RegMargen through a grid and its context menu. New rows
 * exist only in memory, with id 0, until the grid's row validation writes them. Validation
 * requires both values, then inserts a row whose id is 0 and updates any other. Deleting from the
 * menu or through the grid's own delete goes through one confirmation. It then removes the row
 * from the shared collection after deleting any saved record.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class RecMargeViewModel:BaseViewModel
    {
        private bool _isRibbonVisible;

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public RecMargeViewModel()
        {
            ViewModelSecName = nameof(RecMargeViewModel);
            LoadSecurity();
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
        }

        /// <summary>
        /// Returns the shared collection itself, so rows added or removed here change
        /// Utils.RegMargen wherever else it is read.
        /// </summary>
        public ObservableCollection<recmarge> Margen => Utils.RegMargen;

        public bool IsRibbonVisible
        {
            get => _isRibbonVisible;
            set
            {
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                }
            }
        }

        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        public IEnumerable GetMenuItems(recmarge recmarge)
        {
            var menus = new ObservableCollection<ContextMenuItem>();
            menus.Add(new ContextMenuItem() {Text = "Neue Marge", IconPath = "../images/add.ico", Action = ContextMenuActions.New});

            if (recmarge != null)
                menus.Add(new ContextMenuItem() {Text = "Marge löschen", Action = ContextMenuActions.Delete, IconPath = "../images/delete.ico"});

            return menus;
        }

        public void MenuAction(ContextMenuItem menu, recmarge marge)
        {
            BusyIndicator.SetBusy();
            switch (menu.Action)
            {
                case ContextMenuActions.New:
                    // The new row has id 0 and is not saved until it passes RowValidatingExecute.
                    Margen.Add(new recmarge());
                    break;
                case ContextMenuActions.Delete:
                    DeleteMarge(marge);
                    break;
            }
        }

        private bool DeleteMarge(recmarge marge)
        {
            if (!BDEMessage.ShowQuestion($"Wollen Sie wirklich die Marge '{marge.recmarge_name}' löschen?"))
                return false;

            // Id 0 marks a row that was never saved, so there is nothing to delete in the
            // database; either way the row leaves the list.
            if (marge.recmarge_id != 0)
            {
                DBService.BDE.DeleteObject(marge);
                DBService.BDE.SaveChanges();
            }

            Margen.Remove(marge);
            return true;
        }

        /// <summary>
        /// Reports every missing value, so a row lacking both gets two cell errors. For example, a
        /// new row with recmarge_von set and recmarge_marge empty gets one error on recmarge_marge
        /// and is not written.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var recmarge = args.Row.Item as recmarge;

            if (recmarge == null)
                return;

            args.IsValid = true;

            if (recmarge.recmarge_von.HasValue == false)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult()
                {
                    ErrorMessage = "Die Menge von darf nicht leer sein!",
                    PropertyName = nameof(recmarge.recmarge_von)
                });
                args.IsValid = false;
            }
            if (recmarge.recmarge_marge.HasValue == false)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult()
                {
                    ErrorMessage = "Die Marge darf nicht leer sein!",
                    PropertyName = nameof(recmarge.recmarge_marge)
                });
                args.IsValid = false;
            }

            if (args.IsValid)
            {
                // Id 0 means the row is new and has to be added to the context; a saved row is
                // marked as changed instead.
                if (recmarge.recmarge_id == 0)
                    DBService.BDE.AddTorecmarge(recmarge);
                else
                    DBService.BDE.UpdateObject(recmarge);

                DBService.BDE.SaveChanges();
            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // The grid's own delete is cancelled first. Read-only mode and a multi-row selection
            // therefore leave every row in place, and only a single confirmed delete lets the grid
            // go on.
            args.Cancel = true;

            if(Sec.IsModelReadOnly)
                return;
            
            if (args.Items.Count() == 1)
            {
                var marge = args.Items.FirstOrDefault() as recmarge;

                args.Cancel = !DeleteMarge(marge);
            }
        }
    }
}
