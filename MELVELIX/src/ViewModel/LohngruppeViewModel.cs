/*
 * Backs an editable grid of wage groups ("Lohngruppen") that edits them straight against the
 * shared database context. The list is built lazily from TableLohngruppe, and each row is wrapped
 * in a LohngruppeHolder together with the view model's security object. The grid's validation and
 * delete events arrive as relay commands. A row that passes validation is inserted or updated and
 * saved at once, and the context menu adds new rows or deletes the clicked one. Every save or
 * delete is announced through UpdateEvents.ChangeLohngruppe, so other views can react. The ribbon
 * commands print or preview the grid that the view assigns to Grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.CommandWpf;
using Telerik.Windows.Controls;
using Constants = MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Grid and row state live in the Lohngruppen collection, while persistence goes through
    /// DBService.BDE.
    /// </summary>
    public class LohngruppeViewModel : BaseViewModel 
    {
        private ObservableCollection<LohngruppeHolder> _lohngruppen;
        private bool _isRibbonVisible;


        /// <summary>
        /// Grid events are routed to RowValidatingExecute and RowDeletingExecute through these
        /// commands. The view model name is assigned before LoadSecurity is called.
        /// </summary>
        public LohngruppeViewModel()
        {
            PreviewRibbonCommand = new RelayCommand(ExecutePreview, CanExecutePreview);
            PrintRibbonCommand = new RelayCommand(ExecutePrint, CanExecutePrint);

            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

            ViewModelSecName = nameof(LohngruppeViewModel);
            LoadSecurity();
        }

        #region Properties


        /// <summary>
        /// Set from outside by the view. While it is null, the print and preview commands do
        /// nothing.
        /// </summary>
        public RadGridView Grid { get; set; }

        public RelayCommand PreviewRibbonCommand { get; set; }
        public RelayCommand PrintRibbonCommand { get; set; }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }


        /// <summary>
        /// The list is built on the first read only, and later reads return the same instance.
        /// Assigning a new list raises no change notification, so the grid keeps showing the old
        /// one until it rebinds.
        /// </summary>
        public ObservableCollection<LohngruppeHolder> Lohngruppen
        {
            get
            {
                if (_lohngruppen == null)
                {
                    _lohngruppen = new ObservableCollection<LohngruppeHolder>();
                    foreach (lohngruppe lg in TableLohngruppe.Lohngruppe)
                    {
                        _lohngruppen.Add(new LohngruppeHolder { Lohngruppe = lg, Sec = Sec });
                    }

                }
                return _lohngruppen;
            }
            set => _lohngruppen = value;
        }

        public bool IsRibbonVisible
        {
            get => _isRibbonVisible;
            set
            {
                if (_isRibbonVisible == value) return;
                _isRibbonVisible = value;
                OnPropertyChanged(() => IsRibbonVisible);
            }
        }

        #endregion

        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        /// <summary>
        /// Returns null in read-only mode, so no menu is shown. Otherwise "new" is always offered,
        /// and "delete" only when a row was clicked.
        /// </summary>
        public IEnumerable GetContextMenuItems(LohngruppeHolder lgrp)
        {
            var items = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly) 
                return null;

            var item = new ContextMenuItem
            {
                Text = "Neue Lohngruppe",
                Action = Constants.ContextMenuActions.Lohngruppe_New,
                IconPath = "/MELVELIX;component/images/add.ico"
            };
            items.Add(item);

            if (lgrp != null)
            {
                item = new ContextMenuItem
                {
                    Text = "Lohngruppe löschen",
                    Action = Constants.ContextMenuActions.Lohngruppe_Delete,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                };
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// A new row is inserted just below the clicked row: if the row sits at index 2, idx
        /// becomes 3. With no row, or a row not in the list (IndexOf gives -1), idx is 0 and the
        /// row goes to the top. The new entity starts active with amount 0 and id 0. It is written
        /// to the database only once row validation passes.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, LohngruppeHolder lh)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Lohngruppe_New:
                    int idx = 0;
                    if(lh != null)
                        idx = Lohngruppen.IndexOf(lh) + 1;

                    var newLG = new LohngruppeHolder
                    {
                        Lohngruppe = new lohngruppe
                        {
                            lohngruppe_aktiv = true,
                            lohngruppe_betrag = 0
                        }, Sec = Sec
                    };

                    Lohngruppen.Insert(idx, newLG);
                    break;
                case Constants.ContextMenuActions.Lohngruppe_Delete:
                    DeleteLohngruppe(lh);
                    break;
            }
        }
        /// <summary>
        /// Both checks run before returning, so an empty name and a zero amount are reported
        /// together in one pass. A row is saved only when valid. Id 0 marks an entity not yet in
        /// the database, so it is added; any other id is updated.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            if(!(args.Row.Item is LohngruppeHolder rowItem))
                return;

            args.IsValid = true;

            if (string.IsNullOrEmpty(rowItem.Lohngruppe.lohngruppe_name))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                { ErrorMessage = "Der Name der Lohngruppe darf nicht leer sein!", PropertyName = "Lohngruppe.lohngruppe_name" });
                args.IsValid = false;
            }

            if (rowItem.Lohngruppe.lohngruppe_betrag <= 0)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                { ErrorMessage = "Der Betrag darf nicht kleiner oder 0 sein!", PropertyName = "Lohngruppe.lohngruppe_betrag" });
                args.IsValid = false;
            }

            if (!args.IsValid)
                return;


            if (rowItem.Lohngruppe.lohngruppe_id == 0)
                DBService.BDE.AddTolohngruppe(rowItem.Lohngruppe);
            else
                DBService.BDE.UpdateObject(rowItem.Lohngruppe);

            DBService.BDE.SaveChanges();

            // true reports an insert or change; DeleteLohngruppe passes false after a removal.
            UpdateEvents.ChangeLohngruppe(rowItem.Lohngruppe, true);
        }
        /// <summary>
        /// Cancel is set first, so the grid keeps the row unless deletion succeeds. Read-only mode
        /// and multi-row selections stay cancelled, and only a single row is deleted, after the
        /// user confirms.
        /// </summary>
        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;

            if(Sec.IsModelReadOnly)
                return;

            if (args.Items.Count() == 1)
            {
                var lohngruppeHolder = args.Items.FirstOrDefault() as LohngruppeHolder;
                args.Cancel = !DeleteLohngruppe(lohngruppeHolder);
            }
        }

        /// <summary>
        /// Deletes only after the user confirms. The entity is removed and saved first, and the row
        /// leaves the list only after SaveChanges succeeds. Returns true only on a successful
        /// delete, which lets RowDeletingExecute allow the grid's own removal.
        /// </summary>
        private bool DeleteLohngruppe(LohngruppeHolder lg)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie die Lohngruppe '" + lg.Lohngruppe.lohngruppe_name + "' wirklich löschen?"))
            {
                try
                {
                    DBService.BDE.DeleteObject(lg.Lohngruppe);
                    DBService.BDE.SaveChanges();
                    Lohngruppen.Remove(lg);

                    UpdateEvents.ChangeLohngruppe(lg.Lohngruppe, false);
                }
                catch (Exception)
                {
                    // Any failure on save is reported as a reference conflict; detaching drops the
                    // pending delete so later SaveChanges calls do not retry it; attaching again
                    // keeps the still-visible row tracked so it can be edited and saved.
                    BDEMessage.ShowError("Die Lohngruppe konnte nicht gelöscht werden, da sie bereits referenziert wird.");
                    DBService.BDE.Detach(lg.Lohngruppe);
                    DBService.BDE.AttachTo("lohngruppe", lg.Lohngruppe);
                    return false;
                }
                return true;
            }

            return false;
        }

        private bool CanExecutePrint() => true;
        /// <summary>
        /// Prints with a white group header; the preview below uses a Gainsboro group header.
        /// </summary>
        private void ExecutePrint()
        {
            BusyIndicator.SetBusy();
            if (Grid != null)
            {
                Grid.Print(new PrintSettings
                {
                    GroupHeaderBackground = System.Windows.Media.Colors.White,
                    HeaderBackground = System.Windows.Media.Colors.Gainsboro,
                    RowBackground = System.Windows.Media.Colors.White
                });
            }
        }

        private bool CanExecutePreview() => true;

        private void ExecutePreview()
        {
            BusyIndicator.SetBusy();
            if (Grid != null)
            {
                Grid.PrintPreview(new PrintSettings
                {
                    GroupHeaderBackground = System.Windows.Media.Colors.Gainsboro,
                    HeaderBackground = System.Windows.Media.Colors.Gainsboro,
                    RowBackground = System.Windows.Media.Colors.White
                });
            }
        }
    }
}
