/*
 * Turns a collection of Person items into flat, name-sorted report rows for a personnel list,
 * copying address fields and the personnel number. LoadReport refills the shared static Personal
 * list, and every row references the same lazily loaded header image. PersonallisteItem derives
 * display fields by joining name parts and merging paired mail or phone values.
 */
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telerik.Windows.Data;

namespace MELVELIX.Reporting {
    public static class PersonallisteDataSource {
        private static Image _image;

        public static List<PersonallisteItem> Personal { get; set; }
        /// <summary>
        /// Loaded on first access and cached, so all rows share one Image instance.
        /// </summary>
        public static Image Image { get { if (_image == null) _image = Utils.GetImage("ReportHeader.png"); return _image; } }

        static PersonallisteDataSource() {
            Personal = new List<PersonallisteItem>();
        }

        public static void LoadReport(DataItemCollection items) {
            Personal.Clear();
            // The foreach casts each item to Person, so any other item type throws
            // InvalidCastException.
            foreach (Person person in items) {
                Personal.Add(new PersonallisteItem {
                    Image = Image,
                    MailG = person.Adr.adr_emailG,
                    MailP = person.Adr.adr_emailP,
                    Nachname = person.Adr.adr_nachname,
                    Natel = person.Adr.adr_mobil,
                    PLZ = person.Adr.adr_plz,
                    PerNr = person.Per.PerNr,
                    Strasse = person.Adr.adr_strasse,
                    TelG = person.Adr.adr_telefonG,
                    TelI = person.Adr.adr_telefonI,
                    TelP = person.Adr.adr_telefonP,
                    Vorname = person.Adr.adr_vorname,
                    Wohnort = person.Adr.adr_wohnort
                });
            }
            // OrderBy is stable, so equal names keep their input order; Personal then points to a
            // new list, and a reference taken earlier still holds the unsorted rows.
            Personal = Personal.OrderBy(o => o.Name).ToList();
        }
    }

    public class PersonallisteItem {
        public Image Image { get; set; }
        public int? PerNr { get; set; }
        public string Nachname { get; set; }
        public string Vorname { get; set; }
        public string Strasse { get; set; }
        public string PLZ { get; set; }
        public string Wohnort { get; set; }
        public string TelP { get; set; }
        public string Natel { get; set; }
        public string TelG { get; set; }
        public string TelI { get; set; }
        public string MailP { get; set; }
        public string MailG { get; set; }

        /// <summary>
        /// Sort key used by LoadReport.
        /// </summary>
        public string Name { get { return Utils.GetTextWithSpace(Nachname) + Vorname; } }
        public string PlzOrt { get { return Utils.GetTextWithSpace(PLZ) + Wohnort; } }
        public string MailPG {
            get {
                // MailG empty gives MailP (even if null); equal values give one; otherwise "p@a"
                // and "g@b" give "p@a\ng@b".
                if (String.IsNullOrEmpty(MailG)) return MailP;
                else if (MailP == MailG) return MailP;
                else if (string.IsNullOrEmpty(MailP)) return MailG;
                else return MailP + "\n" + MailG;
            }
        }
        public string TelGI {
            get {
                // Same merge as MailPG, joining with " / ", e.g. "111 / 222".
                if (String.IsNullOrEmpty(TelI)) return TelG;
                else if (TelG == TelI) return TelG;
                else if (string.IsNullOrEmpty(TelG)) return TelI;
                else return TelG + " / " + TelI;
            }
        }
    }
}
