/*
 * Wraps one "Mobilie" entity for a grid row, together with display names and the lookups that grid
 * combo boxes need. The holder listens to the entity's PropertyChanged, and every change is saved
 * to the database at once. A holder built from view rows carries a detached copy (IsLoaded false).
 * On the first change, the tracked entity is fetched by id, the edited values are copied onto it,
 * and the holder switches to it. Quantity changes recompute the total from the cost price, and
 * project-structure or section changes refresh the display names.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class MobilieHolder : BaseViewModel
    {
        private mobilie _mobilie;
        private string _artikelName;
        private string _einheitName;

        private string _abschnittName;
        private List<v_projab> _abschnitte;
        private string _projStruktName;

        /// <summary>
        /// The setter moves the change subscription from the old entity to the new one, so only the
        /// current entity triggers MobilieChanged.
        /// </summary>
        public mobilie Mobilie
        {
            get => _mobilie;
            set
            {
                if (_mobilie == value)
                    return;

                if(_mobilie != null)
                    _mobilie.PropertyChanged -= MobilieChanged;
                _mobilie = value;
                if (_mobilie != null)
                    _mobilie.PropertyChanged += MobilieChanged;
                OnPropertyChanged(() => Mobilie);
            }
        }

        /// <summary>
        /// Called when the holder is dropped from a list, so edits to its entity no longer trigger
        /// saves.
        /// </summary>
        public void RemoveEvent()
        {
            _mobilie.PropertyChanged -= MobilieChanged;
        }

        /// <summary>
        /// Cost price times one plus the surcharge, with missing values read as 0: ekp 10 and gkz
        /// 0.2 give 12.
        /// </summary>
        public double Selbstkosten
        {
            get
            {
                return Mobilie.mobilie_ekp.GetValueOrDefault() * (1 + Mobilie.mobilie_gkz.GetValueOrDefault());
            }
        }

        #region VM Properties

        public List<projstrukt> Projstruktur { get; set; }

        public string ProjStruktName
        {
            get => _projStruktName;
            set
            {
                if (_projStruktName == value)
                    return;
                _projStruktName = value;
                OnPropertyChanged(() => ProjStruktName);
            }
        }

        public string ArtikelName
        {
            get => _artikelName;
            set
            {
                if (_artikelName == value)
                    return;
                _artikelName = value;
                OnPropertyChanged(() => ArtikelName);
            }
        }

        public string EinheitName
        {
            get => _einheitName;
            set
            {
                if (_einheitName == value)
                    return;
                _einheitName = value;
                OnPropertyChanged(() => EinheitName);
            }
        }

        /// <summary>
        /// Queried afresh on every read and cached in _abschnitte. The section lookup in
        /// MobilieChanged only sees what the last read returned.
        /// </summary>
        public List<v_projab> Abschnitte
        {
            get
            {
                _abschnitte = DBService.BDE.v_projab
                    .Where(o => o.projstrukt_id == Mobilie.projstrukt_id).ToList();
                return _abschnitte;
            }
        }

        public string AbschnittName
        {
            get => _abschnittName;
            set
            {
                if (_abschnittName == value)
                    return;
                _abschnittName = value;
                OnPropertyChanged(() => AbschnittName);
            }
        }

        /// <summary>
        /// False while Mobilie is a detached copy built from a view row; true once it is the
        /// context-tracked entity.
        /// </summary>
        public bool IsLoaded { get; set; }
        public bool IsEnabled { get; set; }

        #endregion

        /// <summary>
        /// A detached copy cannot be deleted through the context, so the tracked entity is fetched
        /// by id first. If no entity with that id exists, Mobilie becomes null and nothing is
        /// deleted.
        /// </summary>
        public void Delete()
        {
            Mobilie.PropertyChanged -= MobilieChanged;
            if (!IsLoaded)
            {
                Mobilie = DBService.BDE.mobilie.Where(o => o.mobilie_id == Mobilie.mobilie_id).FirstOrDefault();
            }

            if (Mobilie != null)
            {
                DBService.BDE.DeleteObject(Mobilie);
                DBService.BDE.SaveChanges(); 
            }
        }

        /// <summary>
        /// Runs on every property change of the current entity and ends with an update and save, so
        /// each edit is persisted at once.
        /// </summary>
        private void MobilieChanged(object sender, PropertyChangedEventArgs e)
        {
            BusyIndicator.SetBusy();
            //Datacontext zurückholen aus DB

            if (!IsLoaded)
            {
                mobilie m = DBService.BDE.mobilie.Where(o => o.mobilie_id == Mobilie.mobilie_id).FirstOrDefault();

                if (m != null)
                {
                    // The values are copied onto the tracked entity and the holder switches to it
                    // via the setter. That moves the subscription and skips this reload on later
                    // changes.
                    IsLoaded = true;
                    m.art_id = Mobilie.art_id;
                    m.projstrukt_id = Mobilie.projstrukt_id;
                    m.art_id_projabschnitt = Mobilie.art_id_projabschnitt;
                    m.mobilie_anzahl = Mobilie.mobilie_anzahl;
                    m.mobilie_datum = Mobilie.mobilie_datum;
                    m.mobilie_ekp = Mobilie.mobilie_ekp;
                    m.mobilie_total = Mobilie.mobilie_total;
                    Mobilie = m;
                }
            }


               
            // Quantity 3 with Selbstkosten 12 gives a total of 36.
            if (e.PropertyName == "mobilie_anzahl")
            {
                Mobilie.mobilie_total = Mobilie.mobilie_anzahl * Selbstkosten;
            }
            else if (e.PropertyName == "projstrukt_id")
            {
                // A new project structure clears the section, because sections belong to one
                // structure. The structure name is taken from the Projstruktur list handed in by
                // the tab.
                AbschnittName = "";
                Mobilie.art_id_projabschnitt = null;

                projstrukt ps = Projstruktur.Where(o => o.projstrukt_id == Mobilie.projstrukt_id).FirstOrDefault();
                if (ps != null)
                    ProjStruktName = ps.projstrukt_name;
            }
            else if (e.PropertyName == "art_id_projabschnitt")
            {
                // When the section is not found among the cached sections, or none are cached, the
                // name is blanked.
                v_projab pa = null;
                if(_abschnitte != null)
                    pa = _abschnitte.Where(o => o.art_abschnitt_id == Mobilie.art_id_projabschnitt).FirstOrDefault();

                if (pa != null)
                    AbschnittName = pa.abschnitt_name;
                else
                    AbschnittName = "";
            }

            DBService.BDE.UpdateObject(Mobilie);
            DBService.BDE.SaveChanges();
        }


    }
}
