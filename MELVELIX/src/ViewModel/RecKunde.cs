/*
 * Wraps a customer record (an Artikel whose Art row may point to an address) for the recycling
 * view. The display name comes from TableAdr.AlleAdressenDic when Art.adr_id resolves there, and
 * otherwise from art_name. Edits to the name and number go to the Art row and then to SaveArtikel.
 * The address properties read and write one adr object, looked up once and cached in _adr, and
 * GetAdrName builds a one-line label from them.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Windows;
using System;
using static MELVELIX.Utilities.Constants;
using GridViewRowValidatingEventArgs = Telerik.Windows.Controls.GridViewRowValidatingEventArgs;

namespace MELVELIX.ViewModel
{
    public class RecKunde : Artikel
    {
        /// <summary>
        /// Cached address row, filled on the first read of Adr and never reloaded, so a later
        /// change of Art.adr_id is not picked up by this instance.
        /// </summary>
        private BDEModel.adr _adr;

        public RecyclingViewModel RecyclingContext { get; set; }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }

        public RecKunde(RecyclingViewModel model)
        {
            this.RecyclingContext = model;
            this.RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(new Action<GridViewRowValidatingEventArgs>(this.RowValidatingExecute));
        }

        public override string Icon => "/MELVELIX;component/images/leer.png";

        /// <summary>
        /// Name shown for the customer: Utils.GetRecName of the address when adr_id is set and
        /// found in the dictionary, otherwise art_name. The setter always writes art_name, so while
        /// an address resolves, the new value is stored but the getter keeps returning the address
        /// name.
        /// </summary>
        public override string RecName
        {
            get
            {
                BDEModel.adr adr;
                return !this.Art.adr_id.HasValue || !TableAdr.AlleAdressenDic.TryGetValue(this.Art.adr_id.GetValueOrDefault(), out adr) ? this.Art.art_name : MELVELIX.Utilities.Utils.GetRecName(adr);
            }
            set
            {
                // Returns early on an unchanged value, so a no-op edit causes no save and no
                // change notification; the other setters follow the same pattern.
                if (!(this.Art.art_name != value))
                    return;
                this.Art.art_name = value;
                this.SaveArtikel();
                this.OnPropertyChanged(() => this.RecName);
            }
        }

        public override string RecNr
        {
            get
            {
                return this.Art.art_nr;
            }
            set
            {
                if (!(this.Art.art_nr != value))
                    return;
                this.Art.art_nr = value;
                this.SaveArtikel();
                this.OnPropertyChanged(() => this.RecNr);
            }
        }

        /// <summary>
        /// Menu for an article row under this customer; a null argument gives an empty list. The
        /// margin-reset entry appears only when the article's current price has a stored
        /// preis_marge, and that entry carries no Id or Data.
        /// </summary>
        public System.Collections.IEnumerable GetMenuItems(Artikel artikel)
        {
            List<ContextMenuItem> contextMenuItemList = new List<ContextMenuItem>();
            if (artikel != null)
            {
                if (artikel.Preis != null && artikel.Preis.ActualPreis != null && artikel.Preis.ActualPreis.preis_marge.HasValue)
                    contextMenuItemList.Add(new ContextMenuItem()
                    {
                        Text = "Marge zurücksetzen",
                        Action = MELVELIX.Utilities.Constants.ContextMenuActions.Art_ResetMarge,
                        IconPath = "/MELVELIX;component/images/undo.ico"
                    });
                // Id and Data refer to the artikel argument.
                contextMenuItemList.Add(new ContextMenuItem()
                {
                    Text = "Artikel löschen",
                    Action = MELVELIX.Utilities.Constants.ContextMenuActions.Art_Delete,
                    Id = artikel.Art.art_id,
                    Data = artikel,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                });
            }
            return contextMenuItemList;
        }

        /// <summary>
        /// Menu for the customer row itself, with a price-list export and a delete. Both items
        /// carry this customer's art_id and this instance, and the delete uses the same Art_Delete
        /// action as deleting an article.
        /// </summary>
        public override System.Collections.IEnumerable GetMenuItems() => new List<ContextMenuItem>()
        {
            new ContextMenuItem()
            {
                Text = "Preisliste erstellen",
                Action = MELVELIX.Utilities.Constants.ContextMenuActions.Art_CreatePreisliste,
                Id = this.Art.art_id,
                Data = this,
                IconPath = "/MELVELIX;component/images/excel.ico"
            },
            new ContextMenuItem()
            {
                Text = "Kunde löschen",
                Action = MELVELIX.Utilities.Constants.ContextMenuActions.Art_Delete,
                Id = this.Art.art_id,
                Data = this,
                IconPath = "/MELVELIX;component/images/delete.ico"
            }
        };

        public BDEModel.adr Adr
        {
            get
            {
                // While _adr is null, TryGetValue looks up adr_id, and a missing adr_id becomes
                // key 0. On a miss an empty adr is created and cached, so the address properties
                // return null strings instead of throwing.
                if (this._adr == null && !TableAdr.AlleAdressenDic.TryGetValue(this.Art.adr_id.GetValueOrDefault(), out this._adr))
                    this._adr = new BDEModel.adr();
                return this._adr;
            }
        }

        /// <summary>
        /// The address setters only change the cached adr and raise PropertyChanged; unlike RecName
        /// and RecNr they do not call SaveArtikel.
        /// </summary>
        public string Firma
        {
            get
            {
                return this.Adr.adr_firma;
            }
            set
            {
                if (!(this.Adr.adr_firma != value))
                    return;
                this.Adr.adr_firma = value;
                this.OnPropertyChanged(() => this.Firma);
            }
        }

        public string Vorname
        {
            get
            {
                return this.Adr.adr_vorname;
            }
            set
            {
                if (!(this.Adr.adr_vorname != value))
                    return;
                this.Adr.adr_vorname = value;
                this.OnPropertyChanged(() => this.Vorname);
            }
        }

        public string Nachname
        {
            get
            {
                return this.Adr.adr_nachname;
            }
            set
            {
                if (!(this.Adr.adr_nachname != value))
                    return;
                this.Adr.adr_nachname = value;
                this.OnPropertyChanged(() => this.Nachname);
            }
        }

        public string Strasse
        {
            get
            {
                return this.Adr.adr_strasse;
            }
            set
            {
                if (!(this.Adr.adr_strasse != value))
                    return;
                this.Adr.adr_strasse = value;
                this.OnPropertyChanged(() => this.Strasse);
            }
        }

        public string Plz
        {
            get
            {
                return this.Adr.adr_plz;
            }
            set
            {
                if (!(this.Adr.adr_plz != value))
                    return;
                this.Adr.adr_plz = value;
                this.OnPropertyChanged(() => this.Plz);
            }
        }

        public string Wohnort
        {
            get
            {
                return this.Adr.adr_wohnort;
            }
            set
            {
                if (!(this.Adr.adr_wohnort != value))
                    return;
                this.Adr.adr_wohnort = value;
                this.OnPropertyChanged(() => this.Wohnort);
            }
        }

        /// <summary>
        /// With a company, the label appends Vorname directly followed by Nachname if Nachname is
        /// set, or else postcode and town if Plz is set. Without a company, the name comes first
        /// and postcode and town follow when Plz is set. Example: Firma "Alpha", empty Nachname,
        /// Plz "8000", Wohnort "Ort" gives "Alpha, 8000 Ort". Empty Firma with Vorname "A",
        /// Nachname "B" and no Plz gives "AB".
        /// </summary>
        public string GetAdrName()
        {
            string adrName = this.Firma;
            if (!string.IsNullOrEmpty(adrName))
            {
                if (!string.IsNullOrEmpty(this.Nachname))
                    adrName = adrName + ", " + this.Vorname + this.Nachname;
                else if (!string.IsNullOrEmpty(this.Plz))
                    adrName = adrName + ", " + this.Plz + " " + this.Wohnort;
            }
            else
            {
                adrName = this.Vorname + this.Nachname;
                if (!string.IsNullOrEmpty(this.Plz))
                    adrName = adrName + ", " + this.Plz + " " + this.Wohnort;
            }
            return adrName;
        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
        }
    }
}
