/*
 * Drives a phone-directory search window for one stored address. The constructor copies the
 * address into the search fields and runs a search at once, and FindCommand repeats it with
 * whatever the user has since edited. Choosing the update action on a hit copies its non-empty
 * fields onto the stored address, saves it and closes the window. The search key lives in the
 * application settings rather than in this object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MELVELIX.Properties;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class TelSearchViewModel : BaseViewModel
    {
        private string _name;

        private string _vorname;

        /// <summary>
        /// The address being searched for and updated; it is fixed for the lifetime of the view
        /// model.
        /// </summary>
        private readonly Adressen _adr;

        private string _plz;

        private string _ort;
        private string _strasse;
        public RelayCommand FindCommand { get; set; }
        public ObservableCollection<TelAdr> Personen { get; set; }

        /// <summary>
        /// Optional; when set, it is closed after an address update.
        /// </summary>
        public TelSearchWindow Window { get; set; }

        public TelSearchViewModel(Adressen adr)
        {
            this._adr = adr;
            // ?? falls back to the company only when adr_nachname is null, so an empty last name
            // stays as the search name.
            Name = adr.Adr.adr_nachname ?? adr.Adr.adr_firma;
            Vorname = adr.Adr.adr_vorname;
            Strasse = adr.Adr.adr_strasse;
            Plz = adr.Adr.adr_plz;
            Ort = adr.Adr.adr_wohnort;
            Personen = new ObservableCollection<TelAdr>();
            FindCommand = new RelayCommand(FindExecute);
            // Personen and FindCommand must exist before this first search, which fills the list.
            FindExecute();
        }

        public string KeyId
        {
            // Each assignment writes the key to the settings and saves them, so it is kept after
            // the application closes.
            get => Settings.Default.SearchCHKey;
            set
            {
                Settings.Default.SearchCHKey = value;
                Settings.Default.Save();
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(() => Name);
                }
            }
        }

        public string Vorname
        {
            get => _vorname;
            set
            {
                if (_vorname != value)
                {
                    _vorname = value;
                    OnPropertyChanged(() => Vorname);
                }
            }
        }

        public string Strasse
        {
            get => _strasse;
            set
            {
                if (_strasse != value)
                {
                    _strasse = value;
                    OnPropertyChanged(() => Strasse);
                }
            }
        }

        public string Plz
        {
            get => _plz;
            set
            {
                if (_plz != value)
                {
                    _plz = value;
                    OnPropertyChanged(() => Plz);
                }
            }
        }

        public string Ort
        {
            get => _ort;
            set
            {
                if (_ort != value)
                {
                    _ort = value;
                    OnPropertyChanged(() => Ort);
                }
            }
        }

        /// <summary>
        /// The single update item is offered for every row, whatever telAdr is.
        /// </summary>
        public IEnumerable GetMenuItems(TelAdr telAdr)
        {
            var menue = new List<ContextMenuItem>()
            {
                new ContextMenuItem()
                {
                    Text = "Adressdaten aktualisieren",
                    Action = ContextMenuActions.Adr_Update,
                    IconPath = "../images/updateAddress.ico"
                }
            };

            return menue;
        }

        public void MenuAction(ContextMenuItem menu, TelAdr telAdr)
        {
            switch (menu.Action)
            {
                case ContextMenuActions.Adr_Update:
                    ChangeAdr(telAdr);
                    break;
            }
        }

        /// <summary>
        /// Empty or null fields of the hit never overwrite stored values, so a hit without e-mail
        /// keeps the existing addresses.
        /// </summary>
        private void ChangeAdr(TelAdr telAdr)
        {
            if (!string.IsNullOrEmpty(telAdr.Firma))
                _adr.Adr.adr_firma = telAdr.Firma;
            if (!string.IsNullOrEmpty(telAdr.Name))
                _adr.Adr.adr_nachname = telAdr.Name;
            if (!string.IsNullOrEmpty(telAdr.FirstName))
                _adr.Adr.adr_vorname = telAdr.FirstName;
            if (!string.IsNullOrEmpty(telAdr.PhoneG))
                _adr.Adr.adr_telefonG = telAdr.PhoneG;
            if (!string.IsNullOrEmpty(telAdr.EmailG))
                _adr.Adr.adr_emailG = telAdr.EmailG;
            if (!string.IsNullOrEmpty(telAdr.PhoneP))
                _adr.Adr.adr_telefonP = telAdr.PhoneP;
            if (!string.IsNullOrEmpty(telAdr.EmailP))
                _adr.Adr.adr_emailP = telAdr.EmailP;
            if (!string.IsNullOrEmpty(telAdr.Homepage))
                _adr.Adr.adr_homepage = telAdr.Homepage;
            if (!string.IsNullOrEmpty(telAdr.Street))
                _adr.Adr.adr_strasse = telAdr.Street;
            if (!string.IsNullOrEmpty(telAdr.ZipCity))
            {
                // Splits a four-digit postcode followed by a space: '8001 Zürich' gives adr_plz
                // '8001' and adr_wohnort 'Zürich'. Any other shape, such as '80331 München' or a
                // plain 'Zürich', goes whole into adr_wohnort and leaves adr_plz unchanged.
                if (telAdr.ZipCity.Length > 5 && telAdr.ZipCity[4] == ' ')
                {
                    _adr.Adr.adr_plz = telAdr.ZipCity.Substring(0, 4);
                    _adr.Adr.adr_wohnort = telAdr.ZipCity.Substring(5, telAdr.ZipCity.Length - 5);
                }
                else
                {
                    _adr.Adr.adr_wohnort = telAdr.ZipCity;
                }
            }

            DBService.BDE.UpdateObject(_adr.Adr);
            DBService.BDE.SaveChanges();
            Window?.Close();
        }

        /// <summary>
        /// Replaces the list contents with the hits for the current field values and the stored
        /// key; the busy indicator is set before the lookup runs.
        /// </summary>
        private void FindExecute()
        {
            BusyIndicator.SetBusy();
            Personen.Clear();
            Personen.AddRange(new SearchCH().LaodFeed(Vorname, Name, Strasse, Plz, Ort, KeyId));
        }
    }
}
