/*
 * Collects the data for a new appointment of one project and stores it. The caller sets ProjektId,
 * ProjektName and optionally TerminModel before calling Save; UserId starts at the logged-in user
 * from Utils.UserId and Datum at the current time. Save builds a termin entity, adds it through
 * DBService.BDE and saves. If an overview is attached, Save then inserts a matching row into it.
 * Finally it raises UpdateEvents.TerminNew for the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.CommandWpf;

namespace MELVELIX.ViewModel
{
    public class NewTerminViewModel : BaseViewModel
    {
        public int ProjektId { get; set; }
        public string ProjektName { get; set; }
        public TerminübersichtViewModel TerminModel { get; set; }

        public string Text => $"Bitte geben Sie den neuen Termin für das Projekt '{ProjektName}' ein:";

        /// <summary>
        /// Rebuilt on every read from TableUser.Users, sorted by user name, as id/name pairs for
        /// the user combo box.
        /// </summary>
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

        private int _userId = Utils.UserId;
        public int UserId
        {
            get { return _userId; }
            set
            {
                if (_userId != value)
                {
                    _userId = value;
                    OnPropertyChanged(() => UserId);
                }
            }
        }

        private DateTime _datum = DateTime.Now;
        public DateTime Datum
        {
            get { return _datum; }
            set
            {
                if (_datum != value)
                {
                    _datum = value;
                    OnPropertyChanged(() => Datum);
                }
            }
        }

        private string _bemerkung;
        public string Bemerkung
        {
            get { return _bemerkung; }
            set
            {
                if (_bemerkung != value)
                {
                    _bemerkung = value;
                    OnPropertyChanged(() => Bemerkung);
                }
            }
        }
        private bool _fix;
        public bool Fix
        {
            get { return _fix; }
            set
            {
                if (_fix != value)
                {
                    _fix = value;
                    OnPropertyChanged(() => Fix);
                }
            }
        }

        /// <summary>
        /// The entity is added and saved before the overview row is built, so the row wraps the
        /// stored entity.
        /// </summary>
        public void Save()
        {
            var termin = new termin
            {
                proj_id = ProjektId,
                termin_bem = Bemerkung,
                termin_date = Datum,
                user_id = UserId,
                termin_fix = Fix
            };
            DBService.BDE.AddTotermin(termin);
            DBService.BDE.SaveChanges();
            if (TerminModel != null)
            {
                // Finds the first row whose date is not earlier than the new one. For example,
                // with rows dated the 1st, 5th and 9th and a new date of the 6th, i stops at 2 and
                // the new row goes before the 9th. On equal dates the new row goes before the
                // existing ones, and an empty list gives i = 0. The ascending order is kept only
                // if the list is already sorted.
                int i = 0;
                while (i < TerminModel.Termine.Count && Datum > TerminModel.Termine[i].Datum)
                    i++;
                // The row shares the overview list (checked when its project is changed) and shows
                // the selected user.
                TerminModel.Termine.Insert(i, new TerminübersichtHolder { Termine = TerminModel.Termine, Termin = termin, ProjektName = ProjektName, UserName = TableUser.Users.FirstOrDefault(o => o.UserId == UserId)?.UserName });
            }
            // Raised after every successful Save, also when no overview is attached.
            UpdateEvents.TerminNew(ProjektId);
        }
    }
}
