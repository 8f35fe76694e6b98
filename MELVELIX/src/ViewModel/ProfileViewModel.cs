/*
 * Keeps two collections for the profile page: Profiles, reloaded by Update, and Actions, the
 * rights tree that LoadActions rebuilds whenever SelectedProfile is set. Changes come in through
 * the context menus, which are null while the rights loaded in the constructor make the model
 * read-only. Profile menu actions create, select or delete profiles and save at once. Tree menu
 * actions map to a ProfileRight, write it into the profile's detail records through SetRight, and
 * save, reloading the tree if the save fails.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Profile screen: the profiles in the grid and, for the chosen profile, the tree of view
    /// models and actions with the right the profile holds on each.
    /// </summary>
    public class ProfileViewModel : BaseViewModel
    {
        private ProfileHolder _selectedProfile;

        public ProfileViewModel()
        {
            Profiles = new ObservableCollection<ProfileHolder>();
            Actions = new ObservableCollection<ProfileAction>();
            // LoadSecurity filters the logged-in profile's rights by this name, so the name must
            // be set before that call.
            ViewModelSecName = "ProfileViewModel";
            LoadSecurity();
        }

        public ObservableCollection<ProfileHolder> Profiles { get; }
        public ObservableCollection<ProfileAction> Actions { get; }

        public ProfileHolder SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                // The field must be set before LoadActions, which reads _selectedProfile; setting
                // null leaves the tree empty.
                _selectedProfile = value;
                LoadActions();
                OnPropertyChanged(() => SelectedProfile);
            }
        }

        /// <summary>
        /// Reloads the profiles on each visit of the page and keeps the chosen one if it still
        /// exists.
        /// </summary>
        public void Update()
        {
            var selectedId = _selectedProfile?.Profile.profile_id;
            Profiles.Clear();
            foreach (var p in DBService.BDE.profile.OrderBy(o => o.profile_name).ToList())
                Profiles.Add(new ProfileHolder { Profile = p });
            // If the previous id is still present, that row is selected again; otherwise the first
            // profile by name is taken, or null for an empty table, which clears the tree.
            SelectedProfile = Profiles.FirstOrDefault(o => o.Profile.profile_id == selectedId) ?? Profiles.FirstOrDefault();
        }

        public IEnumerable GetMenuItems(ProfileHolder p)
        {
            // A read-only user gets no menu at all; otherwise "new" is always offered, and the row
            // actions need a clicked row.
            if (Sec.IsModelReadOnly) return null;
            var list = new ObservableCollection<ContextMenuItem>
            {
                new ContextMenuItem { Text = "Neues Profil", Action = ContextMenuActions.Profile_New, IconPath = "../images/add.ico" }
            };
            if (p != null)
            {
                list.Add(new ContextMenuItem { Text = "Berechtigungen anzeigen", Action = ContextMenuActions.Profile });
                list.Add(new ContextMenuItem { Text = "Profil löschen", Action = ContextMenuActions.Profile_Delete, IconPath = "../images/delete.ico" });
            }
            return list;
        }

        public void MenuAction(ContextMenuItem menu, ProfileHolder p)
        {
            switch (menu.Action)
            {
                case ContextMenuActions.Profile_New:
                    var neu = new profile { profile_name = "Neues Profil" };
                    DBService.BDE.AddToprofile(neu);
                    DBService.BDE.SaveChanges();
                    var holder = new ProfileHolder { Profile = neu };
                    // The new profile is saved before it is shown and placed at index 0 instead of
                    // its alphabetical place until the next Update; selecting it loads a tree with
                    // no rights set.
                    Profiles.Insert(0, holder);
                    SelectedProfile = holder;
                    break;
                case ContextMenuActions.Profile:
                    SelectedProfile = p;
                    break;
                case ContextMenuActions.Profile_Delete:
                    DeleteProfile(p);
                    break;
            }
        }

        private void DeleteProfile(ProfileHolder p)
        {
            if (!BDEMessage.ShowQuestion($"Wollen Sie wirklich das Profil '{p.Name}' löschen?"))
                return;
            try
            {
                // The rights of the profile go first, then the profile itself, in one save.
                var id = p.Profile.profile_id;
                foreach (var d in DBService.BDE.profiledetail.Where(o => o.profile_id == id).ToList())
                    DBService.BDE.DeleteObject(d);
                DBService.BDE.DeleteObject(p.Profile);
                DBService.BDE.SaveChanges();
                Profiles.Remove(p);
                // Only deleting the selected profile moves the selection, to the first remaining
                // profile or to null, which empties the tree.
                if (_selectedProfile == p) SelectedProfile = Profiles.FirstOrDefault();
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Das Profil konnte nicht gelöscht werden", ex);
                // On failure the row stays in the grid and the profile record is detached from
                // DBService.BDE.
                DBService.BDE.Detach(p.Profile);
            }
        }

        public IEnumerable GetTreeContextMenuItems(ProfileAction a)
        {
            // No tree menu is shown without write right, without a clicked node, or before a
            // profile is chosen; the four entries match the four ProfileRight cases in
            // TreeMenuItemClick.
            if (Sec.IsModelReadOnly || a == null || _selectedProfile == null) return null;
            return new ObservableCollection<ContextMenuItem>
            {
                new ContextMenuItem { Text = "Keine Berechtigung", Action = ContextMenuActions.Profile_None },
                new ContextMenuItem { Text = "Lesen", Action = ContextMenuActions.Profile_Read },
                new ContextMenuItem { Text = "Schreiben", Action = ContextMenuActions.Profile_Write },
                new ContextMenuItem { Text = "Nur eigene Einträge", Action = ContextMenuActions.Profile_Manager }
            };
        }

        public void TreeMenuItemClick(ContextMenuItem menu, ProfileAction a)
        {
            if (a == null || _selectedProfile == null) return;
            ProfileRight right;
            switch (menu.Action)
            {
                case ContextMenuActions.Profile_None: right = ProfileRight.none; break;
                case ContextMenuActions.Profile_Read: right = ProfileRight.read; break;
                case ContextMenuActions.Profile_Write: right = ProfileRight.write; break;
                case ContextMenuActions.Profile_Manager: right = ProfileRight.user; break;
                default: return;
            }
            try
            {
                // SetRight only stages adds and updates in DBService.BDE; this single save sends
                // them all, e.g. a view model node with five actions stages five rows that are
                // sent together here.
                SetRight(a, right.ToString());
                DBService.BDE.SaveChanges();
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Berechtigung konnte nicht gespeichert werden", ex);
                // The tree is rebuilt from the database after the error.
                LoadActions();
            }
        }

        /// <summary>
        /// A view model node passes the right on to all its actions.
        /// </summary>
        private void SetRight(ProfileAction a, string right)
        {
            // Children are handled first; a view model node has Action null, so it only forwards
            // the right, while each action node writes it.
            foreach (var child in a.Childs) SetRight(child, right);
            if (a.Action == null) return;
            if (a.Detail == null)
            {
                // An action with no detail row for this profile gets a new one, linked by profile
                // id and action id; an existing row is changed in place.
                a.Detail = new profiledetail { profile_id = _selectedProfile.Profile.profile_id, profileaction_id = a.Action.profileaction_id, profiledetail_right = right };
                DBService.BDE.AddToprofiledetail(a.Detail);
            }
            else
            {
                a.Detail.profiledetail_right = right;
                DBService.BDE.UpdateObject(a.Detail);
            }
            a.RightChanged();
        }

        private void LoadActions()
        {
            Actions.Clear();
            if (_selectedProfile == null) return;
            var id = _selectedProfile.Profile.profile_id;
            var details = DBService.BDE.profiledetail.Where(o => o.profile_id == id).ToList();
            // All actions are grouped in memory by model; actions without a model fall under the
            // empty key, which sorts first and is shown as Allgemein.
            foreach (var model in DBService.BDE.profileaction.ToList().GroupBy(o => o.profileaction_model ?? "").OrderBy(o => o.Key))
            {
                var node = new ProfileAction { Name = model.Key == "" ? "Allgemein" : model.Key };
                foreach (var action in model.OrderBy(o => o.profileaction_itemname))
                    node.Childs.Add(new ProfileAction { Name = action.profileaction_itemname, Action = action, Detail = details.FirstOrDefault(o => o.profileaction_id == action.profileaction_id) });
                Actions.Add(node);
            }
        }
    }
}
