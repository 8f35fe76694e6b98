/*
 * Combines an anlassper record with a Person for display, exposing read-only personal and contact
 * data plus two editable fields. Setting Angemeldet or Bemerkung writes straight to the anlassper
 * entity and saves it to the database at once. AnlassPer and Per must both be set before any
 * property is read.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using Microsoft.Win32;
using System;

namespace MELVELIX.ViewModel
{
    public class AnlassUser : BaseViewModel
    {
        public anlassper AnlassPer { get; set; }
        public Person Per { get; set; }

        public bool? Angemeldet
        {
            get { return AnlassPer.anlassper_angemeldet; }
            set
            {
                // An unchanged value is ignored, so rebinding the same value causes no database
                // write.
                if (AnlassPer.anlassper_angemeldet != value)
                {
                    AnlassPer.anlassper_angemeldet = value;
                    // Saved before notifying, so bindings are told of the change only after
                    // SaveChanges returns.
                    Save();
                    OnPropertyChanged(() => Angemeldet);
                }
            }
        }

        public string Bemerkung
        {
            get { return AnlassPer.anlassper_bemerkung; }
            set
            {
                if (AnlassPer.anlassper_bemerkung != value)
                {
                    AnlassPer.anlassper_bemerkung = value;
                    Save();
                    OnPropertyChanged(() => Bemerkung);
                }
            }
        }

        public string Name
        {
            get { return Per.Adr.adr_nachname; }
        }

        public string Vorname
        {
            get { return Per.Adr.adr_vorname; }
        }

        public DateTime? Geburi
        {
            get { return Per.Per.Geburi; }
        }

        public string Standort
        {
            get { return Per.Standort; }
        }

        public int? PerNr
        {
            get { return Per.Per.PerNr; }
        }

        public string Adresse
        {
            // Joins the postal code and town with a space, then puts the street before them with a
            // comma.
            get { return Utils.GetTextWithComma(Per.Adr.adr_strasse, Utils.GetTextWithSpace(Per.Adr.adr_plz, Per.Adr.adr_wohnort)); }
        }
        public string Telefon
        {
            // Business and private numbers are joined by the slash helper, and Mail does the same
            // with the two addresses.
            get { return Utils.GetTextWithSlash(Per.Adr.adr_telefonG, Per.Adr.adr_telefonP); }
        }

        public string Mobile
        {
            get { return Per.Adr.adr_mobil; }
        }

        public string Mail
        {
            get { return Utils.GetTextWithSlash(Per.Adr.adr_emailG, Per.Adr.adr_emailP); }
        }

        public bool Aktiv
        {
            get { return Per.IsAktiv; }
        }

        /// <summary>
        /// SaveChanges on the shared DBService.BDE context writes every pending change it tracks,
        /// not only this record.
        /// </summary>
        private void Save()
        {
            DBService.BDE.UpdateObject(AnlassPer);
            DBService.BDE.SaveChanges();
        }
    }
}
