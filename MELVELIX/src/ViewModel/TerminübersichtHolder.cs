/*
 * Represents one row of the appointment overview, wrapping a termin entity and sharing the Termine
 * collection with its sibling rows. The project, user, date and remark setters change the entity
 * and raise notifications. Only the Fix setter saves, adding the entity when its id is 0 and
 * updating it otherwise. Changing ProjektId may raise TerminDeleted for the old project and then
 * refreshes ProjektName; changing UserId refreshes UserName. Termin and Termine must be set before
 * the setters are used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class TerminübersichtHolder : BaseViewModel
    {
        private string _projektName;
        private string _userName;

        public ObservableCollection<TerminübersichtHolder> Termine { get; set; }
        public termin Termin { get; set; }

        public string ProjektName
        {
            get { return _projektName; }
            set
            {
                if (_projektName != value)
                {
                    _projektName = value;
                    OnPropertyChanged(() => ProjektName);
                }
            }
        }
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    OnPropertyChanged(() => UserName);
                }
            }
        }

        public List<ComboBoxItem> Projekte
        {
            get
            {
                // Skips an item whose project id equals the previous one, so duplicates are
                // removed only where they end up adjacent after sorting. For example, ids 4, 4 and
                // 7 give two entries.
                int lastid = 0;
                var newList = new List<ComboBoxItem>();
                foreach (var item in TableProj.AllePanelbarProjekte.OrderBy(o => o.proj_nr).ThenBy(o => o.proj_name))
                {
                    if (lastid != item.proj_id)
                        newList.Add(new ComboBoxItem { id = item.proj_id, Name = item.proj_nr + " " + item.proj_name });
                    lastid = item.proj_id;
                }
                return newList;
            }
        }

        public int ProjektId
        {
            get
            {
                return Termin.proj_id;
            }
            set
            {
                if (Termin.proj_id != value)
                {
                    // Old id 0 means no project was set yet. Otherwise the event for the old
                    // project fires only when no other row in Termine still uses it. For example,
                    // if rows A and B both belong to project 3, moving A leaves B, so no event;
                    // moving the only row of 3 raises it.
                    if (Termin.proj_id != 0 && Termine.Where(o => o.ProjektId == Termin.proj_id && o.Termin.termin_id != Termin.termin_id).FirstOrDefault() == null)
                    {
                        UpdateEvents.TerminDeleted(Termin.proj_id);
                    }
                    Termin.proj_id = value;
                    OnPropertyChanged(() => ProjektId);
                    // Resolved through Projekte and null when the id is not in that list.
                    ProjektName = Projekte.Where(o => o.id == Termin.proj_id).FirstOrDefault()?.Name;
                }
            }
        }
        public List<ComboBoxItem> User
        {
            get
            {
                var newList = new List<ComboBoxItem>();
                foreach (var item in TableUser.Users.OrderBy(o => o.UserName))
                {
                    newList.Add(new ComboBoxItem { id = item.UserId, Name = item.UserName });
                }
                return newList;
            }
        }

        public int UserId
        {
            get { return Termin.user_id; }
            set
            {
                if (Termin.user_id != value)
                {
                    Termin.user_id = value;
                    OnPropertyChanged(() => UserId);
                    // Resolved through the user list and null for an unknown id.
                    UserName = User.Where(o => o.id == Termin.user_id).FirstOrDefault()?.Name;
                }
            }
        }

        /// <summary>
        /// Setting the date or the remark does not save by itself.
        /// </summary>
        public DateTime Datum
        {
            get { return Termin.termin_date; }
            set
            {
                if (Termin.termin_date != value)
                {
                    Termin.termin_date = value;
                    OnPropertyChanged(() => Datum);
                }
            }
        }

        public bool Fix
        {
            // A null flag reads as false.
            get { return Termin.termin_fix.GetValueOrDefault(); }
            set
            {
                // A null flag set to false counts as a change, so it stores false and saves.
                if (Termin.termin_fix != value)
                {
                    Termin.termin_fix = value;
                    OnPropertyChanged(() => Fix);
                    if (Termin.termin_id == 0)
                        DBService.BDE.AddTotermin(Termin);
                    else
                        DBService.BDE.UpdateObject(Termin);
                    DBService.BDE.SaveChanges();
                }
            }
        }

        public string Bemerkung
        {
            get { return Termin.termin_bem; }
            set
            {
                if (Termin.termin_bem != value)
                {
                    Termin.termin_bem = value;
                    OnPropertyChanged(() => Bemerkung);
                }
            }
        }
    }
}
