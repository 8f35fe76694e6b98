/*
 * Every appointment row is wrapped in a holder. The holder carries the project label and user name
 * looked up when the list is first read, plus a reference to the shared list. Validation refuses a
 * row without a project and otherwise adds or updates it, depending on whether it has an id.
 * Deletions from the menu and from the grid both end in DeleteTermin. UpdateEvents is told of
 * saved and deleted appointments by project id, and the Sec rights decide which menu entries
 * appear.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using GalaSoft.MvvmLight.Command;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Backs the appointment overview window: all appointments sorted by date, edited in the grid
    /// and saved on row validation, with new, delete and go-to-project in the context menu.
    /// </summary>
    public class TerminübersichtViewModel : BaseViewModel
    {
        private ObservableCollection<TerminübersichtHolder> _termine;

        public MainWindowViewModel MainModel { get; set; }
        public RadGridView Grid { get; set; }
        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public TerminübersichtViewModel()
        {
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            ViewModelSecName = "TerminübersichtViewModel";
            LoadSecurity();
        }

        /// <summary>
        /// Loaded once on first read; later additions (NewTerminViewModel) insert into this list, so
        /// it stays sorted by date.
        /// </summary>
        public ObservableCollection<TerminübersichtHolder> Termine
        {
            get
            {
                if (_termine == null)
                {
                    _termine = new ObservableCollection<TerminübersichtHolder>();
                    // Grouping by id keeps one entry per project, so duplicate ids don't make
                    // ToDictionary throw.
                    var projekte = TableProj.AllePanelbarProjekte.GroupBy(o => o.proj_id).ToDictionary(o => o.Key, o => o.First());
                    foreach (var t in DBService.BDE.termin.OrderBy(o => o.termin_date).ToList())
                    {
                        // An appointment whose project is not in the list gets a null project
                        // name.
                        projekte.TryGetValue(t.proj_id, out var pro);
                        _termine.Add(new TerminübersichtHolder
                        {
                            Termine = _termine,
                            Termin = t,
                            ProjektName = pro == null ? null : pro.proj_nr + " " + pro.proj_name,
                            UserName = TableUser.Users.Where(o => o.UserId == t.user_id).FirstOrDefault()?.UserName
                        });
                    }
                }
                return _termine;
            }
        }

        public IEnumerable GetMenuItems(TerminübersichtHolder t)
        {
            var list = new ObservableCollection<ContextMenuItem>();
            // New is offered to users who may edit the view or who hold the user right.
            if (!Sec.IsModelReadOnly || Sec.IsUserRight)
                list.Add(new ContextMenuItem { Text = "Neuer Termin", Action = ContextMenuActions.New, IconPath = "../images/add.ico" });
            // Delete only for a clicked row the user may change; a user-right holder only his own.
            if (t != null && Changable(t))
                list.Add(new ContextMenuItem { Text = "Termin löschen", Action = ContextMenuActions.Delete, IconPath = "../images/delete.ico" });
            // ProjektId 0 stands for no project, as RowValidatingExecute also treats it.
            if (t != null && t.ProjektId != 0)
                list.Add(new ContextMenuItem { Text = "Projekt öffnen", Action = ContextMenuActions.GoToProjekt, IconPath = "/MELVELIX;component/images/redo.ico" });
            return list;
        }

        public void MenuAction(ContextMenuItem menu, TerminübersichtHolder t)
        {
            switch (menu.Action)
            {
                case ContextMenuActions.New:
                    // Not stored until the row is validated with a project chosen.
                    var neu = new TerminübersichtHolder { Termine = Termine, Termin = new termin { termin_date = DateTime.Now, user_id = Utils.UserId }, UserName = Utils.UserName };
                    // The new row goes on top. Filters and sorting are cleared so that the row is
                    // visible there when editing starts.
                    Termine.Insert(0, neu);
                    if (Grid != null)
                    {
                        Grid.FilterDescriptors.Clear();
                        Grid.SortDescriptors.Clear();
                        Grid.CurrentItem = neu;
                        Grid.BeginEdit();
                    }
                    break;
                case ContextMenuActions.Delete:
                    DeleteTermin(t);
                    break;
                case ContextMenuActions.GoToProjekt:
                    // GetMenuItems offers this entry only for a row with a project, so t is set
                    // here.
                    MainModel?.GoToProject(t.ProjektId);
                    break;
            }
        }

        private bool Changable(TerminübersichtHolder t)
        {
            // E.g. in a read-only view a user-right holder may change his own appointment but not
            // another user's. Without read-only, every row may be changed.
            return !Sec.IsModelReadOnly || (Sec.IsUserRight && t.UserId == Utils.UserId);
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs e)
        {
            // The grid removes nothing itself; DeleteTermin updates the list.
            e.Cancel = true;
            // Only the first of the selected rows is deleted.
            var t = e.Items.FirstOrDefault() as TerminübersichtHolder;
            if (t != null && Changable(t)) DeleteTermin(t);
        }

        private void DeleteTermin(TerminübersichtHolder t)
        {
            if (!BDEMessage.ShowQuestion($"Wollen Sie wirklich den Termin vom {t.Datum:dd.MM.yyyy HH:mm} löschen?"))
                return;
            try
            {
                // An id of 0 means the row was never saved, so it only leaves the list.
                if (t.Termin.termin_id != 0)
                {
                    DBService.BDE.DeleteObject(t.Termin);
                    DBService.BDE.SaveChanges();
                }
                // The row leaves the list only after the store has accepted the delete.
                Termine.Remove(t);
                // The project loses its marker only when no other appointment of it is left.
                if (t.ProjektId != 0 && Termine.All(o => o.ProjektId != t.ProjektId))
                    UpdateEvents.TerminDeleted(t.ProjektId);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Termin konnte nicht gelöscht werden", ex);
                // Detaching drops the failed delete from the context, so a later SaveChanges
                // doesn't send it again. The row stays in the list.
                DBService.BDE.Detach(t.Termin);
            }
        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var t = args.Row.Item as TerminübersichtHolder;
            if (t == null) return;
            // IsValid false keeps the row from being committed until a project is chosen.
            if (t.ProjektId == 0)
            {
                BDEMessage.ShowInfo("Bitte wählen Sie ein Projekt für den Termin aus!");
                args.IsValid = false;
                return;
            }
            try
            {
                // IsValid is set before saving, so a failed save still lets the row leave editing.
                args.IsValid = true;
                // An id of 0 marks an appointment not yet stored, which is added; any other is
                // updated.
                if (t.Termin.termin_id == 0)
                    DBService.BDE.AddTotermin(t.Termin);
                else
                    DBService.BDE.UpdateObject(t.Termin);
                DBService.BDE.SaveChanges();
                // Marks the (possibly newly chosen) project as having an appointment.
                UpdateEvents.TerminNew(t.ProjektId);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Daten konnten nicht gespeichert werden", ex);
                // Detaching after a failed save keeps the pending change from being resent. A new
                // appointment keeps id 0 and is added again at its next validation.
                DBService.BDE.Detach(t.Termin);
            }
        }
    }
}
