/*
 * Backs an editable vehicle grid. All fahrzeug rows are loaded once from DBService.BDE into an
 * observable collection, and every change is saved straight back through that same context.
 * Context-menu entries from GetMenuItems are carried out by MenuAction, which creates a vehicle or
 * delegates to DeleteFahrzeug. The grid's row-deleting command shares that delete path, and its
 * row-validating command saves edits. The security settings loaded in the constructor decide
 * whether any menu is offered, and the ribbon overrides toggle IsRibbonVisible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using BDEModel;
using MELVELIX.Service;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class FahrzeugViewModel : BaseViewModel
    {
        private ObservableCollection<fahrzeug> _fahrzeuge;

        public RelayCommand<GridViewRowValidatingEventArgs>
               RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs>
               RowDeleting { get; set; }
        /// <summary>
        /// Assigned from outside. MenuAction uses it only when it is non-null, to select a newly
        /// created row and open it for editing.
        /// </summary>
        public RadGridView Grid { get; set; }
        public List<standort> Standorte { get; set; }


        public FahrzeugViewModel()
        {
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            // The security name is assigned before LoadSecurity is called.
            ViewModelSecName = "FahrzeugViewModel";
            LoadSecurity();
            Standorte = TableStandort.Standorte;

        }


        public void Update() 
        {
        }

        private bool _isRibbonVisible = false;

        public bool IsRibbonVisible
        {
            get
            {
                return _isRibbonVisible;
            }

            set
            {
                // A notification is raised only when the value actually changes.
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                }
            }
        }

        #region RibbonButtons

        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        #endregion RibbonButtons

        #region Funktionen und Properties

        /// <summary>
        /// Loaded lazily: the first access reads every vehicle, sorts them by fahrzeug_nr and
        /// caches the collection. Later accesses return the same instance, so it reflects only the
        /// changes made through this class. The numbers compare as text, so "10" sorts before "2".
        /// </summary>
        public ObservableCollection<fahrzeug> Fahrzeuge
        {
            get
            {
                if (_fahrzeuge == null)
                {
                    _fahrzeuge = new ObservableCollection<fahrzeug>();
                    foreach (var f in DBService.BDE.fahrzeug.ToList().OrderBy(f => f.fahrzeug_nr).ToList())
                    {
                        _fahrzeuge.Add(f);
                    }
                }

                var fahrzeuge = _fahrzeuge;
                return fahrzeuge;
            }
        }

        #endregion Properties und Funktionen

        /// <summary>
        /// Returns null rather than an empty menu when the model is read-only. Otherwise "Neues
        /// Fahrzeug" is always offered, and a delete entry is added only when a row was passed in.
        /// </summary>
        public IEnumerable GetMenuItems(fahrzeug f)
        {
            ObservableCollection<ContextMenuItem> menu = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly) return null;

            var m = new ContextMenuItem()
            {
                Text = "Neues Fahrzeug",
                Action = Constants.ContextMenuActions.New,
                IconPath = "../images/add.ico"
            };
            menu.Add(m);

            if (f != null)
            {
                m = new ContextMenuItem()
                {
                    Text = "Fahrzeug löschen",
                    Action = Constants.ContextMenuActions.Delete,
                    IconPath = "../images/delete.ico"
                };
                menu.Add(m);
            }
            return menu;
        }

        public void MenuAction(ContextMenuItem artikelMenu, fahrzeug f)

        {
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.New:
                    // The number is the current count plus one, as text: with 7 vehicles loaded,
                    // the new one gets "8".
                    var neuesFahrzeug = new fahrzeug()
                    {
                        fahrzeug_typ = "Neues Fahrzeug",
                        fahrzeug_nr = (Fahrzeuge.Count + 1).ToString()
                    };
                    // The vehicle is saved before it is added to the collection, so the grid shows
                    // only a persisted row. Later edits to it are saved by RowValidatingExecute.
                    DBService.BDE.AddTofahrzeug(neuesFahrzeug);
                    DBService.BDE.SaveChanges();
                    Fahrzeuge.Add(neuesFahrzeug);

                    if (Grid != null)
                    {
                        Grid.SelectedItem = neuesFahrzeug;
                        Grid.CurrentItem = neuesFahrzeug;
                        Grid.BeginEdit();
                    }
                    break;

                case Constants.ContextMenuActions.Delete:

                    // The result of DeleteFahrzeug is not needed here; on refusal or failure the
                    // collection stays unchanged.
                    DeleteFahrzeug(f);

                    break;

            }
        }

        #region Row Validate / Delete



        private void RowDeletingExecute(GridViewDeletingEventArgs obj)
        {
            // Cancel is set when DeleteFahrzeug refused or failed, so the grid keeps the row. On
            // success the vehicle has already been removed from Fahrzeuge and saved.
            obj.Cancel = !DeleteFahrzeug((fahrzeug)obj.Items.FirstOrDefault());
        }

        /// <summary>
        /// Returns false without touching the database when the user declines. The question quotes
        /// fahrzeug_typ, so f must be non-null.
        /// </summary>
        private bool DeleteFahrzeug(fahrzeug f)
        {
            if (!BDEMessage.ShowQuestion(
                string.Format("Wollen Sie wirklich das Fahrzeug '{0}' löschen?", f.fahrzeug_typ))) return false;

            try
            {
                DBService.BDE.DeleteObject(f);
                DBService.BDE.SaveChanges();
                // The vehicle is removed from the collection only after the delete has been saved
                // successfully.
                Fahrzeuge.Remove(f);
                return true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Das Fahrzeug konnte nicht gelöscht werden", ex);
                // Detaching drops the failed deletion from the context's tracking. The vehicle
                // stays in Fahrzeuge.
                DBService.BDE.Detach(f);
                return false;
            }
        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            // Rows whose item is not a fahrzeug are left alone, and IsValid keeps its value.
            if (!(args.Row.Item is fahrzeug artikel)) return;
            try
            {
                // The row is marked valid before the save, and the catch block does not change
                // that. A failed save is reported by a message, and the entity is then detached
                // from the context.
                args.IsValid = true;
                DBService.BDE.UpdateObject(artikel);
                DBService.BDE.SaveChanges();
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Daten konnten nicht gespeichert werden", ex);
                DBService.BDE.Detach(artikel);
            }
        }
        #endregion Row Validate / Delete
    }
}
