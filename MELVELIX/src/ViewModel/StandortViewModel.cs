/*
 * Manages the locations (standort rows) shown in an editable grid and keeps three copies in step:
 * the database through DBService.BDE, the shared cache TableStandort.Standorte, and the bound
 * Standorte collection of StandortHolder wrappers, which is built lazily from the cache. Creating
 * and deleting write to the database first and change the two in-memory lists afterwards. A new
 * location also gets a sollstunden row with default daily target hours. When a delete or an update
 * throws, the error is shown and the entity is detached from the context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using BDEModel;

namespace MELVELIX.ViewModel
{
    public class StandortViewModel : BaseViewModel
    {
        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        private ObservableCollection<StandortHolder> _standorte;
        private bool _isRibbonVisible;

        /// <summary>
        /// Set from outside and may be null; only MenuAction uses it, to select the new row and
        /// open it for editing.
        /// </summary>
        public RadGridView Grid { get; set; }

        public StandortViewModel()
        {
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            ViewModelSecName = "StandortViewModel";
            LoadSecurity();
        }

        public void Update()
        {
        }

        /// <summary>
        /// Toggled by DisableRibbonCommands and EnableRibbonCommands; a notification is raised only
        /// on an actual change.
        /// </summary>
        public bool IsRibbonVisible
        {
            get { return _isRibbonVisible; }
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

        public ObservableCollection<StandortHolder> Standorte
        {
            get
            {
                // Filled once from the cache on first read. Later creations and deletions change
                // this collection and TableStandort.Standorte separately, so any new code path
                // must edit both to keep them in step.
                if (_standorte == null)
                {
                    _standorte = new ObservableCollection<StandortHolder>();
                    foreach (var o in TableStandort.Standorte)
                        _standorte.Add(new StandortHolder {Standort = o});
                }

                return _standorte;
            }
        }

        /// <summary>
        /// In read-only mode null is returned, not an empty list. Otherwise 'Neuer Standort' is
        /// always offered and 'Standort löschen' only when a row s was given, so the delete path in
        /// MenuAction gets a non-null s.
        /// </summary>
        public System.Collections.IEnumerable GetMenuItems(StandortHolder s)
        {
            var list = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly)
                return null;
            var item = new ContextMenuItem {Text = "Neuer Standort", Action = ContextMenuActions.New, IconPath = "../images/add.ico"};
            list.Add(item);
            if (s != null)
            {
                item = new ContextMenuItem {Text = "Standort löschen", Action = ContextMenuActions.Delete, IconPath = "../images/delete.ico"};
                list.Add(item);
            }

            return list;
        }

        public void MenuAction(ContextMenuItem artikelMenu, StandortHolder s)
        {
            switch (artikelMenu.Action)
            {
                case ContextMenuActions.New:
                    // The location is saved before the sollstunden row is built, so that
                    // neu.standort_id already holds the key the database assigned.
                    var neu = new standort { standort_name = "Neuer Standort" };
                    DBService.BDE.AddTostandort(neu);
                    DBService.BDE.SaveChanges();
                    TableStandort.Standorte.Add(neu);
                    // Default target hours: 8 for Monday to Friday, 0 for Saturday and Sunday,
                    // with the Calc values equal to the Soll values.
                    var sollstunden = new sollstunden
                    {
                        standort_id = neu.standort_id,
                        sollstunden_moSoll = 8,
                        sollstunden_diSoll = 8,
                        sollstunden_miSoll = 8,
                        sollstunden_doSoll = 8,
                        sollstunden_frSoll = 8,
                        sollstunden_saSoll = 0,
                        sollstunden_soSoll = 0,
                        sollstunden_moCalc = 8,
                        sollstunden_diCalc = 8,
                        sollstunden_miCalc = 8,
                        sollstunden_doCalc = 8,
                        sollstunden_frCalc = 8,
                        sollstunden_saCalc = 0,
                        sollstunden_soCalc = 0
                    };
                    DBService.BDE.AddTosollstunden(sollstunden);
                    DBService.BDE.SaveChanges();
                    var holder = new StandortHolder { Standort = neu };
                    // Inserted at the top through the Standorte property, which builds the
                    // collection first if it has not been read yet.
                    Standorte.Insert(0, holder);
                    if (Grid != null)
                    {
                        Grid.SelectedItem = holder;
                        Grid.CurrentItem = holder;
                        Grid.BeginEdit();
                    }
                    break;
                
                case ContextMenuActions.Delete:
                    DeleteStandort(s);
                    break;
            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs obj)
        {
            // Cancel is set when the delete was declined or failed, so the grid keeps the row.
            obj.Cancel = !DeleteStandort((StandortHolder) obj.Items.FirstOrDefault());
        }

        /// <summary>
        /// Asks for confirmation, deletes in the database, then removes the holder from both lists;
        /// returns true only when the row is gone. On an exception the entity is detached, so the
        /// failed deletion is not left pending for the next SaveChanges. s must not be null, since
        /// its name is read for the question.
        /// </summary>
        private bool DeleteStandort(StandortHolder s)
        {
            if (!BDEMessage.ShowQuestion(string.Format("Wollen Sie wirklich den Standort '{0}' löschen?", s.Standort.standort_name)))
                return false;
            try
            {
                DBService.BDE.DeleteObject(s.Standort);
                DBService.BDE.SaveChanges();
                Standorte.Remove(s);
                TableStandort.Standorte.Remove(s.Standort);
                return true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Standort konnte nicht gelöscht werden", ex);
                DBService.BDE.Detach(s.Standort);
                return false;
            }
        }

        /// <summary>
        /// Rows whose item is not a StandortHolder are ignored. IsValid is set before saving and
        /// the catch leaves it as is; a failed save shows an error and detaches the entity.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var std = (args.Row.Item as StandortHolder)?.Standort;
            if (std == null)
                return;
            try
            {
                args.IsValid = true;
                DBService.BDE.UpdateObject(std);
                DBService.BDE.SaveChanges();
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Daten konnten nicht gespeichert werden", ex);
                DBService.BDE.Detach(std);
            }
        }
    }
}
