/*
 * Loads mwsthead records and their dated mwst periods from the BDE data context into a two-level
 * holder tree, and handles the grid and context-menu actions that edit that tree. Update fills
 * MwstHeadList once. Each MwstHeadHolder then owns its own MwstList of MwstHolder periods, and
 * every holder created here gets this view model's Sec. Head rows are written to the database as
 * soon as their grid row validates. The menu offers a new period only for a head with a nonzero
 * id, and heads are deleted through DeleteMwstHead, which refuses a head that still has periods.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public class MehrwertsteuerViewModel : BaseViewModel
    {

        private bool _isRibbonVisible;

        public MehrwertsteuerViewModel()
        {
            // The list starts empty, so the first Update call sees no items and loads from the
            // database.
            MwstHeadList = new ObservableCollection<MwstHeadHolder>();

            // The grid binds these commands; both act only on MwstHeadHolder rows, while period
            // rows are handled by each head's own commands.
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
          
            // The name is assigned first so it is already set when LoadSecurity runs.
            ViewModelSecName = "MehrwertsteuerViewModel";
            LoadSecurity();
        }

        /// <summary>
        /// Builds the tree: one holder per head, sorted by name, each filled with its own periods.
        /// The parent link on each period is what MenuAction and DeleteMwst use later.
        /// </summary>
        public void Update()
        {
            // Loads only while the list is empty, so later calls keep the existing holders and do
            // not pick up database changes.
            if (!MwstHeadList.Any())
            {
                // Reads every mwst row in one query and groups them per head in memory below,
                // instead of running one query per head.
                var reader = DBService.BDE.mwst.Select(o => o).ToList();
                foreach (var head in DBService.BDE.mwsthead.OrderBy(o => o.mwsthead_name).ToList())
                {
                    var holder = new MwstHeadHolder
                    {
                        MwstHead = head,
                        Sec = Sec
                    };

                    // Periods are matched by mwsthead_id and sorted by start date. For example,
                    // periods starting in March and in January appear January first. A row whose
                    // mwsthead_id matches no head is never shown.
                    foreach (var mwsti in reader.Where(o => o.mwsthead_id == head.mwsthead_id).OrderBy(o=>o.mwst_von).ToList())
                    {
                        holder.MwstList.Add(new MwstHolder
                        {
                            Mwst = mwsti,
                            Parent = holder,
                            Sec = Sec
                        });
                    }

                    MwstHeadList.Add(holder);
                }

              
            }

           
            
        }


        public ObservableCollection<MwstHeadHolder> MwstHeadList
        {
            get; set;
        }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating
        {
            get; set;
        }

        public RelayCommand<GridViewDeletingEventArgs> RowDeleting
        {
            get; set;
        }

        public MwstHeadHolder SelectedHead
        {
            get;set;
        }

        public bool IsRibbonVisible
        {
            get {  return _isRibbonVisible; }
            set
            {
                // Raises a change notification only when the value actually changes, so the
                // repeated Enable or Disable calls below do not refresh the bindings again.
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
        /// Returns null in read-only mode, which leaves no menu items at all. With h null, only the
        /// "new" entry is returned.
        /// </summary>
        public IEnumerable GetHeadContextMenuItems(MwstHeadHolder h)
        {
            var menuItem = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly)
                return null;

            var headMenu = new ContextMenuItem
            {
                Text = "Neue Mehrwertsteuer",
                Action = Constants.ContextMenuActions.MwstHead_New,
                IconPath = "/MELVELIX;component/images/add.ico"

            };

            menuItem.Add(headMenu);

            if (h != null)
            {
                // A new period takes its mwsthead_id from the head, so the entry is offered only
                // once the head has been saved and has a real id.
                if (h.MwstHeadId != 0)
                {
                    headMenu = new ContextMenuItem
                    {
                        Text = "Neuer Zeitabschnitt",
                        Action = Constants.ContextMenuActions.MwstHead_NewZeitabschnitt,
                        IconPath = "/MELVELIX;component/images/clock.png"

                    };

                    menuItem.Add(headMenu);
                }

                // Delete is offered for any head; DeleteMwstHead itself refuses a head that still
                // has periods.
                headMenu = new ContextMenuItem
                {
                    Text = "Mehrwertsteuer löschen",
                    Action = Constants.ContextMenuActions.MwstHead_Delete,
                    IconPath = "/MELVELIX;component/images/delete.ico"

                };

                menuItem.Add(headMenu);
            }



            return menuItem;
        }

        /// <summary>
        /// Carries out the entry picked from GetHeadContextMenuItems; h is the head the menu was
        /// opened on.
        /// </summary>
        public void HeadMenuAction(ContextMenuItem artikelMenu, MwstHeadHolder h)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.MwstHead_New:
                    // The new head has id 0 and is not yet in the data context.
                    // RowValidatingExecute adds and saves it once its name passes validation.
                    var holder = new MwstHeadHolder
                    {
                        MwstHead = new mwsthead(),
                        Sec = Sec
                    };
                    MwstHeadList.Add(holder);

                    break;

                case Constants.ContextMenuActions.MwstHead_NewZeitabschnitt:

                    // A new period runs from today to today with a rate of 8. It is written only
                    // when its row validates in the head's nested grid.
                    var mwst = new MwstHolder
                    {
                        Mwst = new mwst() { mwst_von = DateTime.Today, mwst_bis = DateTime.Today, mwst_satz = 8, mwsthead_id = h.MwstHeadId },
                        Parent = h,
                        Sec = Sec
                    };

                    h.MwstList.Add(mwst);

                    // Expands the head row so the new child period is visible. GridRow stays null
                    // until something outside assigns it, so the step is skipped then.
                    if (h.GridRow != null)
                    {
                        h.GridRow.IsExpandable = true;
                        h.GridRow.IsExpanded = true;
                    }

                    break;

                case Constants.ContextMenuActions.MwstHead_Delete:

                    DeleteMwstHead(h);

                    break;
            }
        }

        /// <summary>
        /// Builds the menu for a period row. Returns null in read-only mode, and an empty
        /// collection rather than null when h is null.
        /// </summary>
        public IEnumerable GetContextMenuItems(MwstHolder h)
        {
            var menuItem = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly)
                return null;

            if (h != null)
            {

                var headMenu = new ContextMenuItem
                {
                    Text = "Neuer Zeitabschnitt",
                    Action = Constants.ContextMenuActions.Mwst_New,
                    IconPath = "/MELVELIX;component/images/clock.png"

                };

                menuItem.Add(headMenu);

                headMenu = new ContextMenuItem
                {
                    Text = "Zeitabschnitt löschen",
                    Action = Constants.ContextMenuActions.Mwst_Delete,
                    IconPath = "/MELVELIX;component/images/delete.ico"

                };

                menuItem.Add(headMenu);
            }


            return menuItem;
        }

        /// <summary>
        /// Carries out a period menu entry; both actions work through h.Parent, so every MwstHolder
        /// reaching this method needs its Parent set.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, MwstHolder h)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Mwst_New:
                    // The new period is a sibling of h: it goes into the same parent list and
                    // takes its head id from h.
                    var mwst = new MwstHolder
                    {
                        Mwst = new mwst() { mwst_von = DateTime.Today, mwst_bis = DateTime.Today, mwst_satz = 8, mwsthead_id = h.MwstHeadId },
                        Parent = h.Parent,
                        Sec = Sec
                    };

                    h.Parent.MwstList.Add(mwst);

                    if (h.Parent.GridRow != null)
                    {
                        h.Parent.GridRow.IsExpandable = true;
                        h.Parent.GridRow.IsExpanded = true;
                    }
                    break;

                case Constants.ContextMenuActions.Mwst_Delete:
                    h.Parent.DeleteMwst(h);

                    break;
            }
        }


        /// <summary>
        /// Checks an edited head row and, when it is valid, saves it straight away; rows that are
        /// not MwstHeadHolder are left untouched.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {

            var mwstHoldder = args.Row.Item as MwstHeadHolder;

            if (mwstHoldder == null)
                return;

            args.IsValid = true;

            // A null or empty name marks the row invalid and skips the save. A name made only of
            // spaces still passes.
            if (string.IsNullOrEmpty(mwstHoldder.MwstHeadName))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Name der Mehrwersteuer darf nicht leer sein!",
                    PropertyName = "MwstHeadName"
                });
                args.IsValid = false;
            }



            if (args.IsValid)
            {
                // An id of 0 means the head has never been stored, so it is added; otherwise the
                // tracked entity is marked as modified.
                if (mwstHoldder.MwstHead.mwsthead_id == 0)

                    DBService.BDE.AddTomwsthead(mwstHoldder.MwstHead);
                else
                    DBService.BDE.UpdateObject(mwstHoldder.MwstHead);

                // Saves on every valid row commit, so each edit reaches the database immediately.
                DBService.BDE.SaveChanges();

            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancels by default, so the grid removes nothing in read-only mode or when several
            // rows are selected; only a successful single delete clears the flag.
            args.Cancel = true;
            if (Sec.IsModelReadOnly)
                return;

            if (args.Items.Count() == 1)
            {
                var h = args.Items.FirstOrDefault() as MwstHeadHolder;

                args.Cancel = !DeleteMwstHead(h);
            }


        }

        /// <summary>
        /// Returns true only when the head was deleted from the database and removed from
        /// MwstHeadList. A null head, remaining periods or a declined question all return false
        /// with nothing changed.
        /// </summary>
        private bool DeleteMwstHead(MwstHeadHolder h)
        {
            if (h == null)
                return false;

            if (h.MwstList.Any())
            {
                BDEMessage.ShowInfo("Bitte löschen Sie zuerst alle Zeitabschnitte!");
                return false;
            }

            // Declining the question returns false without touching the context or the list.
            if (BDEMessage.ShowQuestion("Wollen Sie die Mehrwersteuer '" + h.MwstHeadName + "' wirklich löschen?"))
            {
                try
                {
                    DBService.BDE.DeleteObject(h.MwstHead);
                    DBService.BDE.SaveChanges();

                    MwstHeadList.Remove(h);
                }
                catch (Exception)
                {
                    // Any save failure is reported as a reference conflict, and the head is
                    // detached so the context does not keep the pending delete; a saved head is
                    // attached again so later edits stay tracked.
                    BDEMessage.ShowError("Die die Mehrwersteuer konnte nicht gelöscht werden, da sie bereits referenziert wird.");
                    DBService.BDE.Detach(h.MwstHead);
                    if (h.MwstHead.mwsthead_id != 0)
                        DBService.BDE.AttachTo("mwsthead", h.MwstHead);
                    return false;
                }

                return true;
            }
            return false;
        }
    }
}
