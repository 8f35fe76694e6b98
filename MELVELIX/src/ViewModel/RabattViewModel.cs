/*
 * Loads every rabatt and its tiers from the data context into RabattHolder and RabattItemHolder
 * objects. It also handles the outer grid and both context menus. New rabatte and tiers are saved
 * at once and then shown in edit mode. Row validation saves edited rabatte. Deletes ask for
 * confirmation and re-attach the entity when saving fails. Delete actions stop early in read-only
 * mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MELVELIX.Service;
using Telerik.Windows.Controls;
using BDEModel;
using GalaSoft.MvvmLight.Command;
using MELVELIX.Utilities;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public class RabattViewModel : BaseViewModel
    {
        private bool _isRibbonVisible;
        private RabattHolder _selectedRabatt;
        private ObservableCollection<RabattHolder> _rabatte;

        public RabattViewModel()
        {
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            ViewModelSecName = "RabattViewModel";
            // ViewModelSecName has to be set before LoadSecurity runs.
            LoadSecurity();
        }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
        public RadGridView Grid { get; set; }

        /// <summary>
        /// Built on first access. The rabatte are sorted by name, and each receives its tiers from
        /// one ordered query.
        /// </summary>
        public ObservableCollection<RabattHolder> Rabatte
        {
            get
            {
                if (_rabatte == null)
                {
                    BusyIndicator.SetBusy();
                    _rabatte = new ObservableCollection<RabattHolder>();
                    var list = new List<RabattHolder>();
                    foreach (var r in DBService.BDE.rabatt.OrderBy(o=>o.rabatt_name).ToList())
                    {
                        list.Add(new RabattHolder {Rabatt = r});
                    }
                    _rabatte.AddRange(list);

                    var counter = 0;
                    var dic = new Dictionary<int, List<RabattItemHolder>>();
                    List<RabattItemHolder> items = null;
                    // The first OrderBy is replaced by the second, so rows end up ordered by
                    // rabatt_id, then von. Grouping below depends on each rabatt's rows being next
                    // to each other.
                    foreach (var i in DBService.BDE.rabattitem.OrderBy(o => o.rabattitem_von).OrderBy(o => o.rabatt_id).ThenBy(o => o.rabattitem_von).ToList())
                    {
                        // A new group starts whenever the id changes. The items == null check also
                        // starts the first group when that id is 0. Example: ids 3, 3, 5 give {3:
                        // two items, 5: one item}.
                        if (counter != i.rabatt_id || items == null)
                        {
                            counter = i.rabatt_id;
                            items = new List<RabattItemHolder>();
                            dic.Add(counter, items);
                        }
                        items.Add(new RabattItemHolder
                        {
                            RabattItem = i
                        });
                    }

                    // A rabatt with no rows keeps an empty tier list. Rows whose rabatt_id matches
                    // no loaded rabatt are dropped.
                    foreach (var h in _rabatte)
                    {
                        if (dic.TryGetValue(h.Rabatt.rabatt_id, out var list2))
                        {
                            h.RabattItems.AddRange(list2);
                            foreach (var h2 in list2) h2.Parent = h;
                        }
                    }
                }
                return _rabatte;
            }
        }


        public RabattHolder SelectedRabatt
        {
            get { return _selectedRabatt; }
            set
            {
                if (_selectedRabatt != value)
                {
                    _selectedRabatt = value;
                    OnPropertyChanged(() => SelectedRabatt);
                }
            }
        }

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

        /// <summary>
        /// "Neuer Rabatt" is always offered. Adding a tier and deleting need a row.
        /// </summary>
        public IEnumerable GetMenuItems(RabattHolder holder)
        {
            var menus = new ObservableCollection<ContextMenuItem>();
            menus.Add(new ContextMenuItem
            {
                Text = "Neuer Rabatt",
                Action = Constants.ContextMenuActions.New,
                IconPath = "../images/add.ico"
            });

            if (holder != null)
            {
                menus.Add(new ContextMenuItem
                {
                    Text = "Neue Rabattstufe",
                    Action = Constants.ContextMenuActions.Add,
                    IconPath = "../images/add2.ico"
                });
                menus.Add(new ContextMenuItem
                {
                    Text = "Rabatt löschen",
                    Action = Constants.ContextMenuActions.Delete,
                    IconPath = "../images/delete.ico"
                });
            }

            return menus;
        }

        public void MenuAction(ContextMenuItem menu, RabattHolder holder)
        {
            BusyIndicator.SetBusy();
            switch (menu.Action)
            {
                case Constants.ContextMenuActions.New:
                    // The new rabatt is saved with an empty name. RowValidatingExecute rejects
                    // that name the next time the row is committed.
                    var r = new rabatt()
                    {
                        rabatt_name = ""
                    };
                    DBService.BDE.AddTorabatt(r);
                    DBService.BDE.SaveChanges();
                    var h = new RabattHolder()
                    {
                        Rabatt = r,
                        IsSelected = true,
                        IsInEditMode = true
                    };
                    Rabatte.Add(h);
                    break;

                case Constants.ContextMenuActions.Delete:
                    // As in the grid delete: asks first and catches a failed save.
                    if (Sec.IsModelReadOnly) return;
                    DeleteRabatt(holder);
                    break;

                case Constants.ContextMenuActions.Add:
                    NeueRabattstufe(holder);
                    break;
            }
        }

        /// <summary>
        /// Returns an empty menu when there is no row.
        /// </summary>
        public IEnumerable GetItemMenuItems(RabattItemHolder holder)
        {
            var menus = new ObservableCollection<ContextMenuItem>();
            if (holder != null)
            {
                menus.Add(new ContextMenuItem
                {
                    Text = "Neue Rabattstufe",
                    Action = Constants.ContextMenuActions.New,
                    IconPath = "../images/add.ico"
                });
                menus.Add(new ContextMenuItem
                {
                    Text = "Rabattstufe löschen",
                    Action = Constants.ContextMenuActions.Delete,
                    IconPath = "../images/delete.ico"
                });
            }

            return menus;
        }

        public void ItemMenuAction(ContextMenuItem menu, RabattItemHolder holder)
        {
            BusyIndicator.SetBusy();
            switch (menu.Action)
            {
                case Constants.ContextMenuActions.New:
                    // Adds a sibling tier to the same rabatt, so Parent must be set.
                    NeueRabattstufe(holder.Parent);
                    break;

                case Constants.ContextMenuActions.Delete:
                    if (Sec.IsModelReadOnly) return;
                    if (!BDEMessage.ShowQuestion("Wollen Sie die Rabattstufe wirklich löschen?")) return;
                    try
                    {
                        DBService.BDE.DeleteObject(holder.RabattItem);
                        DBService.BDE.SaveChanges();
                        holder.Parent.RabattItems.Remove(holder);
                    }
                    catch (Exception e)
                    {
                        BDEMessage.ShowError("Die Rabattstufe konnte nicht gelöscht werden", e);
                        DBService.BDE.Detach(holder.RabattItem);
                        // Detaching and then attaching again to the rabattitem set drops the
                        // pending delete, so the context keeps tracking the tier as it stands. The
                        // tier stays in the list.
                        DBService.BDE.AttachTo("rabattitem", holder.RabattItem);
                    }
                    break;
            }
        }

        /// <summary>
        /// Creates a tier with von 0 and saves it at once. The tier is added in edit mode, and the
        /// parent row is expanded when its grid row is known.
        /// </summary>
        private void NeueRabattstufe(RabattHolder holder)
        {
            var r = new rabattitem
            {
                rabatt_id = holder.Rabatt.rabatt_id,
                rabattitem_von = 0
            };
            DBService.BDE.AddTorabattitem(r);
            DBService.BDE.SaveChanges();
            var h = new RabattItemHolder
            {
                RabattItem = r,
                IsSelected = true,
                IsInEditMode = true,
                Parent = holder
            };
            holder.RabattItems.Add(h);
            if (holder.GridRow != null)
            {
                holder.GridRow.IsExpandable = true;
                holder.GridRow.IsExpanded = true;
            }
        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            // Only rabatt rows are handled here; tier rows are validated in RabattHolder.
            var h = ((RadRowItem)args.Row).Item as RabattHolder;
            if (h == null) return;
            args.IsValid = true;
            if (string.IsNullOrEmpty(h.RabattName))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Name des Rabattes darf nicht leer sein!",
                    PropertyName = "RabattName"
                });
                args.IsValid = false;
            }

            if (args.IsValid)
            {
                // An id of 0 marks a rabatt that was never added. Any other rabatt is updated.
                if (h.Rabatt.rabatt_id == 0)
                    DBService.BDE.AddTorabatt(h.Rabatt);
                else
                    DBService.BDE.UpdateObject(h.Rabatt);
                DBService.BDE.SaveChanges();
            }
        }



        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // The grid delete is cancelled by default. It is allowed only for one row whose delete
            // succeeded, and it stays cancelled in read-only mode.
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var h = args.Items.FirstOrDefault() as RabattHolder;
                args.Cancel = !DeleteRabatt(h);
            }
        }


        /// <summary>
        /// Returns true only after the rabatt is saved as deleted and removed from Rabatte.
        /// Declining the question returns false and changes nothing. A failed save shows the error,
        /// re-attaches the entity and returns false.
        /// </summary>
        private bool DeleteRabatt(RabattHolder h)
        {
            if (h == null) return false;
            if (BDEMessage.ShowQuestion("Wollen Sie den Rabatt '" + h.RabattName + "' wirklich löschen?"))
            {
                try
                {
                    DBService.BDE.DeleteObject(h.Rabatt);
                    DBService.BDE.SaveChanges();
                    Rabatte.Remove(h);
                }
                catch (Exception e)
                {
                    BDEMessage.ShowError("Der Rabatt konnte nicht gelöscht werden", e);
                    DBService.BDE.Detach(h.Rabatt);
                    DBService.BDE.AttachTo("rabatt", h.Rabatt);
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
