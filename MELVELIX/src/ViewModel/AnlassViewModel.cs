using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using GalaSoft.MvvmLight.Command;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Events (Anlässe) of the staff: the list in the outlook bar, the guest list of the selected
    /// event and the dialog that creates or renames an event.
    /// </summary>
    public class AnlassViewModel : BaseViewModel
    {
        private readonly IList<Person> _personen;
        private OutlookBarItem _selectedAnlass;
        private anlass _anlass;
        private string _anlassName;
        private DateTime _anlassDatum = DateTime.Today;

        /// <summary>
        /// The staff list is the one of the personnel screen; it fills in the background, so it is
        /// read only when a guest list is built.
        /// </summary>
        public AnlassViewModel(IList<Person> personen)
        {
            _personen = personen;
            AnlasssOutlookItems = new ObservableCollection<OutlookBarItem>();
            Eingeladen = new ObservableCollection<AnlassUser>();
            SaveCommand = new RelayCommand(Save);
            CancelCommand = new RelayCommand(() => Window?.Close());
            ViewModelSecName = "AnlassViewModel";
            LoadSecurity();
            LoadOutlookItems();
        }

        public ObservableCollection<OutlookBarItem> AnlasssOutlookItems { get; }
        public ObservableCollection<AnlassUser> Eingeladen { get; }
        public AnlassWindow Window { get; set; }
        public RelayCommand SaveCommand { get; }
        public RelayCommand CancelCommand { get; }

        /// <summary>
        /// The event the dialog works on; null for a new one until it is saved, so a cancelled
        /// dialog leaves it null.
        /// </summary>
        public anlass Anlass
        {
            get { return _anlass; }
            set
            {
                _anlass = value;
                if (_anlass != null)
                {
                    AnlassName = _anlass.anlass_name;
                    AnlassDatum = _anlass.anlass_datum;
                }
            }
        }

        public string AnlassName
        {
            get { return _anlassName; }
            set
            {
                if (_anlassName != value)
                {
                    _anlassName = value;
                    OnPropertyChanged(() => AnlassName);
                }
            }
        }

        public DateTime AnlassDatum
        {
            get { return _anlassDatum; }
            set
            {
                if (_anlassDatum != value)
                {
                    _anlassDatum = value;
                    OnPropertyChanged(() => AnlassDatum);
                }
            }
        }

        /// <summary>
        /// Selecting an event in the bar loads its guest list.
        /// </summary>
        public OutlookBarItem SelectedAnlass
        {
            get { return _selectedAnlass; }
            set
            {
                _selectedAnlass = value;
                LoadEingeladen();
                OnPropertyChanged(() => SelectedAnlass);
            }
        }

        /// <summary>
        /// Without showAll only events from today on are listed; newest first.
        /// </summary>
        public void LoadOutlookItems(bool showAll = false)
        {
            AnlasssOutlookItems.Clear();
            var query = showAll ? DBService.BDE.anlass : DBService.BDE.anlass.Where(o => o.anlass_datum >= DateTime.Today);
            foreach (var a in query.OrderByDescending(o => o.anlass_datum).ToList())
            {
                AnlasssOutlookItems.Add(new OutlookBarItem
                {
                    Name = $"{a.anlass_datum:yyyy.MM.dd} {a.anlass_name}",
                    Id = a.anlass_id,
                    Data = a,
                    Action = OutlookBarActions.AnlassMainOutlookItem
                });
            }
        }

        public void NewAnlass()
        {
            Anlass = null;
            AnlassName = "";
            AnlassDatum = DateTime.Today;
        }

        /// <summary>
        /// A new event invites every active person at once; a known event only gets its name and
        /// date written back.
        /// </summary>
        private void Save()
        {
            if (string.IsNullOrWhiteSpace(AnlassName))
            {
                BDEMessage.ShowInfo("Bitte geben Sie einen Namen für den Anlass ein!");
                return;
            }
            try
            {
                if (Anlass == null)
                {
                    var neu = new anlass { anlass_name = AnlassName, anlass_datum = AnlassDatum };
                    DBService.BDE.AddToanlass(neu);
                    DBService.BDE.SaveChanges();
                    foreach (var p in _personen.Where(o => o.IsAktiv))
                        DBService.BDE.AddToanlassper(new anlassper { anlass_id = neu.anlass_id, per_id = p.Per.PerId });
                    DBService.BDE.SaveChanges();
                    Anlass = neu;
                }
                else
                {
                    Anlass.anlass_name = AnlassName;
                    Anlass.anlass_datum = AnlassDatum;
                    DBService.BDE.UpdateObject(Anlass);
                    DBService.BDE.SaveChanges();
                }
                Window?.Close();
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Anlass konnte nicht gespeichert werden", ex);
            }
        }

        private void LoadEingeladen()
        {
            Eingeladen.Clear();
            if (_selectedAnlass?.Id == null) return;
            var id = _selectedAnlass.Id.Value;
            var personen = _personen.ToDictionary(o => o.Per.PerId);
            // Registrations of people no longer in the staff list are left out.
            foreach (var ap in DBService.BDE.anlassper.Where(o => o.anlass_id == id).ToList())
            {
                if (personen.TryGetValue(ap.per_id, out var person))
                    Eingeladen.Add(new AnlassUser { AnlassPer = ap, Per = person });
            }
        }
    }
}
