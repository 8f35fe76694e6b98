/*
 * Backs a user-administration grid. Users is the shared TableUser.Users collection, so rows
 * inserted or removed here change that collection directly. New rows are created through the
 * context menu and are stored in the database only when grid row validation passes. Deletion, from
 * either the menu or the grid, goes through DeleteUser, which asks for confirmation and removes
 * stored users from the database before removing the row from the list. Lookup lists for profiles,
 * staff, order statuses and lock days feed the grid's selection columns.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class UserViewModel : BaseViewModel
    {
        private UserHolder _selectedUser;

        #region constructor

        public UserViewModel()
        {
            RowValidating = new GalaSoft.MvvmLight.Command.RelayCommand<
                GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new GalaSoft.MvvmLight.Command.RelayCommand<GridViewDeletingEventArgs>(
                RowDeletingExecute);
            // The security name is assigned before LoadSecurity runs, so it is already in place
            // for that call.
            ViewModelSecName = "UserViewModel";
            LoadSecurity();
        }

        #endregion constructor

        #region ViewModelProperties

        public ObservableCollectionExt<UserHolder> Users
        {
            get { return TableUser.Users; }
        }

        public UserHolder SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                if (_selectedUser != value)
                {
                    _selectedUser = value;
                    OnPropertyChanged(() => SelectedUser);
                }
            }
        }

        public List<VPer> Personal
        {
            get { return TablePer.PersonalAuswahlRapper; }
        }

        public List<profile> Profile
        {
            // The query is evaluated again and a new list is built on every read, sorted by
            // profile name.
            get { return DBService.BDE.profile.OrderBy(o => o.profile_name).ToList(); }
        }

        public List<txt> AuftragsStati
        {
            get { return TableTxt.GetArtAuswahl("auftragstatus"); }
        }

        public List<txt> Sperrtage
        {
            get { return TableTxt.GetArtAuswahl("anzsperrtage"); }
        }

        #endregion ViewModelProperties

        #region ViewModelMethods

        public System.Collections.IEnumerable GetMenuItems(UserHolder u)
        {
            ObservableCollection<ContextMenuItem> artikelMenuItems =
                new ObservableCollection<ContextMenuItem>();

            // In read-only mode no menu is offered at all; the caller receives null rather than an
            // empty list.
            if (Sec.IsModelReadOnly) return null;
            ContextMenuItem tmpItem = new ContextMenuItem
            {
                Text = "Neuer Benutzer",
                Action = Constants.ContextMenuActions.User_New,
                IconPath = "/MELVELIX;component/images/add.ico"
            };
            artikelMenuItems.Add(tmpItem);
            // "Neuer Benutzer" is always offered; delete is added only when the menu was opened on
            // an existing row.
            if (u != null)
            {
                tmpItem = new ContextMenuItem
                {
                    Text = "Benutzer löschen",
                    Action = Constants.ContextMenuActions.User_Delete,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                };
                artikelMenuItems.Add(tmpItem);
            }

            return artikelMenuItems;
        }

        public void MenuAction(ContextMenuItem artikelMenu, UserHolder u)
        {
            // Marks the view busy before either action runs.
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.User_New:
                    // The new user is inserted at the top with an active order status, the default
                    // lock-day setting, limits of 50 hours per week and 14 per day, and the
                    // time-entry check on. It gets no database row here; that happens once it
                    // passes RowValidatingExecute.
                    Users.Insert(0, new UserHolder
                    {
                        User = new user
                        {
                            txt_auftragstatus_id = TableTxt.GetAuftragStatusAktivId(),
                            txt_id_sperrtage = TableTxt.GetDefaultSperrtageBuchungenId(),
                            user_maxStdPerWeek = 50,
                            user_maxStdPerDay = 14,
                            user_zeiteingabecheck = true
                        }
                    });
                    break;

                case Constants.ContextMenuActions.User_Delete:
                    // The return value is not needed here because DeleteUser removes the row from
                    // Users itself on success.
                    DeleteUser(u);
                    break;
            }
        }

        #endregion ViewModelMethods

        #region ViewModelCommands

        public GalaSoft.MvvmLight.Command.RelayCommand<GridViewRowValidatingEventArgs> RowValidating
        {
            get; set;
        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            // my custom logic for validating
            UserHolder u = ((RadRowItem)args.Row).Item as UserHolder;
            // Rows that are not a UserHolder are left alone, and args.IsValid keeps whatever value
            // the grid gave it.
            if (u == null) return;

            // Every check below runs, so all errors for the row are reported together rather than
            // stopping at the first.
            args.IsValid = true;
            if (string.IsNullOrEmpty(u.UserName))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Benutzername darf nicht leer sein!",
                    PropertyName = "UserName"
                });
                args.IsValid = false;
            }

            // Another row counts as a duplicate when it has the same name but a different UserId.
            // Two unsaved rows both have UserId 0, so they are not compared against each other.
            if (Users.Where(o => o.UserName == u.UserName && o.UserId != u.UserId).FirstOrDefault() != null)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Benutzername kommt bereits vor!",
                    PropertyName = "UserName"
                });
                args.IsValid = false;
            }

            if (string.IsNullOrEmpty(u.UserPassword))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Das Passwort darf nicht leer sein!",
                    PropertyName = "UserPassword"
                });
                args.IsValid = false;
            }

            if (!u.ProfileId.HasValue)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Das Profile darf nicht leer sein!",
                    PropertyName = "ProfileId"
                });
                args.IsValid = false;
            }

            if (!u.PerId.HasValue)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Die Personalbeziehung darf nicht leer sein!",
                    PropertyName = "PerId"
                });
                args.IsValid = false;
            }

            if (args.IsValid)
            {
                // A UserId of 0 is treated as not yet stored, so the entity is added; otherwise it
                // is marked as modified. SaveChanges then writes either case.
                if (u.UserId == 0) DBService.BDE.AddTouser(u.User); else DBService.BDE.UpdateObject(u.User);
                DBService.BDE.SaveChanges();
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<GridViewDeletingEventArgs> RowDeleting
        {
            get; set;
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancel is set first, so read-only mode and multi-row deletions both leave the grid
            // unchanged.
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                UserHolder c = args.Items.FirstOrDefault() as UserHolder;
                // The grid removes the row only when DeleteUser reports success.
                args.Cancel = !DeleteUser(c);
            }
        }

        private bool DeleteUser(UserHolder u)
        {
            // Nothing is changed if the user declines the confirmation; the method then returns
            // false.
            if (BDEMessage.ShowQuestion("Wollen Sie den Benutzer '" + u.UserName + "' wirklich löschen?"))
            {
                try
                {
                    // Unsaved users exist only in the list, so only stored users are deleted in
                    // the database; SaveChanges runs before Remove, so a failed delete leaves the
                    // row in the list.
                    if (u.UserId != 0)
                    {
                        DBService.BDE.DeleteObject(u.User);
                        DBService.BDE.SaveChanges();
                    }
                    Users.Remove(u);
                }
                catch (Exception)
                {
                    BDEMessage.ShowError("Der Benutzer konnte nicht gelöscht werden, da er referenziert wird.");
                    // Detach stops the context from tracking the entity, so the failed delete is
                    // not sent again with the next SaveChanges; attaching again keeps the
                    // still-visible row tracked so it can be edited and saved.
                    DBService.BDE.Detach(u.User);
                    DBService.BDE.AttachTo("user", u.User);
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion ViewModelCommands
    }
}
