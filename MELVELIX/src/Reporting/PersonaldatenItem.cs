/*
 * Holds one row of the personnel data sheet report. LoadData fills the personal, hours, holiday,
 * expense and productivity fields, and LoadBuchungen fills the month columns, title and color.
 * Computed properties join stored fields into display strings. The two phone getters write "-"
 * back into empty fields, so reading them changes the object.
 */
using System;
using System.Drawing;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.Reporting
{
    public class PersonaldatenItem
    {
        public string PersonaldatenblattMonat { get; set; }
        public int PerId { get; set; }
        public Image Image { get; set; }
        public int? PersonalNummer { get; set; }
        public string Kürzel { get; set; }
        /// <summary>
        /// Joins number and short name even when either is null; for example, 12 and "AB" give "12
        /// / AB", and a null number gives " / AB".
        /// </summary>
        public string PK => PersonalNummer + " / " + Kürzel;
        public string Anrede { get; set; }
        public string Nachname { get; set; }
        public string Vorname { get; set; }
        /// <summary>
        /// Last name first, separated by one space.
        /// </summary>
        public string Name => Nachname + " " + Vorname;
        public string Strasse { get; set; }
        public string PLZ { get; set; }
        public string Wohnort { get; set; }
        public string PLZWohnort => PLZ + " " + Wohnort;
        public bool Männlich { get; set; }
        /// <summary>
        /// Any row not marked male shows as "weiblich".
        /// </summary>
        public string Geschlecht => Männlich ? "männlich" : "weiblich";
        public string TelefonP { get; set; }
        public string Mobile { get; set; }
        public string TelefonPM
        {
            get
            {
                // Empty numbers are replaced by "-" in the stored properties themselves. The pair
                // is shown when at least one number exists, so a mobile alone gives "- / "
                // followed by it; with neither number the result is an empty string.
                if (string.IsNullOrEmpty(TelefonP)) TelefonP = "-";
                if (string.IsNullOrEmpty(Mobile)) Mobile = "-";
                return TelefonP != "-" || Mobile != "-" ? $"{TelefonP} / {Mobile}" : "";
            }
        }
        public string TelefonI { get; set; }
        public string TelefonG { get; set; }
        public string TelefonIG
        {
            get
            {
                // Same rule as TelefonPM, applied to TelefonI and TelefonG, including the
                // write-back of "-".
                if (string.IsNullOrEmpty(TelefonI)) TelefonI = "-";
                if (string.IsNullOrEmpty(TelefonG)) TelefonG = "-";
                return TelefonI != "-" || TelefonG != "-" ? $"{TelefonI} / {TelefonG}" : "";
            }
        }
        public string EmailP { get; set; }
        public string EmailG { get; set; }
        public string Zivilstand { get; set; }
        public string AHV { get; set; }
        public DateTime? Geburi { get; set; }
        public string Heimatort { get; set; }
        /// <summary>
        /// Birth date as dd.MM.yyyy, with " / Heimatort" appended only when Heimatort is set; a
        /// null Geburi formats as empty text.
        /// </summary>
        public string GeburiUndOrt => string.IsNullOrEmpty(Heimatort) ? $"{Geburi:dd.MM.yyyy}" : $"{Geburi:dd.MM.yyyy} / {Heimatort}";
        public DateTime? Eintritt { get; set; }
        public DateTime? Austritt { get; set; }
        /// <summary>
        /// The exit date is appended after " / " only when Austritt is present.
        /// </summary>
        public string EinAustritt => Austritt != null ? $"{Eintritt:dd.MM.yyyy} / {Austritt:dd.MM.yyyy}" : $"{Eintritt:dd.MM.yyyy}";
        public string Anstellung { get; set; }
        public string Ausbildung { get; set; }
        public string Bemerkungen { get; set; }
        public string MittagMalKosten { get; set; }
        public double Mittag { get; set; }
        public string KilometerMalKosten { get; set; }
        public double Kilometer { get; set; }
        public string SpesenFuer { get; set; }
        public double Spesen { get; set; }
        public double SaldoSpesen { get; set; }
        public string StundenabrechnungBis { get; set; }
        public double Sollstunden { get; set; }
        public double IstStunden { get; set; }
        public double UeberstundenVorjahr { get; set; }
        public double AusbezahlteUeberstunden { get; set; }
        public double SaldoUeberstunden { get; set; }
        public string FerienabrechnungBis { get; set; }
        public double Ferienguthaben { get; set; }
        public double FerienguthabenVorjahr { get; set; }
        public double Ferienbezug { get; set; }
        public double SaldoFerien { get; set; }
        /// <summary>
        /// Set only on booking rows; other rows keep the default Color value.
        /// </summary>
        public Color BackgroundColor { get; set; }
        public string BuchungTitel { get; set; }
        public string Arbeitsart { get; set; }    
        /// <summary>
        /// Month columns are nullable, so a month can hold no value at all.
        /// </summary>
        public double? Jan { get; set; }
        public double? Feb { get; set; }
        public double? Mar { get; set; }
        public double? Apr { get; set; }
        public double? Mai { get; set; }
        public double? Jun { get; set; }
        public double? Jul { get; set; }
        public double? Aug { get; set; }
        public double? Sep { get; set; }
        public double? Okt { get; set; }
        public double? Nov { get; set; }
        public double? Dez { get; set; }
        public double? Total { get; set; }
        /// <summary>
        /// Empty when Utils.isKiKartei is set; otherwise it gives the hours per holiday day from
        /// TableTxt, fetched again on every read.
        /// </summary>
        public string FerienKommentar => Utils.isKiKartei ? "" : $"* Ferientag = {TableTxt.GetStdProFerientag()} h";
        /// <summary>
        /// Preformatted percentage text, or "-" when no counts exist for the month.
        /// </summary>
        public string Produktiv { get; set; }
    }
}
