/*
 * Exposes one employee entity as bindable properties and writes each edit straight back through
 * the DBService.BDE data context. Each setter copies the value into the wrapped per object, raises
 * PropertyChanged when it differs and calls Save, which marks the entity modified and commits. The
 * personnel number is handled differently on the way in: it is checked for uniqueness against the
 * store, and accepted numbers are broadcast through UpdateEvents. Per must be assigned before any
 * property is bound, because every accessor dereferences it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using MELVELIX.Service;
using MELVELIX.Utilities;
using BDEModel;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Wraps one employee row. Most setters save to the data service immediately, even when the
    /// value did not change.
    /// </summary>
    public class PerHolder : BaseViewModel
    {
        /// <summary>
        /// Every property reads and writes this entity directly, and nothing here creates or checks
        /// it, so a holder built without Per throws on its first binding read.
        /// </summary>
        public per Per { get; set; }

        public int PerId
        {
            get
            {
                return Per.per_id;
            }
            set
            {
                if (Per.per_id != value)
                {
                    Per.per_id = value;
                    OnPropertyChanged(() => PerId);

                    // Save runs only on a real change here and in IsProduktion. The other setters
                    // save unconditionally.
                    Save();
                }
            }
        }

        public int? PerNr
        {
            get
            {
                return Per.per_nr;
            }
            set
            {
                if (Per.per_nr != value)
                {
                    //prüfen ob Nummer bereits verwendet wird
                    if (value == null || DBService.BDE.per.Where(o => o.per_nr == value).FirstOrDefault() == null)
                    {
                        // This is reached when the number is cleared or no stored employee has it
                        // yet, so setting null always passes the uniqueness check.
                        Per.per_nr = value;
                        // Other views are told about the new number. A null number is passed on as
                        // 0.
                        UpdateEvents.ChangePersonalNr(PerId, Per.per_nr.GetValueOrDefault());
                    }
                    else
                    {
                        // On rejection per_nr keeps its old value and no change event goes out to
                        // other views.
                        BDEMessage.ShowInfo("Die Personalnummer wird bereits verwendet.");
                    }
                    // This is raised in both branches, so after a rejection the bound control
                    // reads the old number again. For example, typing 12 when another employee
                    // already has 12 shows the previous value again.
                    OnPropertyChanged(() => PerNr);
                }

                // Save runs outside the uniqueness check, so a rejected number still commits
                // whatever else is pending in the shared context.
                Save();
            }
        }

        public string PerKurz
        {
            get
            {
                return Per.per_kurzbez;
            }
            set
            {
                if (Per.per_kurzbez != value)
                {
                    Per.per_kurzbez = value;
                    OnPropertyChanged(() => PerKurz);
                }
                Save();
            }
        }

        public int? GechlechtId
        {
            get
            {
                return Per.txt_geschlecht_id;
            }
            set
            {
                if (Per.txt_geschlecht_id != value)
                {
                    Per.txt_geschlecht_id = value;
                    OnPropertyChanged(() => GechlechtId);
                }
                Save();
            }
        }

        public DateTime? Geburi
        {
            get
            {
                return Per.per_gebu;
            }
            set
            {
                if (Per.per_gebu != value)
                {
                    Per.per_gebu = value;
                    OnPropertyChanged(() => Geburi);
                }
                Save();
            }
        }

        public string Bank
        {
            get
            {
                return Per.per_bank;
            }
            set
            {
                if (Per.per_bank != value)
                {
                    Per.per_bank = value;
                    OnPropertyChanged(() => Bank);
                }
                Save();
            }
        }

        public int? KorrekturDienstalter
        {
            get
            {
                return Per.per_korrekturdienstalter;
            }
            set
            {
                if (Per.per_korrekturdienstalter != value)
                {
                    Per.per_korrekturdienstalter = value;
                    OnPropertyChanged(() => KorrekturDienstalter);
                }
                Save();
            }
        }

        public int? AusbildungId
        {
            get
            {
                return Per.txt_ausbildung_id;
            }
            set
            {
                if (Per.txt_ausbildung_id != value)
                {
                    Per.txt_ausbildung_id = value;
                    OnPropertyChanged(() => AusbildungId);
                }
                Save();
            }
        }

        public string Ahv
        {
            get
            {
                return Per.per_ahv;
            }
            set
            {
                if (Per.per_ahv != value)
                {
                    Per.per_ahv = value;
                    OnPropertyChanged(() => Ahv);
                }
                Save();
            }
        }

        public int? ZivilId
        {
            get
            {
                return Per.txt_zivil_id;
            }
            set
            {
                if (Per.txt_zivil_id != value)
                {
                    Per.txt_zivil_id = value;
                    OnPropertyChanged(() => ZivilId);
                }
                Save();
            }
        }

        public string Heimatort
        {
            get
            {
                return Per.per_heimatort;
            }
            set
            {
                if (Per.per_heimatort != value)
                {
                    Per.per_heimatort = value;
                    OnPropertyChanged(() => Heimatort);
                }
                Save();
            }
        }

        /// <summary>
        /// This is a reference comparison, so a new array with the same bytes still counts as a
        /// change.
        /// </summary>
        public byte[] Foto
        {
            get
            {
                return Per.per_foto;
            }
            set
            {
                if (Per.per_foto != value)
                {
                    Per.per_foto = value;
                    OnPropertyChanged(() => Foto);
                }
                Save();
            }
        }

        public bool IsProduktion
        {
            get
            {
                // A null value in the database reads as false, and setting false writes false, not
                // null.
                return Per.per_produktion.GetValueOrDefault();
            }
            set
            {
                // The nullable column is compared with a bool, so a stored null counts as
                // different from false. For a stored null and a new false, null != false is true,
                // so this branch runs and Save commits.
                if (Per.per_produktion != value)
                {
                    Per.per_produktion = value;
                    OnPropertyChanged(() => IsProduktion);
                    Save();
                }
            }
        }

        /// <summary>
        /// Per is marked modified and committed through the context that other view models such as
        /// OfferteTemplateViewModel also use, so changes still pending there are committed in the
        /// same call.
        /// </summary>
        private void Save()
        {
            DBService.BDE.UpdateObject(Per);
            DBService.BDE.SaveChanges();
        }

    }
}
